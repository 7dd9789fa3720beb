/*
 * Imports one spreadsheet row into an online form's data: it finds a matching form record or
 * creates one, applies the profile's column mappings and saves the record. Execute looks up the
 * record by the profile's identifier field plus every mapped column flagged as an identifier, and
 * it honours the profile's create and update switches. It then writes static values, macro results
 * or raw cell values onto the record. Per-field failures are logged and skipped, so the rest of
 * the row still lands. Only a skipped row or a failed save returns false, and a post-update macro
 * runs after a successful save.
 */
using System;
using System.Collections.Generic;
using CMS.DataEngine;
using CMS.OnlineForms;
using CMS.Helpers;
using CMS.MacroEngine;
using CMS.EventLog;
using CMS.SiteProvider;

namespace BelreRia.BelreRia.CMSModules.Importers
{
    public class BizFormImporter : BaseImporter
    {
        /// <summary>
        /// Main method for updating or creating new BizForm items.
        /// </summary>
        /// <param name="rowData">
        /// Data Row from the Excel file.
        /// </param>
        /// <param name="profileId">
        /// Profile Info ID to handle the import.
        /// </param>
        /// <returns></returns>
        public override bool Execute(Dictionary<string, object> rowData, int profileId)
        {
            // The profile supplies the target form class, the identifier field and column, the
            // create and update switches and the post-update macro; every later step reads from
            // it.
            ProfileInfo profile = ProfileInfoProvider.GetProfileInfo(profileId);
            string object_class = profile.ProfileClassToMap;
            List<Models.ColumnMapping> column_mappings = GetColumnMappings(profileId);

            ProfileColumnInfo identifier_column = ProfileColumnInfoProvider.GetProfileColumnInfo(profile.ProfileColumnIdentifier);
            object identifier = rowData[identifier_column.ProfileColumnName];

            ObjectQuery<BizFormItem> items = BizFormItemProvider.GetItems(object_class).WhereEquals(profile.ProfileFieldIdentifier, identifier);

            InfoDataSet<MappedColumnInfo> multi_identifiers =
                MappedColumnInfoProvider.GetMappedColumns()
                .WhereEquals("MappedColumnProfileID", profileId)
                .WhereEquals("MappedColumnIsIdentifier", true)
                .TypedResult;

            // Each extra identifier narrows the lookup. With identifier Email plus a mapped
            // identifier field Year, a record matches only when both equal the row's values.
            foreach(MappedColumnInfo identifier_mapping in multi_identifiers)
            {
                ProfileColumnInfo multi_identifier_column = ProfileColumnInfoProvider.GetProfileColumnInfo(identifier_mapping.MappedColumnProfileColumnID);
                object multi_id = rowData[multi_identifier_column.ProfileColumnName];
                items = items.WhereEquals(identifier_mapping.MappedColumnFieldToAssign, multi_id);
            }

            // FirstObject gives the first match or null; if several records match, only that one
            // is touched.
            BizFormItem item = items.FirstObject;
            // An existing record with updates disabled is left as it is and logged as a skipped
            // row.
            if (item != null && !profile.ProfileCanUpdateObject)
            {
                string msg = string.Format("Row with {0} = '{1}' was skipped, as update objects was disabled.", profile.ProfileFieldIdentifier, identifier);
                EventLogProvider.LogInformation(BaseImporter.EVENTSOURCE, "SKIPROW", msg);
                return false;
            }

            bool create_new = false;
            if (item == null)
            {
                // With no match and creation disabled, nothing is written and the row counts as
                // skipped.
                if (!profile.ProfileCreateObject)
                {
                    string msg = string.Format("Row with {0} = '{1}' was skipped, as creating new objects was disabled.", profile.ProfileFieldIdentifier, identifier);
                    EventLogProvider.LogInformation(BaseImporter.EVENTSOURCE, "SKIPROW", msg);
                    return false;
                }
                create_new = true;
                item = BizFormItem.New(object_class);
                // The new record gets its identifier before the mappings run, so macros can
                // already see it through CurrentObject.
                item.SetValue(profile.ProfileFieldIdentifier, identifier);
            }

            // Each mapping has its own try/catch, so a bad value is logged and the loop moves on;
            // these failures never change the return value.
            foreach (Models.ColumnMapping mapping in column_mappings)
            {
                switch (mapping.InputType)
                {
                    case Models.InputType.STATIC:
                        try
                        {
                            if (mapping.IsAssignment)
                                item.SetValue(mapping.MappedField, mapping.StaticValue);
                        }
                        catch (Exception exc)
                        {
                            string msg = string.Format("Failed to set value of '{0}' to {1}.{2} (Static Input).", mapping.StaticValue, object_class, mapping.MappedField);
                            EventLogProvider.LogException(BaseImporter.EVENTSOURCE, "SETVALUE", exc, SiteContext.CurrentSiteID, msg);
                        }
                        break;
                    case Models.InputType.MACRO:
                        try
                        {
                            MacroResolver macroResolver = MacroResolver.GetInstance();
                            // CurrentObject exposes the record as built so far, including fields
                            // set by earlier mappings in this loop.
                            macroResolver.SetNamedSourceData("CurrentObject", item);
                            if (rowData.ContainsKey(mapping.ColumnHeader))
                            {
                                object dataValue = rowData[mapping.ColumnHeader];
                                macroResolver.SetNamedSourceData("DataValue", dataValue);
                            }

                            // A non-assignment macro is resolved only for its side effects, and
                            // its result is discarded.
                            if (mapping.IsAssignment)
                                item.SetValue(mapping.MappedField, macroResolver.ResolveMacros(mapping.MacroExpression));
                            else
                                macroResolver.ResolveMacros(mapping.MacroExpression);
                        }
                        catch (Exception exc)
                        {
                            string msg = string.Format("Failed to resolve macro [{0}] (Data '{1}'; Column Header: {2}; Class: {3}).",
                                mapping.MacroExpression,
                                rowData.ContainsKey(mapping.ColumnHeader) ? rowData[mapping.ColumnHeader] : null,
                                mapping.ColumnHeader,
                                object_class);
                            EventLogProvider.LogException(BaseImporter.EVENTSOURCE, "SETMACROVALUE", exc, SiteContext.CurrentSiteID, msg);
                        }
                        break;
                    case Models.InputType.CELL_DATA:
                        try
                        {
                            // A header missing from the row throws inside the try, so it is logged
                            // with its data shown as null, and the field keeps its previous value.
                            if (mapping.IsAssignment)
                                item.SetValue(mapping.MappedField, rowData[mapping.ColumnHeader]);
                        }
                        catch (Exception exc)
                        {
                            string msg = string.Format("Failed to set value of '{0}' to {1}.{2} (Column Header: {3}).", 
                                                        rowData.ContainsKey(mapping.ColumnHeader) ? rowData[mapping.ColumnHeader] : null, 
                                                        object_class, 
                                                        mapping.MappedField,
                                                        mapping.ColumnHeader);
                            EventLogProvider.LogException(BaseImporter.EVENTSOURCE, "SETVALUE", exc, SiteContext.CurrentSiteID, msg);
                        }
                        break;
                }
            }

            try
            {
                // A failed save logs CREATEOBJ or UPDATEOBJ and returns false before the
                // post-update macro runs.
                if (create_new) item.Insert();
                else item.Update();
            }
            catch (Exception ex)
            {
                string type = create_new ? "CREATE" : "UPDATE";
                string msg = string.Format("Failed to {0} object type {1} ({2}: {3}).", type, object_class, profile.ProfileFieldIdentifier, identifier);
                EventLogProvider.LogException(BaseImporter.EVENTSOURCE, type + "OBJ", ex, SiteContext.CurrentSiteID, msg);
                return false;
            }

            // The post-update macro sees the saved record as CurrentObject; exceptions it raises
            // are not caught here.
            if (!string.IsNullOrWhiteSpace(profile.ProfilePostUpdateAction))
            {
                MacroResolver macroResolver = MacroResolver.GetInstance();
                macroResolver.SetNamedSourceData("CurrentObject", item);
                macroResolver.ResolveMacros(profile.ProfilePostUpdateAction);
            }
            return true;
        }
    }
}
