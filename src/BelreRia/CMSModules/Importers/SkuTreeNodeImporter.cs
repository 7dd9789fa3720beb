/*
 * Imports one spreadsheet row as a product page by finding or creating both an SKU record and the
 * page bound to it, filling their fields from the profile's column mappings, saving the SKU and
 * then the page, and finally running an optional post-update macro. The profile's identifier field
 * decides the lookup: if it is an SKU column, the SKU is matched first and its page is found
 * through NodeSKUID; otherwise the page is matched first and its SKU is loaded from NodeSKUID.
 * Each mapped field is sent to the SKU or to the page depending on whether its name is an SKU
 * class column. Skipped rows and save failures are logged and return false, while a failure to set
 * one field is logged and the row carries on.
 */
using CMS.Ecommerce;
using CMS.MacroEngine;
using System;
using System.Collections.Generic;
using CMS.EventLog;
using CMS.SiteProvider;
using CMS.DocumentEngine;
using CMS.Membership;
using BelreRia.Helpers;
using BelreRia.Models;
using System.Linq;
using CMS.DataEngine;

namespace BelreRia.BelreRia.CMSModules.Importers
{
    public class SkuTreeNodeImporter : BaseImporter
    {
        /// <summary>
        /// rowData maps column headers to cell values. The profile and identifier lookups below are
        /// not guarded, so a missing profile or identifier column throws to the caller rather than
        /// being logged.
        /// </summary>
        public override bool Execute(Dictionary<string, object> rowData, int profileId)
        {
            var profileDetails = ProfileInfoProvider.GetProfileInfo(profileId);
            var profileClassToMap = profileDetails.ProfileClassToMap;
            var columnMappings = BaseImporter.GetColumnMappings(profileId);

            // ProfileColumnIdentifier holds a profile column ID, and that column's name is the
            // header key into rowData; the dictionary indexer throws KeyNotFoundException if the
            // row has no such header.
            var identifierColumn = ProfileColumnInfoProvider.GetProfileColumnInfo(profileDetails.ProfileColumnIdentifier);
            var identifierValue = rowData[identifierColumn.ProfileColumnName];

            // Identify what type of object we need to import (SKU or Type class.. or both?)
            var skuColumns = ClassStructureInfo.GetColumns("ecommerce.sku");
            
            TreeProvider tree = new TreeProvider(MembershipContext.AuthenticatedUser);
            SKUTreeNode node = null;
            SKUInfo sku;
            // For example, an identifier field that exists in ecommerce.sku gives true, so the SKU
            // is matched directly; a field that exists only on the page type gives false, so the
            // page is matched instead.
            bool targetFieldInSKU = skuColumns.Contains(profileDetails.ProfileFieldIdentifier);

            // Test for existing object. The SKU might not exist, but the NodeSKUID might.
            // Search Types assuming NodeSKUID is a possibility.
            if (targetFieldInSKU)
            {
                // Match on SKU.
                sku = SKUInfoProvider.GetSKUs().WhereEquals(profileDetails.ProfileFieldIdentifier, identifierValue).FirstObject;

                // The page is only looked up when an SKU matched. CombineWithDefaultCulture lets a
                // page that exists only in the default culture still be found, and FirstObject
                // gives null when no page is linked to this SKU.
                if (sku != null) {
                    node = (SKUTreeNode)tree.SelectNodes().WhereEquals("NodeSKUID", sku.SKUID).OnCurrentSite().CombineWithDefaultCulture().FirstObject;
                }
            }
            else
            {
                // Match on SKUTreeNode type.
                node = (SKUTreeNode)tree.SelectNodes().WhereEquals(profileDetails.ProfileFieldIdentifier, identifierValue).OnCurrentSite().CombineWithDefaultCulture().FirstObject;

                // For consistency make sure the SKU also exists.
                sku = node != null ? SKUInfoProvider.GetSKUInfo(node.NodeSKUID) : null;
            }  

            // If either half of the pair exists, the row counts as an update. For example, an
            // existing SKU with no page is still skipped when updates are disabled, rather than
            // getting a new page.
            if ((node != null || sku != null) && !profileDetails.ProfileCanUpdateObject)
            {
                string message = string.Format("Row with {0} = '{1}' was skipped, as update objects was disabled.", profileDetails.ProfileFieldIdentifier, identifierValue);
                EventLogProvider.LogInformation(ImportHelper.EVENTSOURCE, "SKIPROW", message);
                return false;
            }

            // The cast assumes ProfileClassToMap is a product page type; a new page starts with
            // NodeID 0, and that value later selects insert over update.
            if (node == null)
            {
                if (!profileDetails.ProfileCreateObject)
                {
                    string message = string.Format("Row with {0} = '{1}' was skipped, as creating new objects was disabled.", profileDetails.ProfileFieldIdentifier, identifierValue);
                    EventLogProvider.LogInformation(ImportHelper.EVENTSOURCE, "SKIPROW", message);
                    return false;
                }

                node = (SKUTreeNode)TreeNode.New(profileClassToMap, tree);
            }

            // This is checked separately because the page-first branch can find a page whose
            // NodeSKUID matches no SKU, which gives an existing page with a missing SKU. A new
            // SKUInfo has SKUID 0, which later selects Insert.
            if (sku == null)
            {
                if (!profileDetails.ProfileCreateObject)
                {
                    string message = string.Format("Row with {0} = '{1}' was skipped, as creating new objects was disabled.", profileDetails.ProfileFieldIdentifier, identifierValue);
                    EventLogProvider.LogInformation(ImportHelper.EVENTSOURCE, "SKIPROW", message);
                    return false;
                }

                sku = new SKUInfo();
            }
            
            // Mappings run in the order GetColumnMappings returns them, so a later assignment to
            // the same field overwrites an earlier one.
            foreach (var columnMapping in columnMappings)
            {
                bool isSkuTarget = skuColumns.Contains(columnMapping.MappedField);

                switch (columnMapping.InputType)
                {
                    // Static mappings only take effect when IsAssignment is set; a non-assignment
                    // static mapping does nothing.
                    case InputType.STATIC:
                        try
                        {
                            if (columnMapping.IsAssignment)
                            {
                                if (isSkuTarget)
                                    sku.SetValue(columnMapping.MappedField, columnMapping.StaticValue);
                                else
                                    node.SetValue(columnMapping.MappedField, columnMapping.StaticValue);
                            }
                        }
                        catch (Exception ex)
                        {
                            var errorMessage = string.Format("Failed to set value of '{0}' to {1}.{2} (Static Input).", columnMapping.StaticValue, profileClassToMap, columnMapping.MappedField);
                            EventLogProvider.LogException(ImportHelper.EVENTSOURCE, "SETVALUE", ex, SiteContext.CurrentSiteID, errorMessage);
                        }
                        break;
                    // CurrentObject is always the page, even when the target field is on the SKU.
                    // DataValue is only set when the row has the mapping's header, so an
                    // expression that uses it on a missing header gets no value from this row. A
                    // non-assignment mapping still resolves its expression, and the result is
                    // thrown away.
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
                            {
                                if (isSkuTarget)
                                    sku.SetValue(columnMapping.MappedField, resolver.ResolveMacros(columnMapping.MacroExpression));
                                else
                                    node.SetValue(columnMapping.MappedField, resolver.ResolveMacros(columnMapping.MacroExpression));
                            }
                            else
                            {
                                resolver.ResolveMacros(columnMapping.MacroExpression);
                            }
                        }
                        catch (Exception ex)
                        {
                            var errorMessage = string.Format("Failed to resolve macro [{0}] (Data '{1}'; Column Header: {2}; Class: {3}).",
                                columnMapping.MacroExpression, rowData.ContainsKey(columnMapping.ColumnHeader) ? rowData[columnMapping.ColumnHeader] : null, columnMapping.ColumnHeader, profileClassToMap);
                            EventLogProvider.LogException(ImportHelper.EVENTSOURCE, "SETMACROVALUE", ex, SiteContext.CurrentSiteID, errorMessage);
                        }
                        break;
                    // A header that is missing from the row makes the indexer throw. The catch
                    // below logs it, and the row continues with the field left unchanged.
                    case InputType.CELL_DATA:
                        try
                        {
                            if (columnMapping.IsAssignment)
                            {
                                if (isSkuTarget)
                                    sku.SetValue(columnMapping.MappedField, rowData[columnMapping.ColumnHeader]);
                                else
                                    node.SetValue(columnMapping.MappedField, rowData[columnMapping.ColumnHeader]);
                            }
                        }
                        catch (Exception ex)
                        {
                            // The ContainsKey guard keeps the log message itself from throwing a
                            // second KeyNotFoundException for the same missing header.
                            var errorMessage = string.Format("Failed to set value of '{0}' to {1}.{2} (Column Header: {3}).", 
                                rowData.ContainsKey(columnMapping.ColumnHeader) ? rowData[columnMapping.ColumnHeader] : null, profileClassToMap, columnMapping.MappedField, columnMapping.ColumnHeader);
                            EventLogProvider.LogException(ImportHelper.EVENTSOURCE, "SETVALUE", ex, SiteContext.CurrentSiteID, errorMessage);
                        }
                        break;
                }
            }

            // The SKU must be saved before the page, because the page needs the SKUID the save
            // produces. An SKUID of 0 or less means the SKU has not been stored yet.
            try
            {
                if (sku.SKUID <= 0)
                    sku.Insert();
                else
                    sku.Update();
            }
            catch (Exception ex)
            {
                // The event code becomes CREATEOBJ or UPDATEOBJ. When the SKU save fails, the
                // method returns before the page is touched, so no page is saved for that row.
                string action = sku.SKUID <= 0 ? "CREATE" : "UPDATE";
                var errorMessage = string.Format("Failed to {0} SKU ({1}: {2}).", action.ToLower(), profileDetails.ProfileFieldIdentifier, identifierValue);
                EventLogProvider.LogException(ImportHelper.EVENTSOURCE, action + "OBJ", ex, SiteContext.CurrentSiteID, errorMessage);
                return false;
            }

            try
            {
                // This links the page to the SKU saved just above, and the lines after it copy the
                // SKU's name and descriptions onto the page.
                node.NodeSKUID = sku.SKUID;
                node.DocumentSKUName = sku.SKUName; // Ensure the duplicated SKU values in NodeInfo match
                node.DocumentSKUDescription = sku.SKUDescription;
                node.DocumentSKUShortDescription = sku.SKUShortDescription;
                if (node.NodeID <= 0)
                {
                    // A new page goes under the single node at ProfileDestinationPath on the
                    // current site; an existing page keeps its place and is only updated.
                    var parent = tree.SelectNodes().Path(profileDetails.ProfileDestinationPath, PathTypeEnum.Single).OnCurrentSite().FirstObject;
                    node.Insert(parent, true);
                }
                else
                    node.Update();
            }
            catch (Exception ex)
            {
                // A failure here leaves the SKU already saved, so the SKU stays stored while the
                // page insert or update did not happen.
                string action = node.NodeID <= 0 ? "CREATE" : "UPDATE";
                var errorMessage = string.Format("Failed to {0} document type {1} ({2}: {3}).", action.ToLower(), profileClassToMap, profileDetails.ProfileFieldIdentifier, identifierValue);
                EventLogProvider.LogException(ImportHelper.EVENTSOURCE, action + "OBJ", ex, SiteContext.CurrentSiteID, errorMessage);
                return false;
            }

            // The page is reloaded by its SKU link, so the post-update macro sees the stored page
            // as CurrentObject; if several pages share the SKU, the first one is used.
            node = (SKUTreeNode)tree.SelectNodes().WhereEquals("NodeSKUID", sku.SKUID).OnCurrentSite().CombineWithDefaultCulture().FirstObject;

            // The post-update macro runs only after both saves succeed, and its result is
            // discarded. It has no try/catch, so an exception here reaches the caller instead of
            // being logged.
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
