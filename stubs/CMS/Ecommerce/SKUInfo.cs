// Part of the stand-in for the CMS host (stubs/): products (ecommerce.sku) and product pages.
using CMS;
using CMS.DataEngine;
using CMS.DocumentEngine;
using CMS.Ecommerce;
using CMS.Helpers;

[assembly: RegisterObjectType(typeof(SKUInfo), SKUInfo.OBJECT_TYPE)]

namespace CMS.Ecommerce
{
    public class SKUInfo : AbstractInfo<SKUInfo>
    {
        public const string OBJECT_TYPE = "ecommerce.sku";

        /// <summary>
        /// Only the ID and display-name columns are given; the real type info also names SKUGUID,
        /// SKULastModified and SKUSiteID.
        /// </summary>
        public static readonly ObjectTypeInfo TYPEINFO = new ObjectTypeInfo(typeof(SKUInfoProvider), OBJECT_TYPE, "ecommerce.sku", "SKUID", null, null, null, "SKUName", null, null, null, null);


        public SKUInfo()
            : base(TYPEINFO)
        {
        }


        [DatabaseField]
        public int SKUID
        {
            get { return ValidationHelper.GetInteger(GetValue("SKUID"), 0); }
            set { SetValue("SKUID", value); }
        }


        [DatabaseField]
        public string SKUNumber
        {
            get { return ValidationHelper.GetString(GetValue("SKUNumber"), string.Empty); }
            set { SetValue("SKUNumber", value); }
        }


        [DatabaseField]
        public string SKUName
        {
            get { return ValidationHelper.GetString(GetValue("SKUName"), string.Empty); }
            set { SetValue("SKUName", value); }
        }


        [DatabaseField]
        public decimal SKUPrice
        {
            get { return (decimal)(GetValue("SKUPrice") ?? 0m); }
            set { SetValue("SKUPrice", value); }
        }


        [DatabaseField]
        public string SKUDescription
        {
            get { return ValidationHelper.GetString(GetValue("SKUDescription"), string.Empty); }
            set { SetValue("SKUDescription", value); }
        }


        [DatabaseField]
        public string SKUShortDescription
        {
            get { return ValidationHelper.GetString(GetValue("SKUShortDescription"), string.Empty); }
            set { SetValue("SKUShortDescription", value); }
        }
    }


    public class SKUInfoProvider : AbstractInfoProvider<SKUInfo, SKUInfoProvider>
    {
        public SKUInfoProvider()
            : base(SKUInfo.TYPEINFO)
        {
        }


        public static ObjectQuery<SKUInfo> GetSKUs()
        {
            return ProviderObject.GetObjectQuery();
        }


        public static SKUInfo GetSKUInfo(int skuId)
        {
            return ProviderObject.GetInfoById(skuId);
        }
    }


    /// <summary>
    /// A page of a product page type; NodeSKUID links it to its SKU.
    /// </summary>
    public class SKUTreeNode : TreeNode
    {
        internal SKUTreeNode(ObjectTypeInfo typeInfo)
            : base(typeInfo)
        {
        }
    }
}
