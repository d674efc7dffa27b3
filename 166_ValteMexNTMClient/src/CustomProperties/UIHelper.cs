/*
 * Maps each CustomPropertyType enum member name to a display string looked up in the client
 * resources under the key "CustomPropertyType_<name>"; GetCPTypeNames builds the whole map by
 * calling GetCPTypeName for every name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Resources;
using System.Text;

using ValteMex.NTM.Client.Properties;
using ValteMex.NTM.Data.Models;

namespace ValteMex.NTM.Client.CustomProperties
{
    public static class UIHelper
    {
        public static Dictionary<string, string> GetCPTypeNames()
        {
            return Enum.GetNames(typeof(CustomPropertyType)).ToDictionary(name => name, GetCPTypeName);
        }

        public static string GetCPTypeName(string value)
        {
            if (String.IsNullOrEmpty(value))
            {
                throw new ArgumentNullException("value");
            }

            // For a value of "Text" the key is "CustomPropertyType_Text"; GetString returns null
            // when no such resource exists, so dictionary values can be null.
            return Resources.ResourceManager.GetString(String.Format("{0}_{1}", "CustomPropertyType", value));
        }
    }
}
