// Part of the stand-in for the CMS host (stubs/): the event log, rows of cms.eventlog.
using System;

using CMS.DataEngine;
using CMS.SiteProvider;

namespace CMS.EventLog
{
    public static class EventLogProvider
    {
        /// <summary>
        /// Logs an error (EventType E): the message, then the exception.
        /// </summary>
        public static void LogException(string source, string eventCode, Exception ex, int siteId = 0, string additionalMessage = null)
        {
            Log("E", source, eventCode, (additionalMessage == null ? string.Empty : additionalMessage + Environment.NewLine) + ex, siteId);
        }


        /// <summary>
        /// Logs information (EventType I).
        /// </summary>
        public static void LogInformation(string source, string eventCode, string eventDescription = null)
        {
            Log("I", source, eventCode, eventDescription, SiteContext.CurrentSiteID);
        }


        private static void Log(string eventType, string source, string eventCode, string description, int siteId)
        {
            BaseInfo entry = (BaseInfo)new InfoObjectFactory("cms.eventlog").CreateNewObject();
            entry.SetValue("EventType", eventType);
            entry.SetValue("Source", source);
            entry.SetValue("EventCode", eventCode);
            entry.SetValue("Description", description);
            entry.SetValue("SiteID", siteId);
            entry.SetValue("EventTime", DateTime.Now);
            entry.Insert();
        }
    }
}
