// Part of the stand-in for the CMS host (stubs/): the base of the typed providers.
namespace CMS.DataEngine
{
    /// <summary>
    /// Reads and writes the objects of one object type.
    /// </summary>
    public abstract class AbstractInfoProvider<TInfo, TProvider>
        where TInfo : AbstractInfo<TInfo>
        where TProvider : AbstractInfoProvider<TInfo, TProvider>, new()
    {
        private static TProvider providerObject;
        private readonly ObjectTypeInfo typeInfo;


        protected AbstractInfoProvider(ObjectTypeInfo typeInfo)
        {
            this.typeInfo = typeInfo;
        }


        protected static TProvider ProviderObject
        {
            get
            {
                return providerObject ?? (providerObject = new TProvider());
            }
        }


        public ObjectQuery<TInfo> GetObjectQuery()
        {
            return new ObjectQuery<TInfo>(typeInfo.ObjectClassName);
        }


        public TInfo GetInfoById(int id)
        {
            return GetObjectQuery().WhereEquals(typeInfo.IDColumn, id).FirstObject;
        }


        public TInfo GetInfoByCodeName(string codeName)
        {
            return GetObjectQuery().WhereEquals(typeInfo.CodeNameColumn, codeName).FirstObject;
        }


        /// <summary>
        /// Inserts the object when its ID is 0, else updates it.
        /// </summary>
        public void SetInfo(TInfo info)
        {
            DataStore.Save(info);
        }


        /// <summary>
        /// Does nothing for null.
        /// </summary>
        public void DeleteInfo(TInfo info)
        {
            if (info != null)
            {
                DataStore.Delete(info);
            }
        }
    }
}
