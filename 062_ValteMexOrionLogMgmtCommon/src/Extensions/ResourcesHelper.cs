/*
 * Scans the public properties of the Resources class for names that match a pattern, treats the
 * pattern's first capture group as an integer index, and pairs it with the property's string
 * value. ExtractStringsForValue then lays those pairs out in an array indexed by that number.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using ValteMex.Logging;
using ValteMex.Orion.LogMgmt.Strings;

namespace ValteMex.Orion.LogMgmt.Common.Extensions
{
    public static class ResourcesHelper
    {
        private static readonly Log Log = new Log();

        public static IReadOnlyList<KeyValuePair<string, int>> ExtractKeyValuePairs(Regex resourceNameValuePattern)
        {
            if(resourceNameValuePattern == null)
                throw new ArgumentNullException("resourceNameValuePattern");

            List<KeyValuePair<string, int>> result = new List<KeyValuePair<string, int>>();

            try
            {
                PropertyInfo[] properties = typeof(Resources).GetProperties();
                foreach (PropertyInfo property in properties)
                {
                    // Group 1 must hold an integer; with a pattern like ^Level_(\d+)$, a property
                    // named Level_3 gives index 3.
                    var match = resourceNameValuePattern.Match(property.Name);
                    if (match.Success)
                    {
                        var value = int.Parse(match.Groups[1].Value);
                        // Read as a static property; its text becomes the pair's key.
                        var key = (string)property.GetValue(null, null);
                        result.Add(new KeyValuePair<string, int>(key, value));
                    }
                }
            }
            catch (Exception e)
            {
                // Any exception, such as a group that int.Parse rejects, ends the scan, and the
                // pairs collected so far are still returned.
                Log.Error(string.Format("Error in ExtractKeyValuePairs for ${0}", resourceNameValuePattern), e);
            }

            return result;
        }

        public static string[] ExtractStringsForValue(Regex resourceNameValuePattern)
        {
            var keyValuePairs = ExtractKeyValuePairs(resourceNameValuePattern);

            if (keyValuePairs.Count == 0)
                return new string[0];

            // The length is the largest index plus one, so indexes 0 and 2 give three slots with
            // slot 1 null; when an index repeats, the property read last wins.
            var items = new string[keyValuePairs.Max(p => p.Value) + 1];

            foreach (var pair in keyValuePairs)
                items[pair.Value] = pair.Key;

            return items;
        }
    }
}
