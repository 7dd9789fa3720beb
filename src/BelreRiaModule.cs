/*
 * Registers the BelreRia module with the CMS through an assembly attribute; on initialization it
 * runs the base setup, then ImportMacros.RegisterMethods.
 */
using CMS;
using CMS.Base;
using CMS.DataEngine;
using CMS.DocumentEngine;
using CMS.MacroEngine;
using CMS.Membership;
using CMS.Helpers;
using CMS.EventLog;

using BelreRia.Macros;

[assembly: RegisterModule(typeof(BelreRia.BelreRiaModule))]

namespace BelreRia
{
    /// <summary>
    /// Represents custom import module.
    /// </summary>
    public class BelreRiaModule : Module
    {
        public BelreRiaModule()
            : base("BelreRia", false)
        {
        }

        protected override void OnInit()
        {
            base.OnInit();
            // Runs only after base initialization has completed.
            ImportMacros.RegisterMethods();
        }
    }
}
