 /*
  * Three named input kinds, numbered from zero in declared order.
  */
 namespace BelreRia.Models
{
  public enum InputType
  {
    CELL_DATA,
    STATIC,
    MACRO
  }
}
