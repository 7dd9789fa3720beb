// Part of the stand-in for the CMS host (stubs/): value conversion and encoding helpers.
using System;
using System.Web;

using CMS.DataEngine;

namespace CMS.Helpers
{
    /// <summary>
    /// Reads a value as a type; null, or a value that does not convert, gives the default.
    /// </summary>
    public static class ValidationHelper
    {
        public static int GetInteger(object value, int defaultValue)
        {
            return Get(value, defaultValue);
        }


        public static string GetString(object value, string defaultValue)
        {
            return Get(value, defaultValue);
        }


        public static bool GetBoolean(object value, bool defaultValue)
        {
            return Get(value, defaultValue);
        }


        public static Guid GetGuid(object value, Guid defaultValue)
        {
            return Get(value, defaultValue);
        }


        public static DateTime GetDateTime(object value, DateTime defaultValue)
        {
            return Get(value, defaultValue);
        }


        private static T Get<T>(object value, T defaultValue)
        {
            try
            {
                return (T)(DataStore.ConvertValue(value, typeof(T)) ?? defaultValue);
            }
            catch (Exception e) when (e is FormatException || e is InvalidCastException || e is OverflowException)
            {
                return defaultValue;
            }
        }
    }


    public static class DateTimeHelper
    {
        /// <summary>
        /// The time that stands for "not set".
        /// </summary>
        public static readonly DateTime ZERO_TIME = DateTime.MinValue;
    }


    public static class HTMLHelper
    {
        public static string HTMLEncode(string text)
        {
            return HttpUtility.HtmlEncode(text);
        }
    }
}
