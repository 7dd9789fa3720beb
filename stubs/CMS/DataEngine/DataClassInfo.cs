// Part of the stand-in for the CMS host (stubs/): classes (rows of cms.class) and their fields.
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

using CMS;
using CMS.DataEngine;
using CMS.Helpers;

[assembly: RegisterObjectType(typeof(DataClassInfo), DataClassInfo.OBJECT_TYPE)]

namespace CMS.DataEngine
{
    /// <summary>
    /// A class: its kind and its fields, given as &lt;form&gt;&lt;field column="Price" columntype="decimal" /&gt;&lt;/form&gt;
    /// (text, integer, decimal, boolean, datetime, guid). Saving one makes its table.
    /// </summary>
    public class DataClassInfo : AbstractInfo<DataClassInfo>
    {
        public const string OBJECT_TYPE = "cms.class";

        public static readonly ObjectTypeInfo TYPEINFO = new ObjectTypeInfo(typeof(DataClassInfoProvider), OBJECT_TYPE, "cms.class", "ClassID", null, null, "ClassName", null, null, null, null, null);


        public DataClassInfo()
            : base(TYPEINFO)
        {
        }


        public DataClassInfo(DataRow dr)
            : base(TYPEINFO, dr)
        {
        }


        [DatabaseField]
        public int ClassID
        {
            get { return ValidationHelper.GetInteger(GetValue("ClassID"), 0); }
            set { SetValue("ClassID", value); }
        }


        [DatabaseField]
        public string ClassName
        {
            get { return ValidationHelper.GetString(GetValue("ClassName"), string.Empty); }
            set { SetValue("ClassName", value); }
        }


        [DatabaseField]
        public bool ClassIsDocumentType
        {
            get { return ValidationHelper.GetBoolean(GetValue("ClassIsDocumentType"), false); }
            set { SetValue("ClassIsDocumentType", value); }
        }


        [DatabaseField]
        public bool ClassIsProduct
        {
            get { return ValidationHelper.GetBoolean(GetValue("ClassIsProduct"), false); }
            set { SetValue("ClassIsProduct", value); }
        }


        [DatabaseField]
        public bool ClassIsCustomTable
        {
            get { return ValidationHelper.GetBoolean(GetValue("ClassIsCustomTable"), false); }
            set { SetValue("ClassIsCustomTable", value); }
        }


        [DatabaseField]
        public bool ClassIsForm
        {
            get { return ValidationHelper.GetBoolean(GetValue("ClassIsForm"), false); }
            set { SetValue("ClassIsForm", value); }
        }


        [DatabaseField]
        public string ClassFormDefinition
        {
            get { return ValidationHelper.GetString(GetValue("ClassFormDefinition"), string.Empty); }
            set { SetValue("ClassFormDefinition", value); }
        }
    }


    public class DataClassInfoProvider : AbstractInfoProvider<DataClassInfo, DataClassInfoProvider>
    {
        public DataClassInfoProvider()
            : base(DataClassInfo.TYPEINFO)
        {
        }


        /// <summary>
        /// Null when no class has this name.
        /// </summary>
        public static DataClassInfo GetDataClassInfo(string className)
        {
            return ProviderObject.GetInfoByCodeName(className);
        }
    }


    public static class ClassStructureInfo
    {
        /// <summary>
        /// The fields of the classes' forms, class by class; an unknown class adds none.
        /// </summary>
        public static List<string> GetColumns(params string[] classNames)
        {
            return classNames.SelectMany(DataStore.Columns).ToList();
        }
    }
}
