/*
 * Imports one spreadsheet row as a non-product page by matching an existing page of the profile's
 * class on the identifier field, or by creating a new one that has the identifier value set. The
 * profile's column mappings then fill the page's fields, and the page is inserted under the
 * destination path or updated in place. An optional post-update macro runs afterwards. Rows
 * blocked by the profile's update or create settings are logged and return false, as do save
 * failures, while a failure to set one field is logged and the row carries on.
 */
using CMS.EventLog;
using CMS.SiteProvider;
using CMS.MacroEngine;
using BelreRia.Helpers;
using BelreRia.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using CMS.Membership;
using CMS.DocumentEngine;

namespace BelreRia.BelreRia.CMSModules.Importers
{
    public class TreeNodeImporter : BaseImporter
    {
        public override bool Execute(Dictionary<string, object> rowData, int profileId)
        {
            // Get the page identifier details
            var profileDetails = ProfileInfoProvider.GetProfileInfo(profileId);
            var profileClassToMap = profileDetails.ProfileClassToMap;
            var columnMappings = BaseImporter.GetColumnMappings(profileId);

            // Find existing Page in CMS
            var identifierColumn = ProfileColumnInfoProvider.GetProfileColumnInfo(profileDetails.ProfileColumnIdentifier);
            // The identifier header must be present in rowData, or the dictionary indexer throws
            // KeyNotFoundException, which is not caught here.
            var identifierValue = rowData[identifierColumn.ProfileColumnName];
            // Unlike the product importer, this query adds no current-site or culture condition,
            // and the first matching page is taken.
            var pageQuery = DocumentHelper.GetDocuments(profileClassToMap)
                                          .WhereEquals(profileDetails.ProfileFieldIdentifier, identifierValue);
            var node = pageQuery.FirstObject;

            if (node != null && !profileDetails.ProfileCanUpdateObject)
            {
                string message = string.Format("Row with {0} = '{1}' was skipped, as update objects was disabled.", profileDetails.ProfileFieldIdentifier, identifierValue);
                EventLogProvider.LogInformation(ImportHelper.EVENTSOURCE, "SKIPROW", message);
                return false;
            }

            // The tree provider is only needed to create and insert a page, so it is made after
            // the update check.
            var tree = new TreeProvider(MembershipContext.AuthenticatedUser);

            // This flag, rather than the page's NodeID, later chooses between insert and update.
            var isCreatedPage = false;
            if (node == null)
            {
                if (!profileDetails.ProfileCreateObject)
                {
                    string message = string.Format("Row with {0} = '{1}' was skipped, as creating new objects was disabled.", profileDetails.ProfileFieldIdentifier, identifierValue);
                    EventLogProvider.LogInformation(ImportHelper.EVENTSOURCE, "SKIPROW", message);
                    return false;
                }

                isCreatedPage = true;
                node = TreeNode.New(profileClassToMap, tree);
                // A new page gets its identifier value even when no mapping writes that field; a
                // mapping that does write it later overwrites this value.
                node.SetValue(profileDetails.ProfileFieldIdentifier, identifierValue);
            }
            
            foreach (var columnMapping in columnMappings)
            {
                switch (columnMapping.InputType)
                {
                    case InputType.STATIC:
                        try
                        {
                            if (columnMapping.IsAssignment)
                                node.SetValue(columnMapping.MappedField, columnMapping.StaticValue);
                        }
                        catch (Exception ex)
                        {
                            var errorMessage = string.Format("Failed to set value of '{0}' to {1}.{2} (Static Input).", columnMapping.StaticValue, profileClassToMap, columnMapping.MappedField);
                            EventLogProvider.LogException(ImportHelper.EVENTSOURCE, "SETVALUE", ex, SiteContext.CurrentSiteID, errorMessage);
                        }
                        break;
                    // The macro sees the page being built as CurrentObject, including values set
                    // by earlier mappings. DataValue is only set when the row has the mapping's
                    // header, and a non-assignment mapping resolves its expression and discards
                    // the result.
                    case InputType.MACRO:
                        try
                        {
                            var resolver = MacroResolver.GetInstance();
                            resolver.SetNamedSourceData("CurrentObject", node);
                            if (rowData.ContainsKey(columnMapping.ColumnHeader))
                            {
                                var data = rowData[columnMapping.ColumnHeader];
                                resolver.SetNamedSourceData("DataValue", data);
                            }
                            if (columnMapping.IsAssignment)
                                node.SetValue(columnMapping.MappedField, resolver.ResolveMacros(columnMapping.MacroExpression));
                            else
                                resolver.ResolveMacros(columnMapping.MacroExpression);
                        }
                        catch (Exception ex)
                        {
                            var errorMessage = string.Format("Failed to resolve macro [{0}] (Data '{1}'; Column Header: {2}; Class: {3}).", 
                                columnMapping.MacroExpression, rowData.ContainsKey(columnMapping.ColumnHeader) ? rowData[columnMapping.ColumnHeader] : null, columnMapping.ColumnHeader, profileClassToMap);
                            EventLogProvider.LogException(ImportHelper.EVENTSOURCE, "SETMACROVALUE", ex, SiteContext.CurrentSiteID, errorMessage);
                        }
                        break;
                    // A header that is missing from the row throws inside the try. The catch logs
                    // it, and the field keeps its earlier value.
                    case InputType.CELL_DATA:
                        try
                        {
                            if (columnMapping.IsAssignment)
                                node.SetValue(columnMapping.MappedField, rowData[columnMapping.ColumnHeader]);
                        }
                        catch (Exception ex)
                        {
                            var errorMessage = string.Format("Failed to set value of '{0}' to {1}.{2} (Column Header: {3}).", 
                                rowData.ContainsKey(columnMapping.ColumnHeader) ? rowData[columnMapping.ColumnHeader] : null, profileClassToMap, columnMapping.MappedField, columnMapping.ColumnHeader);
                            EventLogProvider.LogException(ImportHelper.EVENTSOURCE, "SETVALUE", ex, SiteContext.CurrentSiteID, errorMessage);
                        }
                        break;
                }
            }

            try
            {
                if (isCreatedPage)
                {
                    // A new page goes under the single node found at ProfileDestinationPath on the
                    // current site.
                    var parent = tree.SelectNodes().Path(profileDetails.ProfileDestinationPath, PathTypeEnum.Single).OnCurrentSite().FirstObject;
                    node.Insert(parent, true);
                }
                else
                    node.Update();
            }
            catch (Exception ex)
            {
                // The event code becomes CREATEOBJ or UPDATEOBJ, and the row returns false, so the
                // post-update macro does not run.
                string action = isCreatedPage ? "CREATE" : "UPDATE";
                var errorMessage = string.Format("Failed to {0} document type {1} ({2}: {3}).", action.ToLower(), profileClassToMap, profileDetails.ProfileFieldIdentifier, identifierValue);
                EventLogProvider.LogException(ImportHelper.EVENTSOURCE, action + "OBJ", ex, SiteContext.CurrentSiteID, errorMessage);
                return false;
            }

            // The macro gets the page object that was just saved, not a reloaded copy. Its result
            // is discarded, and any exception reaches the caller.
            if (!string.IsNullOrWhiteSpace(profileDetails.ProfilePostUpdateAction))
            {
                var resolver = MacroResolver.GetInstance();
                resolver.SetNamedSourceData("CurrentObject", node);
                resolver.ResolveMacros(profileDetails.ProfilePostUpdateAction);
            }

            return true;
        }
    }
}
