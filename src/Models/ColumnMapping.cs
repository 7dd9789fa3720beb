/*
 * Plain data holder linking a column header to a mapped field and that field's value source; it
 * has no logic.
 */
using System.Web;

namespace BelreRia.Models
{
    public class ColumnMapping
    {
        public string ColumnHeader { get; set; }
        public string MappedField { get; set; }
        public InputType InputType { get; set; }
        public string MacroExpression { get; set; }
        public string StaticValue { get; set; }
        public bool IsAssignment { get; set; }
    }
}
