/*
 * Import targets; RunImport builds one importer class per value.
 */
namespace BelreRia.Helpers
{
    public enum ImportTypeEnum
    {
      OBJECT = 0,
      TREENODE = 1,
      SKUTREENODE = 2,
      CUSTOMTABLE = 3,
      BIZFORM = 4
    }
}
