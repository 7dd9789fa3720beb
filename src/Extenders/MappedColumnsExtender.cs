/*
 * Registers a global UniGrid transformation that turns a stored profile column ID into that
 * column's name for display.
 */
using CMS.Base.Web.UI;
using CMS.Helpers;
using CMS.UIControls;

namespace BelreRia.Extenders
{
    public class MappedColumnsExtender : ControlExtender<UniGrid>
    {
        public override void OnInit()
        {
            UniGridTransformations.Global.RegisterTransformation("#belreria.mappedcolumnheader", GetColumnHeader);
        }

        /// <summary>
        /// A value that is not an integer becomes 0, and an unknown ID shows as an empty string
        /// instead of failing.
        /// </summary>
        private string GetColumnHeader(object obj)
        {
            var profileColumnId = ValidationHelper.GetInteger(obj, 0);
            var profileColumn = ProfileColumnInfoProvider.GetProfileColumnInfo(profileColumnId);
            if (profileColumn != null)
            {
                return profileColumn.ProfileColumnName;
            }

            return string.Empty;
        }
    }
}
