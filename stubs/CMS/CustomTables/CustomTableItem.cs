// Part of the stand-in for the CMS host (stubs/): rows of custom tables.
using CMS.DataEngine;

namespace CMS.CustomTables
{
    public class CustomTableItem : BaseInfo
    {
        internal CustomTableItem(ObjectTypeInfo typeInfo)
            : base(typeInfo)
        {
        }


        public static CustomTableItem New(string className)
        {
            return new CustomTableItem(DataStore.TypeInfo(className));
        }
    }


    public static class CustomTableItemProvider
    {
        public static ObjectQuery<CustomTableItem> GetItems(string className)
        {
            return new ObjectQuery<CustomTableItem>(className);
        }
    }
}
