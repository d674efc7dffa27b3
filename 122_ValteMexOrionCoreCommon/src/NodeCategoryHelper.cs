/*
 * Converts NodeCategory values to and from localized resource strings and checks raw integers
 * against the enum's defined members. Network and Server have their own strings; every other
 * value, including undefined ones, is shown with the Other label. Parsing trims its input and
 * reports through its return value whether a known name matched, falling back to Other when none
 * did.
 */
using System;
using System.Collections.Generic;
using ValteMex.Orion.Core.Common.Enums;
using ValteMex.Orion.Core.Common.Strings;

namespace ValteMex.Orion.Core.Common
{
    public static class NodeCategoryHelper
    {
        public static string GetLocalizedName(NodeCategory category)
        {
            switch (category)
            {
                case NodeCategory.Network:
                    return Resources.NodeCategory_Network;
                case NodeCategory.Server:
                    return Resources.NodeCategory_Server;
                default:
                    // Covers Other and any integer cast to NodeCategory that no member defines.
                    return Resources.NodeCategory_Other;
            }
        }

        public static bool IsValidNodeCategoryId(int id)
        {
            // A linear scan over the defined members: an id equal to a member's value returns
            // true, and any other integer returns false, whereas a plain cast would accept it.
            foreach (var category in Enum.GetValues(typeof(NodeCategory)))
            {
                if ((int)(NodeCategory)category == id)
                    return true;
            }

            return false;
        }

        public static bool TryParseLocalizedValue(string categoryName, out NodeCategory category, StringComparison comparsion = StringComparison.CurrentCulture)
        {
            if (string.IsNullOrEmpty(categoryName))
            {
                // Null or empty input still sets the out value to Other, but returns false.
                category = NodeCategory.Other;
                return false;
            }

            // Surrounding whitespace is removed first, so " Server " matches the Server label.
            categoryName = categoryName.Trim();
            if (categoryName.Equals(Resources.NodeCategory_Other, comparsion))
            {
                // A match on the Other label returns true, unlike the fallback Other below, which
                // returns false.
                category = NodeCategory.Other;
            }
            else if (categoryName.Equals(Resources.NodeCategory_Network, comparsion))
            {
                category = NodeCategory.Network;
            }
            else if (categoryName.Equals(Resources.NodeCategory_Server, comparsion))
            {
                category = NodeCategory.Server;
            }
            else
            {
                category = NodeCategory.Other;
                return false;
            }

            return true;
        }

        public static List<string> GetAllLocalizedNames()
        {
            // Listed in the order Network, Server, Other.
            return new List<string>
            {
                Resources.NodeCategory_Network,
                Resources.NodeCategory_Server,
                Resources.NodeCategory_Other,
            };
        }
    }
}
