namespace BelreRia.Helpers
{
    /// <summary>
    /// Members get implicit values 0 to 3 in declaration order; reordering changes them.
    /// </summary>
    public enum ImportType
    {
        OBJECT,
        TREENODE,
        SKUTREENODE,
        CUSTOMTABLE
    }
}
