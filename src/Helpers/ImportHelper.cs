using CMS.CustomTables;
using CMS.DataEngine;
using CMS.EventLog;
using CMS.Membership;
using CMS.OnlineForms;
using CMS.SiteProvider;
using BelreRia.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace BelreRia.Helpers
{
    /// <summary>
    /// Shared helpers for the importers: object writes, import type detection and header checks.
    /// Its event source name tags every importer log entry.
    /// </summary>
    public static class ImportHelper
    {
        public const string EVENTSOURCE = "BelreRia";

        /// <summary>
        /// Updates a user in CMS
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="firstName"></param>
        /// <param name="lastname"></param>
        /// <param name="email"></param>
        public static void UpdateUserDetails(int userId, string firstName, string lastname, string email)
        {
            // Get user information

            UserInfo user = UserInfoProvider.GetUserInfo(userId);
            // An unknown ID does not fail. It builds a new user with only these four fields and
            // saves it through Update.
            if (user == null)
            {
                user = new UserInfo();
            }

            // Set the values of the user object
            user.FirstName = firstName;
            user.LastName = lastname;
            // The email address doubles as the user name, so changing the email renames the login.
            user.UserName = email;
            user.Email = email;

            // Update the user object in the database
            user.Update();
        }

        /// <summary>
        /// Updates a user in CMS
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="data"></param>
        public static void UpdateUserDetails(int userId, Dictionary<string, object> data)
        {
            // Get user information

            UserInfo user = UserInfoProvider.GetUserInfo(userId);
            if (user == null)
            {
                user = new UserInfo();
            }

            // Each dictionary key must be a UserInfo column name. An unknown key fails on SetValue
            // and aborts the whole update.
            foreach (var item in data)
            {
                // Set the user values
                user.SetValue(item.Key, item.Value);
            }

            // Update the user object in the database
            user.Update();
        }

        public static void UpdateUserDetails(string identifier, object identifierValue, Dictionary<string, object> data)
        {
            // Get user information
            UserInfo user = UserInfoProvider.GetUsers().WhereEquals(identifier, identifierValue).FirstObject;
            if (user == null)
            {
                user = new UserInfo();
            }

            foreach (var item in data)
            {
                // Set the user values
                user.SetValue(item.Key, item.Value);
            }

            // Update the user object in the database
            user.Update();
        }

        /// <summary>
        /// Updates a BizForm or Custom Table record in CMS
        /// </summary>
        /// <param name="className"></param>
        /// <param name="identifier"></param>
        /// <param name="identifierValue"></param>
        /// <param name="data"></param>
        public static void UpdateDataClassDetails(string className, string identifier, object identifierValue, Dictionary<string, object> data)
        {
            // The generic query works for both forms and custom tables by class name, taking the
            // first matching record.
            var objectQuery = new ObjectQuery(className, true).WhereEquals(identifier, identifierValue);
            BaseInfo obj = objectQuery.FirstObject;
            if (obj == null)
            {
                // With no match, a new record of that class is created through the class's info
                // factory and saved through Update.
                var factory = new InfoObjectFactory(className);
                obj = (BaseInfo)factory.CreateNewObject();
            }

            foreach (var item in data)
            {
                // Set the object values
                obj.SetValue(item.Key, item.Value);
            }

            // Update the object in the database
            obj.Update();
        }

        /// <summary>
        /// Identifies what CMS Import Type the profile relates to
        /// </summary>
        /// <param name="profileId">Identifier for the CMS Import type</param>
        /// <returns></returns>
        public static ImportTypeEnum GetImportType(int profileId)
        {
            var profile = ProfileInfoProvider.GetProfileInfo(profileId);

            var dataClass = DataClassInfoProvider.GetDataClassInfo(profile.ProfileClassToMap);
            // The profile's class must exist. This is logged and then thrown, so callers never
            // receive an import type for a missing class.
            if (dataClass == null)
            {
                EventLogProvider.LogException(EVENTSOURCE, "IsDocumentImport", new NullReferenceException(), SiteContext.CurrentSiteID, string.Format("Could not find class: '{0}'.", profile.ProfileClassToMap));
                throw new NullReferenceException();
            }

            // The order matters: product page types are also document types, so the product check
            // must come before the plain page result.
            if (dataClass.ClassIsDocumentType)
            {
                //NODE
                if (dataClass.ClassIsProduct) // Product
                    return ImportTypeEnum.SKUTREENODE;
                return ImportTypeEnum.TREENODE;
            }
            else if (dataClass.ClassIsCustomTable)
                return ImportTypeEnum.CUSTOMTABLE;
            else if (dataClass.ClassIsForm)
                return ImportTypeEnum.BIZFORM;
            // A class that is neither a page type, a custom table nor a form is imported as a
            // general object.
            return ImportTypeEnum.OBJECT;
        }

        /// <summary>
        /// The file headers must match the profile columns exactly, by count, by case-sensitive
        /// name and in ProfileColumnOrder. The first mismatch is logged and the check stops.
        /// </summary>
        public static bool ValidateSpreadsheetFormat(List<string> columnHeaders, int profileId)
        {
            var profileColumns = ProfileColumnInfoProvider.GetProfileColumns().WhereEquals("ProfileColumnProfileID", profileId).OrderBy("ProfileColumnOrder").TypedResult.ToList();

            if (columnHeaders.Count != profileColumns.Count)
            {
                EventLogProvider.LogException(EVENTSOURCE, "ValidateSpreadsheetFormat", new Exception(), SiteContext.CurrentSiteID, string.Format("File contained {0} columns. Expected {1}.", columnHeaders.Count, profileColumns.Count));
                return false;
            }

            for (int i = 0; i < columnHeaders.Count; i++)
            {
                // Validate each header matches the order the colulmns were setup in.
                if (columnHeaders[i] != profileColumns[i].ProfileColumnName)
                {
                    EventLogProvider.LogException(EVENTSOURCE, "ValidateSpreadsheetFormat", new XmlException(), SiteContext.CurrentSiteID, string.Format("Incorrect heading '{0}'. Expected '{1}'.", columnHeaders[i], profileColumns[i].ProfileColumnName));
                    return false;
                }
            }

            return true;
        }
    }
}
