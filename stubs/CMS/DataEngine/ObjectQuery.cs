// Part of the stand-in for the CMS host (stubs/): queries over the stand-in's tables.
using System;
using System.Collections.Generic;
using System.Linq;

namespace CMS.DataEngine
{
    /// <summary>
    /// A query over the rows of one or more classes: WhereEquals conditions are ANDed, OrderBy sorts
    /// by each column's type. It runs when its result is read.
    /// </summary>
    public abstract class ObjectQueryBase<TQuery, TObject>
        where TQuery : ObjectQueryBase<TQuery, TObject>
        where TObject : BaseInfo
    {
        private readonly IEnumerable<string> classNames;
        private readonly List<KeyValuePair<string, object>> conditions = new List<KeyValuePair<string, object>>();
        private readonly List<string> orderColumns = new List<string>();


        internal ObjectQueryBase(IEnumerable<string> classNames)
        {
            this.classNames = classNames;
        }


        public TQuery WhereEquals(string columnName, object value)
        {
            conditions.Add(new KeyValuePair<string, object>(columnName, value));
            return (TQuery)this;
        }


        public TQuery OrderBy(params string[] columns)
        {
            orderColumns.AddRange(columns);
            return (TQuery)this;
        }


        public InfoDataSet<TObject> TypedResult
        {
            get
            {
                return new InfoDataSet<TObject>(DataStore.Select(classNames, conditions, orderColumns).Cast<TObject>());
            }
        }


        public TObject FirstObject
        {
            get
            {
                return TypedResult.FirstOrDefault();
            }
        }
    }


    /// <summary>
    /// Query for the objects of one class.
    /// </summary>
    public class ObjectQuery<TObject> : ObjectQueryBase<ObjectQuery<TObject>, TObject> where TObject : BaseInfo
    {
        internal ObjectQuery(string className)
            : base(new[] { className })
        {
        }
    }


    /// <summary>
    /// Query for the objects of a class given by name; they come as its registered info type, else as
    /// objects of the class.
    /// </summary>
    public class ObjectQuery : ObjectQueryBase<ObjectQuery, BaseInfo>
    {
        public ObjectQuery(string className, bool checkObjectType)
            : base(new[] { className })
        {
        }
    }


    /// <summary>
    /// The objects a query returned.
    /// </summary>
    public class InfoDataSet<TInfo> : List<TInfo>
    {
        internal InfoDataSet(IEnumerable<TInfo> items)
            : base(items)
        {
        }
    }


    /// <summary>
    /// Creates new objects of a class given by name.
    /// </summary>
    public class InfoObjectFactory
    {
        private readonly string className;


        public InfoObjectFactory(string className)
        {
            this.className = className;
        }


        public object CreateNewObject()
        {
            return DataStore.NewObject(className);
        }
    }
}
