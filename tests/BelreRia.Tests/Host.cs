using System;
using System.Collections.Generic;
using System.Linq;

using BelreRia.BelreRia.CMSModules.Importers;

using CMS.DataEngine;

using Xunit;

// The stand-in host keeps one database per process, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BelreRia.Tests
{
    /// <summary>
    /// Base of the test classes: starts the stand-in host once and defines the classes a test imports
    /// into.
    /// </summary>
    public abstract class Host
    {
        protected Host()
        {
            CMSApplication.Init();
        }


        /// <summary>
        /// Defines a class with a new name; fields are "Column:type" pairs.
        /// </summary>
        protected static string DefineClass(string kind, params string[] fields)
        {
            string name = "test." + kind + Guid.NewGuid().ToString("N").Substring(0, 8);
            string form = "<form>";
            foreach (string field in fields)
            {
                string[] parts = field.Split(':');
                form += string.Format("<field column=\"{0}\" columntype=\"{1}\" />", parts[0], parts.Length > 1 ? parts[1] : "text");
            }
            new DataClassInfo
            {
                ClassName = name,
                ClassFormDefinition = form + "</form>",
                ClassIsDocumentType = kind == "page" || kind == "product",
                ClassIsProduct = kind == "product",
                ClassIsCustomTable = kind == "table",
                ClassIsForm = kind == "form",
            }.Insert();
            return name;
        }


        /// <summary>
        /// A saved profile of the class whose columns are the headers, in order; the first header
        /// identifies a row through the identifier field. New pages go under "/".
        /// </summary>
        protected static ProfileInfo Profile(string className, string identifierField, params string[] headers)
        {
            var profile = new ProfileInfo { ProfileDisplayName = className, ProfileCodeName = className + Guid.NewGuid().ToString("N"), ProfileClassToMap = className, ProfileFieldIdentifier = identifierField, ProfileDestinationPath = "/" };
            profile.Insert();
            for (int i = 0; i < headers.Length; i++)
            {
                var column = new ProfileColumnInfo { ProfileColumnName = headers[i], ProfileColumnProfileID = profile.ProfileID, ProfileColumnOrder = i + 1 };
                column.Insert();
                profile.ProfileColumnIdentifier = i == 0 ? column.ProfileColumnID : profile.ProfileColumnIdentifier;
            }
            profile.Update();
            return profile;
        }


        /// <summary>
        /// Maps a header (null: no profile column) to a field; input is the static value or the macro.
        /// </summary>
        protected static MappedColumnInfo Map(ProfileInfo profile, string header, string field, string inputType = "celldata", string input = null, bool isAssignment = true, bool isIdentifier = false)
        {
            ProfileColumnInfo column = ProfileColumnInfoProvider.GetProfileColumns().WhereEquals("ProfileColumnProfileID", profile.ProfileID).WhereEquals("ProfileColumnName", header).FirstObject;
            var mapping = new MappedColumnInfo
            {
                MappedColumnProfileID = profile.ProfileID,
                MappedColumnProfileColumnID = column == null ? 0 : column.ProfileColumnID,
                MappedColumnFieldToAssign = field,
                MappedColumnInputType = inputType,
                MappedColumnStaticInput = inputType == "static" ? input : null,
                MappedColumnMacroExpression = inputType == "macro" ? input : null,
                MappedColumnIsAssignment = isAssignment,
                MappedColumnIsIdentifier = isIdentifier,
            };
            mapping.Insert();
            return mapping;
        }


        /// <summary>
        /// A row as the import page builds it from "Header=cell text" pairs.
        /// </summary>
        protected static Dictionary<string, object> Row(params string[] cells)
        {
            return cells.Select(c => c.Split(new[] { '=' }, 2)).ToDictionary(c => c[0], c => (object)c[1]);
        }


        protected static int Logged(string eventCode)
        {
            return new ObjectQuery("cms.eventlog", true).WhereEquals("EventCode", eventCode).TypedResult.Count;
        }


        /// <summary>
        /// With updates off the existing row, with creation off the new row, is skipped and logged.
        /// </summary>
        protected static void AssertSkips(ProfileInfo profile, IBaseImporter importer, Dictionary<string, object> existing, Dictionary<string, object> fresh)
        {
            int skipped = Logged("SKIPROW");
            profile.ProfileCanUpdateObject = false;
            profile.Update();
            Assert.False(importer.Execute(existing, profile.ProfileID));
            profile.ProfileCanUpdateObject = true;
            profile.ProfileCreateObject = false;
            profile.Update();
            Assert.False(importer.Execute(fresh, profile.ProfileID));
            Assert.Equal(skipped + 2, Logged("SKIPROW"));
        }
    }
}
