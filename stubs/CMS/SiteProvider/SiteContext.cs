// Part of the stand-in for the CMS host (stubs/): the host runs one site.
namespace CMS.SiteProvider
{
    public static class SiteContext
    {
        public static int CurrentSiteID
        {
            get
            {
                return 1;
            }
        }
    }
}
