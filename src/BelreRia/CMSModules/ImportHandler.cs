using CMS;
using CMS.Base;

namespace BelreRia.BelreRia.CMSModules
{
    /// <summary>
    /// Handler of import data.
    /// Singleton class.
    /// </summary>
    public sealed class ImportHandler
    {
        #region "Singleton Code"

        /// <summary>
        /// Created once when the type is first used; GetInstance always returns this same instance.
        /// </summary>
        private static readonly ImportHandler _Instance = new ImportHandler();

        // Private constructor so that no other class can instantiate it
        private ImportHandler()
        {
        }

        public static ImportHandler GetInstance()
        {
            return _Instance;
        }
        #endregion
    }
}
