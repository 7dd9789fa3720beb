// Part of the stand-in for the CMS host (stubs/): extenders of host controls, and client scripts.
using System.Web.UI;

namespace CMS.Base.Web.UI
{
    /// <summary>
    /// Extends a control of the host; the host attaches it with Init, which calls OnInit.
    /// </summary>
    public abstract class ControlExtender<TControl> where TControl : Control
    {
        public TControl Control { get; private set; }


        public abstract void OnInit();


        public void Init(TControl control)
        {
            Control = control;
            OnInit();
        }
    }


    public static class ScriptHelper
    {
        /// <summary>
        /// Registers a script that calls the page's pageLoaded() function, if it has one, after each
        /// load and partial postback.
        /// </summary>
        public static void RegisterPageLoadedEvent(Page page)
        {
            ScriptManager.RegisterStartupScript(page, typeof(ScriptHelper), "pageLoaded",
                "if (window.Sys && Sys.WebForms) { Sys.WebForms.PageRequestManager.getInstance().add_pageLoaded(function () { if (window.pageLoaded) { pageLoaded(); } }); }", true);
        }
    }
}
