// Part of the stand-in for the CMS host (stubs/): how a host form puts a form control in a field.
using System.Web.UI;

using CMS.FormEngine.Web.UI;

namespace CMS.FormControls
{
    public static class FormControlLoader
    {
        /// <summary>
        /// Loads the form control at the path and hands it the object the form edits.
        /// </summary>
        public static FormEngineUserControl LoadFormControl(Page page, string path, object data)
        {
            FormEngineUserControl control = (FormEngineUserControl)page.LoadControl(path);
            control.Data = data;
            return control;
        }
    }
}
