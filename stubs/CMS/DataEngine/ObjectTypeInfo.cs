// Part of the stand-in for the CMS host (stubs/): the description of an object type.
using System;
using System.Collections.Generic;

namespace CMS.DataEngine
{
    /// <summary>
    /// Names the class of an object type and the columns the data engine treats specially.
    /// </summary>
    public class ObjectTypeInfo
    {
        public ObjectTypeInfo(Type providerType, string objectType, string objectClassName, string idColumn, string timeStampColumn, string guidColumn, string codeNameColumn, string displayNameColumn, string binaryColumn, string siteIDColumn, string parentIDColumn, string parentObjectType)
        {
            ObjectType = objectType;
            ObjectClassName = objectClassName;
            IDColumn = idColumn;
            TimeStampColumn = timeStampColumn;
            GUIDColumn = guidColumn;
            CodeNameColumn = codeNameColumn;
            ParentIDColumn = parentIDColumn;
        }

        public string ObjectType { get; }

        public string ObjectClassName { get; }

        public string IDColumn { get; }

        public string TimeStampColumn { get; }

        public string GUIDColumn { get; }

        public string CodeNameColumn { get; }

        public string ParentIDColumn { get; }

        /// <summary>
        /// Column that keeps the order of objects under the same parent.
        /// </summary>
        public string OrderColumn { get; set; }

        public string ModuleName { get; set; }

        public bool TouchCacheDependencies { get; set; }

        public List<ObjectDependency> DependsOn { get; set; }
    }


    /// <summary>
    /// A column that refers to an object of another type.
    /// </summary>
    public class ObjectDependency
    {
        public ObjectDependency(string dependencyColumn, string dependencyObjectType, ObjectDependencyEnum dependencyType)
        {
        }
    }


    public enum ObjectDependencyEnum
    {
        Required
    }


    /// <summary>
    /// Marks a property whose value is a column of the object's table.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class DatabaseFieldAttribute : Attribute
    {
    }
}
