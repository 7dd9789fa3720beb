// Part of the stand-in for the CMS host (stubs/): the base of the administration pages.
using System;
using System.Web.UI;

namespace CMS.UIControls
{
    /// <summary>
    /// An administration page; the stand-in signs everyone in, so it is a plain page.
    /// </summary>
    public class CMSDeskPage : Page
    {
    }


    /// <summary>
    /// Names the UI element of the module that a page belongs to.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class UIElementAttribute : Attribute
    {
        public UIElementAttribute(string resourceName, string elementName)
        {
        }
    }
}
