// Part of the stand-in for the CMS host (stubs/): rows of forms.
using CMS.DataEngine;

namespace CMS.OnlineForms
{
    public class BizFormItem : BaseInfo
    {
        internal BizFormItem(ObjectTypeInfo typeInfo)
            : base(typeInfo)
        {
        }


        public static BizFormItem New(string className)
        {
            return new BizFormItem(DataStore.TypeInfo(className));
        }
    }


    public static class BizFormItemProvider
    {
        public static ObjectQuery<BizFormItem> GetItems(string className)
        {
            return new ObjectQuery<BizFormItem>(className);
        }
    }
}
