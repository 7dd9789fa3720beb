/*
 * Imports one spreadsheet row into any data class named by the profile, working on it as a general
 * info object rather than a form or custom table item. It queries the class by the profile's
 * identifier field and every identifier-flagged mapping, then creates a new object through the
 * class's info object factory when none is found and creation is allowed. It applies the mapped
 * static, macro and cell values one by one and logs each failure without stopping. The object is
 * then inserted or updated, and true is returned only when that save succeeds, after the optional
 * post-update macro.
 */
using System;
using System.Collections.Generic;
using CMS.DataEngine;
using CMS.Helpers;
using CMS.MacroEngine;
using CMS.EventLog;
using CMS.SiteProvider;

namespace BelreRia.BelreRia.CMSModules.Importers
{
    public class DataClassImporter : BaseImporter
    {
        public override bool Execute(Dictionary<string, object> rowData, int profileId)
        {
            // Here the profile's class name is used both as the query's object type and as the
            // factory's type for new objects.
            ProfileInfo profile = ProfileInfoProvider.GetProfileInfo(profileId);
            string dataClass = profile.ProfileClassToMap;
            List<Models.ColumnMapping> column_mappings = GetColumnMappings(profileId);

            ProfileColumnInfo identifier_column = ProfileColumnInfoProvider.GetProfileColumnInfo(profile.ProfileColumnIdentifier);
            // The identifier is taken from the row under the profile column's name; an absent key
            // throws out of Execute.
            object identifier = rowData[identifier_column.ProfileColumnName];

            // The query starts with a single condition on the identifier field; the loop below
            // adds more conditions to it.
            ObjectQuery infoObject = new ObjectQuery(dataClass, true)
                .WhereEquals(profile.ProfileFieldIdentifier, identifier);

            InfoDataSet<MappedColumnInfo> multi_identifiers =
                MappedColumnInfoProvider.GetMappedColumns()
                .WhereEquals("MappedColumnProfileID", profileId)
                .WhereEquals("MappedColumnIsIdentifier", true)
                .TypedResult;

            // Mappings flagged as identifiers each add an equality on their assigned field, so
            // every one must match the row for an object to be found.
            foreach (MappedColumnInfo identifier_mapping in multi_identifiers)
            {
                ProfileColumnInfo multi_identifier_column = ProfileColumnInfoProvider.GetProfileColumnInfo(identifier_mapping.MappedColumnProfileColumnID);
                object multi_id = rowData[multi_identifier_column.ProfileColumnName];
                infoObject = infoObject.WhereEquals(identifier_mapping.MappedColumnFieldToAssign, multi_id);
            }

            // FirstObject returns the first object matching all conditions, or null.
            BaseInfo item = infoObject.FirstObject;
            // An object exists but updates are off, so the row is logged as skipped and false is
            // returned.
            if (item != null && !profile.ProfileCanUpdateObject)
            {
                string msg = string.Format("Row with {0} = '{1}' was skipped, as update objects was disabled.", profile.ProfileFieldIdentifier, identifier);
                EventLogProvider.LogInformation(BaseImporter.EVENTSOURCE, "SKIPROW", msg);
                return false;
            }

            bool create_new = false;
            if (item == null)
            {
                // No object exists and creation is off, so the row is also a logged skip returning
                // false.
                if (!profile.ProfileCreateObject)
                {
                    string msg = string.Format("Row with {0} = '{1}' was skipped, as creating new objects was disabled.", profile.ProfileFieldIdentifier, identifier);
                    EventLogProvider.LogInformation(BaseImporter.EVENTSOURCE, "SKIPROW", msg);
                    return false;
                }
                create_new = true;
                InfoObjectFactory objFactory = new InfoObjectFactory(dataClass);
                // The factory builds an empty object of the profile's class; the cast to BaseInfo
                // is what makes SetValue, Insert and Update available below.
                item = (BaseInfo)objFactory.CreateNewObject();
                // The identifier is set first so that the object already carries it when the
                // mappings and macros run.
                item.SetValue(profile.ProfileFieldIdentifier, identifier);
            }

            // Mappings apply in list order, each inside its own try/catch, so a failed field is
            // logged and skipped without affecting the return value.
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
                            string msg = string.Format("Failed to set value of '{0}' to {1}.{2} (Static Input).", mapping.StaticValue, dataClass, mapping.MappedField);
                            EventLogProvider.LogException(BaseImporter.EVENTSOURCE, "SETVALUE", exc, SiteContext.CurrentSiteID, msg);
                        }
                        break;
                    case Models.InputType.MACRO:
                        try
                        {
                            MacroResolver macroResolver = MacroResolver.GetInstance();
                            // The macro sees the object with all earlier assignments applied;
                            // DataValue is added only when the row contains this mapping's header.
                            macroResolver.SetNamedSourceData("CurrentObject", item);
                            if (rowData.ContainsKey(mapping.ColumnHeader))
                            {
                                object dataValue = rowData[mapping.ColumnHeader];
                                macroResolver.SetNamedSourceData("DataValue", dataValue);
                            }

                            // With IsAssignment off, the expression is still resolved but its
                            // result is thrown away.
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
                                dataClass);
                            EventLogProvider.LogException(BaseImporter.EVENTSOURCE, "SETMACROVALUE", exc, SiteContext.CurrentSiteID, msg);
                        }
                        break;
                    case Models.InputType.CELL_DATA:
                        try
                        {
                            // A header absent from the row raises KeyNotFoundException, which is
                            // logged here with null shown as the data.
                            if (mapping.IsAssignment)
                                item.SetValue(mapping.MappedField, rowData[mapping.ColumnHeader]);
                        }
                        catch (Exception exc)
                        {
                            string msg = string.Format("Failed to set value of '{0}' to {1}.{2} (Column Header: {3}).",
                                                        rowData.ContainsKey(mapping.ColumnHeader) ? rowData[mapping.ColumnHeader] : null,
                                                        dataClass,
                                                        mapping.MappedField,
                                                        mapping.ColumnHeader);
                            EventLogProvider.LogException(BaseImporter.EVENTSOURCE, "SETVALUE", exc, SiteContext.CurrentSiteID, msg);
                        }
                        break;
                }
            }

            try
            {
                // New objects are inserted and found ones updated; any failure is logged under
                // CREATEOBJ or UPDATEOBJ and returns false.
                if (create_new) item.Insert();
                else item.Update();
            }
            catch (Exception ex)
            {
                string type = create_new ? "CREATE" : "UPDATE";
                string msg = string.Format("Failed to {0} object type {1} ({2}: {3}).", type, dataClass, profile.ProfileFieldIdentifier, identifier);
                EventLogProvider.LogException(BaseImporter.EVENTSOURCE, type + "OBJ", ex, SiteContext.CurrentSiteID, msg);
                return false;
            }

            // This runs only after a successful save, with the saved object as CurrentObject; its
            // exceptions reach the caller.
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
