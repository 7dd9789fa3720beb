/*
 * Defines the shared contract for row importers and turns a profile's stored column mappings into
 * ColumnMapping models. Each subclass's Execute applies these models to one row. GetColumnMappings
 * reads the profile's mapped columns, converts each stored input type into the InputType enum and
 * resolves the sheet header the value is read from. Mappings that cannot be resolved are logged
 * and dropped, and the rest of the list is still returned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CMS.DataEngine;
using CMS.EventLog;
using CMS.SiteProvider;
using CMS.CustomTables;
using CMS.OnlineForms;

namespace BelreRia.BelreRia.CMSModules.Importers
{
    /// <summary>
    /// Abstract base import handler of import data.
    /// </summary>
    public abstract class BaseImporter : IBaseImporter
    {
        #region "Constants"

        /// <summary>
        /// Event log source used by every log call in the importers.
        /// </summary>
        public const string EVENTSOURCE = "BelreRia";

        #endregion

        /// <summary>
        /// Main execute method. Child classes must implement this method.
        /// </summary>
        /// <param name="rowData"></param>
        /// <param name="profileId"></param>
        /// <returns></returns>
        public abstract bool Execute(Dictionary<string, object> rowData, int profileId);

        /// <summary>
        /// Gets mapped column data table from given profile by id.
        /// </summary>
        /// <param name="profileId"></param>
        /// <returns></returns>
        public static List<Models.ColumnMapping> GetColumnMappings(int profileId)
        {
            // Mappings flagged as identifiers are not filtered out, so an identifier mapping
            // marked as an assignment is also written by the importers' mapping loop.
            List<MappedColumnInfo> mapped_columns = MappedColumnInfoProvider.GetMappedColumns().WhereEquals("MappedColumnProfileID", profileId).TypedResult.ToList();
            // A profile with no mappings is logged and gets an empty list, so its rows are still
            // imported with their identifier alone.
            if (!mapped_columns.Any())
            {
                EventLogProvider.LogException(BaseImporter.EVENTSOURCE, "GetColumnMappings", new Exception(), CMS.SiteProvider.SiteContext.CurrentSiteID, string.Format("No mapped columns for profile ID:'{0}'", profileId));
                return new List<Models.ColumnMapping>();
            }
            List<Models.ColumnMapping> mappings = new List<Models.ColumnMapping>();
            foreach (MappedColumnInfo mapped_column in mapped_columns)
            {
                Models.InputType input_type;
                // Matching is exact and case-sensitive: only "static" and "macro" are recognised,
                // and any other value, including null or "Static", becomes CELL_DATA.
                switch (mapped_column.MappedColumnInputType)
                {
                    case "static":
                        input_type = Models.InputType.STATIC; break;
                    case "macro":
                        input_type = Models.InputType.MACRO; break;
                    default:
                        input_type = Models.InputType.CELL_DATA; break;
                }

                string column_header = "";
                ProfileColumnInfo profile_column = ProfileColumnInfoProvider.GetProfileColumnInfo(mapped_column.MappedColumnProfileColumnID);
                // A missing profile column only matters for cell data, which needs a real header
                // to look up in the row.
                if (profile_column == null)
                {
                    if (input_type == Models.InputType.CELL_DATA)
                    {
                        EventLogProvider.LogException(BaseImporter.EVENTSOURCE, "GetColumnMappings", new NullReferenceException(), CMS.SiteProvider.SiteContext.CurrentSiteID, string.Format("Could not find ProfileColumn with ID:'{0}'", mapped_column.MappedColumnProfileColumnID));
                        continue;
                    } 
                    // Static and macro mappings continue with a placeholder header, such as N/A-12
                    // for MappedColumnID 12; a macro then gets DataValue only if the row has that
                    // exact key.
                    column_header = string.Format("N/A-{0}", mapped_column.MappedColumnID);
                } 
                else
                {
                    column_header = profile_column.ProfileColumnName;
                }

                // The importers apply mappings in list order, so a later mapping to the same field
                // overwrites an earlier one.
                mappings.Add(new Models.ColumnMapping
                {
                    ColumnHeader = column_header,
                    IsAssignment = mapped_column.MappedColumnIsAssignment,
                    InputType = input_type,
                    StaticValue = mapped_column.MappedColumnStaticInput,
                    MacroExpression = mapped_column.MappedColumnMacroExpression,
                    MappedField = mapped_column.MappedColumnFieldToAssign,
                });
            }
            return mappings;
        }
    }
}
