using System;

using CMS.DataEngine;

using Xunit;

// The stand-in host keeps one database per process, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BelreRia.Tests
{
    /// <summary>
    /// Base of the test classes: starts the stand-in host once and defines the classes a test imports
    /// into.
    /// </summary>
    public abstract class Host
    {
        protected Host()
        {
            CMSApplication.Init();
        }


        /// <summary>
        /// Defines a class with a new name; fields are "Column:type" pairs.
        /// </summary>
        protected static string DefineClass(string kind, params string[] fields)
        {
            string name = "test." + kind + Guid.NewGuid().ToString("N").Substring(0, 8);
            string form = "<form>";
            foreach (string field in fields)
            {
                string[] parts = field.Split(':');
                form += string.Format("<field column=\"{0}\" columntype=\"{1}\" />", parts[0], parts.Length > 1 ? parts[1] : "text");
            }
            new DataClassInfo
            {
                ClassName = name,
                ClassFormDefinition = form + "</form>",
                ClassIsDocumentType = kind == "page" || kind == "product",
                ClassIsProduct = kind == "product",
                ClassIsCustomTable = kind == "table",
                ClassIsForm = kind == "form",
            }.Insert();
            return name;
        }
    }
}
