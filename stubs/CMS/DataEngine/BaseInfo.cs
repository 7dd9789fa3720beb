// Part of the stand-in for the CMS host (stubs/): objects that the data engine stores.
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Runtime.Serialization;

namespace CMS.DataEngine
{
    /// <summary>
    /// One row of a class: its values by column name, checked and converted against the class's table.
    /// </summary>
    [Serializable]
    public class BaseInfo
    {
        private readonly Dictionary<string, object> values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);


        protected internal BaseInfo(ObjectTypeInfo typeInfo)
        {
            TypeInfo = typeInfo;
        }


        public ObjectTypeInfo TypeInfo { get; }


        public GeneralizedInfo Generalized
        {
            get
            {
                return new GeneralizedInfo(this);
            }
        }


        public virtual object GetValue(string columnName)
        {
            object value;
            return values.TryGetValue(columnName, out value) ? value : null;
        }


        /// <summary>
        /// Throws when the class has no such column or the value does not convert to its type.
        /// </summary>
        public virtual void SetValue(string columnName, object value)
        {
            DataColumn column = DataStore.Column(TypeInfo.ObjectClassName, columnName);
            values[column.ColumnName] = DataStore.ConvertValue(value, column.DataType);
        }


        /// <summary>
        /// Stores null when the value equals nullValue.
        /// </summary>
        protected void SetValue(string columnName, object value, object nullValue)
        {
            SetValue(columnName, Equals(value, nullValue) ? null : value);
        }


        /// <summary>
        /// Inserts the object when its ID is 0, else updates it.
        /// </summary>
        public void Insert()
        {
            SetObject();
        }


        public void Update()
        {
            SetObject();
        }


        public void Delete()
        {
            DeleteObject();
        }


        protected virtual void SetObject()
        {
            DataStore.Save(this);
        }


        protected virtual void DeleteObject()
        {
            DataStore.Delete(this);
        }


        internal void Load(DataRow row)
        {
            foreach (DataColumn column in row.Table.Columns)
            {
                values[column.ColumnName] = row.IsNull(column) ? null : row[column];
            }
        }
    }


    /// <summary>
    /// Base of the typed info classes.
    /// </summary>
    [Serializable]
    public abstract class AbstractInfo<TInfo> : BaseInfo where TInfo : AbstractInfo<TInfo>
    {
        protected AbstractInfo(ObjectTypeInfo typeInfo)
            : base(typeInfo)
        {
        }


        protected AbstractInfo(ObjectTypeInfo typeInfo, DataRow dr)
            : base(typeInfo)
        {
            Load(dr);
        }


        protected AbstractInfo(SerializationInfo info, StreamingContext context, ObjectTypeInfo typeInfo)
            : base(typeInfo)
        {
        }
    }


    /// <summary>
    /// Operations that work on any object type through its type info.
    /// </summary>
    public class GeneralizedInfo
    {
        private readonly BaseInfo info;


        internal GeneralizedInfo(BaseInfo info)
        {
            this.info = info;
        }


        public void MoveObjectUp()
        {
            Move(-1);
        }


        public void MoveObjectDown()
        {
            Move(1);
        }


        /// <summary>
        /// Swaps the order column's value with the neighbour under the same parent.
        /// </summary>
        private void Move(int step)
        {
            ObjectTypeInfo typeInfo = info.TypeInfo;
            List<BaseInfo> siblings = new ObjectQuery(typeInfo.ObjectClassName, true)
                .WhereEquals(typeInfo.ParentIDColumn, info.GetValue(typeInfo.ParentIDColumn))
                .OrderBy(typeInfo.OrderColumn)
                .TypedResult.ToList();
            int index = siblings.FindIndex(s => Equals(s.GetValue(typeInfo.IDColumn), info.GetValue(typeInfo.IDColumn)));
            if (index < 0 || index + step < 0 || index + step >= siblings.Count)
            {
                return;
            }

            BaseInfo current = siblings[index];
            BaseInfo neighbour = siblings[index + step];
            object order = current.GetValue(typeInfo.OrderColumn);
            current.SetValue(typeInfo.OrderColumn, neighbour.GetValue(typeInfo.OrderColumn));
            neighbour.SetValue(typeInfo.OrderColumn, order);
            current.Update();
            neighbour.Update();
            info.SetValue(typeInfo.OrderColumn, current.GetValue(typeInfo.OrderColumn));
        }
    }
}
