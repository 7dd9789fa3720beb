// Part of the stand-in for the CMS host (stubs/): the listing grid and its named transformations.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;

using CMS.DataEngine;

namespace CMS.UIControls
{
    /// <summary>
    /// Lists the rows of an object type as an HTML table. A column whose transformation starts with
    /// "#" is shown through UniGridTransformations.Global.
    /// </summary>
    public class UniGrid : Control
    {
        private readonly List<KeyValuePair<string, object>> conditions = new List<KeyValuePair<string, object>>();
        private readonly List<string[]> columns = new List<string[]>();


        public string ObjectType { get; set; }


        public void WhereEquals(string columnName, object value)
        {
            conditions.Add(new KeyValuePair<string, object>(columnName, value));
        }


        public void AddColumn(string source, string caption, string transformation)
        {
            columns.Add(new[] { source, caption, transformation });
        }


        protected override void Render(HtmlTextWriter writer)
        {
            ObjectQuery query = new ObjectQuery(ObjectType, true);
            foreach (var condition in conditions)
            {
                query.WhereEquals(condition.Key, condition.Value);
            }

            writer.Write("<table class=\"unigrid\"><tr>");
            foreach (string[] column in columns)
            {
                writer.Write("<th>" + HttpUtility.HtmlEncode(column[1]) + "</th>");
            }
            writer.Write("</tr>");
            foreach (BaseInfo row in query.TypedResult)
            {
                writer.Write("<tr>");
                foreach (string[] column in columns)
                {
                    object value = row.GetValue(column[0]);
                    if (column[2] != null && column[2].StartsWith("#"))
                    {
                        value = UniGridTransformations.Global.Transform(column[2], value);
                    }
                    writer.Write("<td>" + HttpUtility.HtmlEncode(Convert.ToString(value)) + "</td>");
                }
                writer.Write("</tr>");
            }
            writer.Write("</table>");
        }
    }


    /// <summary>
    /// Transformations that grid columns name.
    /// </summary>
    public class UniGridTransformations
    {
        private readonly Dictionary<string, Func<object, object>> transformations = new Dictionary<string, Func<object, object>>(StringComparer.OrdinalIgnoreCase);


        public static UniGridTransformations Global { get; } = new UniGridTransformations();


        public void RegisterTransformation(string name, Func<object, object> transformation)
        {
            transformations[name] = transformation;
        }


        /// <summary>
        /// The value through the named transformation; unchanged when none has that name.
        /// </summary>
        internal object Transform(string name, object value)
        {
            Func<object, object> transformation;
            return transformations.TryGetValue(name, out transformation) ? transformation(value) : value;
        }
    }
}
