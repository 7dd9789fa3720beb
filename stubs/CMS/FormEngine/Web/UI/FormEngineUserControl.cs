// Part of the stand-in for the CMS host (stubs/): the base of form controls.
using System.Web.UI;

namespace CMS.FormEngine.Web.UI
{
    /// <summary>
    /// A control in a field of a host form: Value is the field's value, Data the object the form edits.
    /// </summary>
    public class FormEngineUserControl : UserControl
    {
        public virtual object Value { get; set; }


        public object Data { get; set; }
    }
}
