// Part of the stand-in for the CMS host (stubs/): the in-memory database behind every provider and
// query, a table per class, kept in the XML file that the CMSDataFile setting names.
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;

using CMS.CustomTables;
using CMS.DocumentEngine;
using CMS.Ecommerce;
using CMS.Helpers;
using CMS.OnlineForms;

namespace CMS.DataEngine
{
    internal static class DataStore
    {
        private const string DOCUMENT_FORM = "<form><field column=\"NodeID\" columntype=\"integer\" /><field column=\"NodeAliasPath\" columntype=\"text\" /><field column=\"NodeParentID\" columntype=\"integer\" /><field column=\"NodeClassName\" columntype=\"text\" /><field column=\"NodeSiteID\" columntype=\"integer\" /><field column=\"NodeSKUID\" columntype=\"integer\" /><field column=\"DocumentName\" columntype=\"text\" /><field column=\"DocumentSKUName\" columntype=\"text\" /><field column=\"DocumentSKUDescription\" columntype=\"text\" /><field column=\"DocumentSKUShortDescription\" columntype=\"text\" /></form>";
        private const string EVENTLOG_FORM = "<form><field column=\"EventID\" columntype=\"integer\" /><field column=\"EventType\" columntype=\"text\" /><field column=\"Source\" columntype=\"text\" /><field column=\"EventCode\" columntype=\"text\" /><field column=\"Description\" columntype=\"text\" /><field column=\"SiteID\" columntype=\"integer\" /><field column=\"EventTime\" columntype=\"datetime\" /></form>";

        private static readonly Dictionary<string, Type> ColumnTypes = new Dictionary<string, Type>
        {
            { "text", typeof(string) }, { "integer", typeof(int) }, { "decimal", typeof(decimal) },
            { "boolean", typeof(bool) }, { "datetime", typeof(DateTime) }, { "guid", typeof(Guid) }
        };

        private static readonly object sync = new object();
        private static readonly Dictionary<string, ObjectTypeInfo> typeInfos = new Dictionary<string, ObjectTypeInfo>(StringComparer.OrdinalIgnoreCase);
        private static readonly Dictionary<string, Type> infoTypes = new Dictionary<string, Type>(StringComparer.OrdinalIgnoreCase);
        private static DataSet data = new DataSet("CMS");
        private static string dataFile;


        /// <summary>
        /// Makes the classes of the info types and the host's own classes, then reads the data file:
        /// first its classes, so that each has its table, then every row, as the columns' types.
        /// </summary>
        internal static void Start(string file, IEnumerable<RegisterObjectTypeAttribute> objectTypes)
        {
            lock (sync)
            {
                data = new DataSet("CMS");
                CreateClasses(objectTypes);
                if (file != null && File.Exists(file))
                {
                    var saved = new DataSet();
                    saved.ReadXml(file);
                    DataTable savedClasses = saved.Tables[DataClassInfo.OBJECT_TYPE];
                    foreach (DataRow row in savedClasses == null ? new DataRow[0] : savedClasses.Select())
                    {
                        var dataClass = new DataClassInfo();
                        foreach (DataColumn column in savedClasses.Columns)
                        {
                            dataClass.SetValue(column.ColumnName, row[column]);
                        }
                        EnsureTable(dataClass);
                    }
                    data.Clear();
                    data.ReadXml(file, XmlReadMode.IgnoreSchema);
                    CreateClasses(objectTypes);
                }

                if (data.Tables["cms.root"].Rows.Count == 0)
                {
                    TreeNode root = (TreeNode)NewObject("cms.root");
                    root.SetValue("NodeAliasPath", "/");
                    root.SetValue("NodeClassName", "cms.root");
                    root.SetValue("NodeSiteID", 1);
                    Save(root);
                }
                if (data.Tables["cms.user"].Rows.Count == 0)
                {
                    BaseInfo administrator = NewObject("cms.user");
                    administrator.SetValue("UserName", "administrator");
                    Save(administrator);
                }

                dataFile = file;
                Write();
            }
        }


        private static void CreateClasses(IEnumerable<RegisterObjectTypeAttribute> objectTypes)
        {
            Register(typeof(DataClassInfo), DataClassInfo.OBJECT_TYPE);
            foreach (RegisterObjectTypeAttribute objectType in objectTypes)
            {
                Register(objectType.Type, objectType.ObjectType);
            }
            EnsureClass("cms.document", DOCUMENT_FORM, false);
            EnsureClass("cms.root", "<form />", true);
            EnsureClass("cms.eventlog", EVENTLOG_FORM, false);
        }


        /// <summary>
        /// Makes the class of an info type, its columns taken from the [DatabaseField] properties.
        /// </summary>
        private static void Register(Type type, string objectType)
        {
            ObjectTypeInfo typeInfo = (ObjectTypeInfo)type.GetField("TYPEINFO").GetValue(null);
            typeInfos[typeInfo.ObjectClassName] = typeInfos[objectType] = typeInfo;
            infoTypes[typeInfo.ObjectClassName] = infoTypes[objectType] = type;
            var fields = type.GetProperties()
                .Where(p => p.IsDefined(typeof(DatabaseFieldAttribute), true))
                .Select(p => new XElement("field",
                    new XAttribute("column", p.Name),
                    new XAttribute("columntype", ColumnTypes.First(t => t.Value == p.PropertyType).Key)));
            EnsureClass(typeInfo.ObjectClassName, new XElement("form", fields).ToString(SaveOptions.DisableFormatting), false);
        }


        private static void EnsureClass(string className, string form, bool isDocumentType)
        {
            if (className == DataClassInfo.OBJECT_TYPE)
            {
                EnsureTable(className, Fields(form), "ClassID");
            }
            DataClassInfo dataClass = Class(className) ?? new DataClassInfo { ClassName = className };
            dataClass.ClassFormDefinition = form;
            dataClass.ClassIsDocumentType = isDocumentType;
            Save(dataClass);
        }


        /// <summary>
        /// Makes the table of a class or adds the columns it lacks: a page type's table also holds the
        /// fields of cms.document, a custom table's or a form's an ItemID.
        /// </summary>
        private static void EnsureTable(DataClassInfo dataClass)
        {
            var fields = Fields(dataClass.ClassFormDefinition);
            if (dataClass.ClassIsDocumentType)
            {
                fields = Fields(DOCUMENT_FORM).Concat(fields);
            }
            else if (dataClass.ClassIsCustomTable || dataClass.ClassIsForm)
            {
                fields = new[] { new KeyValuePair<string, Type>("ItemID", typeof(int)) }.Concat(fields);
            }
            EnsureTable(dataClass.ClassName, fields, IdColumn(dataClass));
        }


        private static void EnsureTable(string className, IEnumerable<KeyValuePair<string, Type>> fields, string idColumn)
        {
            string name = className.ToLowerInvariant();
            DataTable table = data.Tables[name] ?? data.Tables.Add(name);
            foreach (var field in fields.Where(f => !table.Columns.Contains(f.Key)))
            {
                table.Columns.Add(field.Key, field.Value);
            }
            if (table.PrimaryKey.Length == 0)
            {
                table.PrimaryKey = new[] { table.Columns[idColumn] };
            }
        }


        private static IEnumerable<KeyValuePair<string, Type>> Fields(string form)
        {
            return XElement.Parse(string.IsNullOrEmpty(form) ? "<form />" : form).Elements("field")
                .Select(f => new KeyValuePair<string, Type>((string)f.Attribute("column"), ColumnTypes[(string)f.Attribute("columntype") ?? "text"]))
                .ToList();
        }


        internal static List<string> Columns(string className)
        {
            DataClassInfo dataClass = Class(className);
            return dataClass == null ? new List<string>() : Fields(dataClass.ClassFormDefinition).Select(f => f.Key).ToList();
        }


        internal static DataClassInfo Class(string className)
        {
            return Classes().FirstOrDefault(c => string.Equals(c.ClassName, className, StringComparison.OrdinalIgnoreCase));
        }


        internal static IEnumerable<DataClassInfo> Classes()
        {
            DataTable table = data.Tables[DataClassInfo.OBJECT_TYPE];
            if (table == null)
            {
                return Enumerable.Empty<DataClassInfo>();
            }
            return table.Rows.Cast<DataRow>().Select(r => new DataClassInfo(r)).ToList();
        }


        /// <summary>
        /// The registered type info of a class, else one with the class's ID column.
        /// </summary>
        internal static ObjectTypeInfo TypeInfo(string className)
        {
            ObjectTypeInfo typeInfo;
            return typeInfos.TryGetValue(className, out typeInfo) ? typeInfo : TypeInfo(ExistingClass(className));
        }


        private static ObjectTypeInfo TypeInfo(DataClassInfo dataClass)
        {
            return new ObjectTypeInfo(null, dataClass.ClassName, dataClass.ClassName, IdColumn(dataClass), null, null, null, null, null, null, null, null);
        }


        private static DataClassInfo ExistingClass(string className)
        {
            DataClassInfo dataClass = Class(className);
            if (dataClass == null)
            {
                throw new InvalidOperationException(string.Format("Class '{0}' does not exist.", className));
            }
            return dataClass;
        }


        /// <summary>
        /// The registered type info's ID column, else NodeID for page types, ItemID for custom tables
        /// and forms, else the first field.
        /// </summary>
        private static string IdColumn(DataClassInfo dataClass)
        {
            ObjectTypeInfo typeInfo;
            if (typeInfos.TryGetValue(dataClass.ClassName, out typeInfo))
            {
                return typeInfo.IDColumn;
            }
            return dataClass.ClassIsDocumentType ? "NodeID"
                : (dataClass.ClassIsCustomTable || dataClass.ClassIsForm) ? "ItemID"
                : Fields(dataClass.ClassFormDefinition).First().Key;
        }


        internal static DataTable Table(string className)
        {
            DataTable table = data.Tables[className.ToLowerInvariant()];
            if (table == null)
            {
                throw new InvalidOperationException(string.Format("Class '{0}' does not exist.", className));
            }
            return table;
        }


        internal static DataColumn Column(string className, string columnName)
        {
            DataColumn column = Table(className).Columns[columnName];
            if (column == null)
            {
                throw new ArgumentException(string.Format("Class '{0}' has no column '{1}'.", className, columnName));
            }
            return column;
        }


        /// <summary>
        /// A new object of the class: its registered info type, a page, a custom table item, a form
        /// item, else a plain object of the class.
        /// </summary>
        internal static BaseInfo NewObject(string className)
        {
            Type type;
            if (infoTypes.TryGetValue(className, out type))
            {
                return (BaseInfo)Activator.CreateInstance(type);
            }

            DataClassInfo dataClass = ExistingClass(className);
            ObjectTypeInfo typeInfo = TypeInfo(dataClass);
            if (dataClass.ClassIsDocumentType)
            {
                return dataClass.ClassIsProduct ? new SKUTreeNode(typeInfo) : new TreeNode(typeInfo);
            }
            if (dataClass.ClassIsCustomTable)
            {
                return new CustomTableItem(typeInfo);
            }
            if (dataClass.ClassIsForm)
            {
                return new BizFormItem(typeInfo);
            }
            return new BaseInfo(typeInfo);
        }


        /// <summary>
        /// The page types, whose tables hold the pages.
        /// </summary>
        internal static List<string> PageClasses()
        {
            return Classes().Where(c => c.ClassIsDocumentType).Select(c => c.ClassName).ToList();
        }


        /// <summary>
        /// Inserts the object when its ID is 0 (the next free number; NodeID counts over all pages),
        /// else updates its row. Sets an empty GUID column and the last-modified column.
        /// </summary>
        internal static void Save(BaseInfo info)
        {
            lock (sync)
            {
                ObjectTypeInfo typeInfo = info.TypeInfo;
                DataTable table = Table(typeInfo.ObjectClassName);
                int id = ValidationHelper.GetInteger(info.GetValue(typeInfo.IDColumn), 0);
                if (id <= 0)
                {
                    var tables = typeInfo.IDColumn == "NodeID" ? PageClasses().Select(Table) : new[] { table };
                    // The host's database assigns new IDs itself. This stub takes the highest ID
                    // already stored plus one, so an empty table starts at 1. For NodeID it counts
                    // over the tables of every page type, so that, as in the host, no two pages
                    // share a NodeID whatever their type.
                    id = tables.SelectMany(t => t.Rows.Cast<DataRow>()).Select(r => ValidationHelper.GetInteger(r[typeInfo.IDColumn], 0)).DefaultIfEmpty(0).Max() + 1;
                    info.SetValue(typeInfo.IDColumn, id);
                }
                if (typeInfo.GUIDColumn != null && ValidationHelper.GetGuid(info.GetValue(typeInfo.GUIDColumn), Guid.Empty) == Guid.Empty)
                {
                    info.SetValue(typeInfo.GUIDColumn, Guid.NewGuid());
                }
                if (typeInfo.TimeStampColumn != null)
                {
                    info.SetValue(typeInfo.TimeStampColumn, DateTime.Now);
                }

                DataRow row = table.Rows.Find(id);
                bool isNew = row == null;
                row = row ?? table.NewRow();
                foreach (DataColumn column in table.Columns)
                {
                    row[column] = info.GetValue(column.ColumnName) ?? DBNull.Value;
                }
                if (isNew)
                {
                    table.Rows.Add(row);
                }

                DataClassInfo dataClass = info as DataClassInfo;
                if (dataClass != null)
                {
                    EnsureTable(dataClass);
                }
                Write();
            }
        }


        internal static void Delete(BaseInfo info)
        {
            lock (sync)
            {
                DataTable table = Table(info.TypeInfo.ObjectClassName);
                DataRow row = table.Rows.Find(ValidationHelper.GetInteger(info.GetValue(info.TypeInfo.IDColumn), 0));
                if (row != null)
                {
                    table.Rows.Remove(row);
                    Write();
                }
            }
        }


        /// <summary>
        /// The rows of the classes that meet every condition, as objects. A class that lacks a
        /// condition's column has no match; a column no class has throws.
        /// </summary>
        internal static List<BaseInfo> Select(IEnumerable<string> classNames, List<KeyValuePair<string, object>> conditions, List<string> orderColumns)
        {
            lock (sync)
            {
                var tables = classNames.Select(c => new { ClassName = c, Table = Table(c) }).ToList();
                foreach (string column in conditions.Select(c => c.Key).Concat(orderColumns))
                {
                    if (!tables.Any(t => t.Table.Columns.Contains(column)))
                    {
                        throw new ArgumentException(string.Format("Unknown column '{0}'.", column));
                    }
                }

                var rows = tables.SelectMany(t => t.Table.Rows.Cast<DataRow>()
                    .Where(r => conditions.All(c => t.Table.Columns.Contains(c.Key) && Matches(r, t.Table.Columns[c.Key], c.Value)))
                    .Select(r => new { t.ClassName, Row = r }));
                var ordered = rows.OrderBy(r => 0);
                foreach (string column in orderColumns)
                {
                    string orderColumn = column;
                    ordered = ordered.ThenBy(r => r.Row.Table.Columns.Contains(orderColumn) && !r.Row.IsNull(orderColumn) ? r.Row[orderColumn] : null, Comparer<object>.Default);
                }

                return ordered.ToList().Select(r =>
                {
                    BaseInfo info = NewObject(r.ClassName);
                    info.Load(r.Row);
                    return info;
                }).ToList();
            }
        }


        /// <summary>
        /// Compares as the column's type ("12" equals 12), text without case; null matches null.
        /// </summary>
        private static bool Matches(DataRow row, DataColumn column, object value)
        {
            object expected = ConvertValue(value, column.DataType);
            object actual = row.IsNull(column) ? null : row[column];
            if (expected is string && actual is string)
            {
                return string.Equals((string)expected, (string)actual, StringComparison.OrdinalIgnoreCase);
            }
            return Equals(expected, actual);
        }


        /// <summary>
        /// Converts a value to a column's type; empty text is null. Throws when it does not convert.
        /// </summary>
        internal static object ConvertValue(object value, Type type)
        {
            if (value == null || value is DBNull || type.IsInstanceOfType(value))
            {
                return value is DBNull ? null : value;
            }

            string text = value as string;
            if (text != null)
            {
                if (text.Trim().Length == 0)
                {
                    return null;
                }
                if (type == typeof(Guid))
                {
                    return Guid.Parse(text);
                }
                if (type == typeof(bool))
                {
                    return text == "1" || (text != "0" && bool.Parse(text));
                }
            }
            return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }


        private static void Write()
        {
            // The host keeps its objects in a SQL Server database. This stub rewrites the whole
            // XML file after every change. When no file is set, changes stay in memory and are
            // lost when the process ends.
            if (dataFile != null)
            {
                data.WriteXml(dataFile);
            }
        }
    }
}
