using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace ValteMex.NTM.Common.Helpers
{
    public static class ConfigReader
    {
        /// <summary>
        /// The program's appSetting of that name, converted; the default when it is not set.
        /// </summary>
        public static T ReadConfiguration<T>(string key, Func<string, T> convert, T defaultValue)
        {
            var value = ConfigurationManager.AppSettings[key];
            return string.IsNullOrEmpty(value) ? defaultValue : convert(value);
        }

        /// <summary>
        /// A group of a configuration file read by the given reader; the default when the file
        /// is missing.
        /// </summary>
        public static T ReadValuesFromConfig<T>(string path, string groupName, Func<string, string, T> read, T defaultValue)
        {
            return File.Exists(path) ? read(path, groupName) : defaultValue;
        }

        /// <summary>
        /// The named sets of key/value pairs of a group of the client's XML configuration file:
        /// &lt;GroupName&gt;&lt;set name="..."&gt;&lt;add key="..." value="..."/&gt;...&lt;/set&gt;...&lt;/GroupName&gt;,
        /// in file order.
        /// </summary>
        public static Dictionary<string, Dictionary<string, string>> GetValuesCollectionFromClientConfig(string path, string groupName)
        {
            var result = new Dictionary<string, Dictionary<string, string>>();
            var group = XDocument.Load(path).Root?.Element(groupName);
            if (group == null)
            {
                return result;
            }
            foreach (var set in group.Elements("set"))
            {
                var values = new Dictionary<string, string>();
                foreach (var item in set.Elements("add"))
                {
                    values[(string)item.Attribute("key") ?? string.Empty] = (string)item.Attribute("value") ?? string.Empty;
                }
                result[(string)set.Attribute("name") ?? string.Empty] = values;
            }
            return result;
        }
    }
}
