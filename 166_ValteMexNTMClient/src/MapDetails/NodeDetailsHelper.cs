/*
 * Supplies the choice lists, icons and text conversions that property-grid editors of a
 * NodeBasicInfo use. Each list method picks the node's original or current value and reformats the
 * matching entry with the LSLIBCODE_MG0_13 format, so it differs from the plain entries. The
 * name-history method also appends the current name to the node's NamesHistory, so it changes the
 * node it reads. GetPaintValue maps grid text back to a bitmap, taken from the node's role icon
 * table or from a CustomRole collection. The last two methods turn resource keys and localized
 * role text back into strings and NodeRole values.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Drawing;
using System.Drawing.Design;
using ValteMex.NTM.Common.Enums;
using ValteMex.NTM.Common.Helpers;
using ValteMex.NTM.Client.Helpers;
using ValteMex.NTM.Strings;


namespace ValteMex.NTM.Client.MapDetails
{
    [Editor(typeof(NodeRolePropertyGridEditor), typeof(UITypeEditor))]
    [TypeConverter(typeof(NodeBasicInfoStringTypeConverter))]
    public class CustomRole
    {
        /// <summary>
        /// Hidden from the grid's property list, so the pair is shown only through ToString.
        /// </summary>
        [Browsable(false)]
        public KeyValuePair<string, Bitmap> Value { get; set; }
        
        /// <summary>
        /// The role name (the pair's key) is the text the grid displays and the text GetPaintValue
        /// matches against.
        /// </summary>
        public override string ToString()
        {
            return Value.Key;
        }
    }

    public class NodeDetailsHelper
    {
        internal static ICollection GetNodeRolesCollection(object instance)
        {
            if (instance is NodeBasicInfo)
            {
                var nbi = (NodeBasicInfo) instance;
                // A missing role table gives no list at all rather than an empty one.
                if (nbi.AllNodeRoleWithIcons == null)
                    return null;
                // The marked key is OriginalRole when set; when it is null the inner test is
                // always true, so NodeRolePrimary is used. Sorting runs after formatting, so the
                // marked entry is ordered by its formatted text. Example: keys Router and Switch,
                // OriginalRole null and NodeRolePrimary Switch give Router and the formatted
                // Switch.
                return nbi.AllNodeRoleWithIcons.Keys.Select(p =>
                    p == (nbi.OriginalRole ?? (!nbi.IsDirty || string.IsNullOrEmpty(nbi.OriginalRole) ? nbi.NodeRolePrimary : nbi.OriginalRole)) ? 
                    string.Format(Resources.LSLIBCODE_MG0_13, p) :
                    p).OrderBy(x => x).ToList();
            }
            return null;
        }

        internal static ICollection GetIpAddressesCollection(object instance)
        {
            if (instance is NodeBasicInfo)
            {
                var nbi = (NodeBasicInfo)instance;
                // Picks OriginalIp if set and otherwise PollingIpAddress, as for roles; the list
                // keeps the IpAddresses order and is not sorted.
                return nbi.IpAddresses.Select(p => p == (nbi.OriginalIp ?? (!nbi.IsDirty || string.IsNullOrEmpty(nbi.OriginalIp) ? nbi.PollingIpAddress : nbi.OriginalIp)) ? 
                    string.Format(Resources.LSLIBCODE_MG0_13, p) : 
                    p).ToList();
            }
            return null;
        }

        internal static ICollection GetNodeNamesHistoryCollection(object instance)
        {
            if (instance is NodeBasicInfo)
            {
                var nbi = (NodeBasicInfo) instance;

                if(nbi.NamesHistory != null)
                {
                    // NamesHistory holds tab-terminated names; the current name (OriginalName,
                    // else NodeName) is appended once so it appears in the list, and this writes
                    // back to the node.
                    if (!nbi.NamesHistory.Contains( (nbi.OriginalName??nbi.NodeName) + "\t"))
                    {
                        nbi.NamesHistory += string.Format("{0}\t", nbi.OriginalName ?? nbi.NodeName);
                    }
                }

                // Example: history "a\tb\t" with NodeName c becomes "a\tb\tc\t" and splits to a,
                // b, c, with c formatted; a null history gives just the current name.
                var names = string.IsNullOrEmpty(nbi.NamesHistory)
                    ? new List<string>() {nbi.OriginalName ?? nbi.NodeName}
                    : nbi.NamesHistory.Split(new[] { "\t" }, StringSplitOptions.RemoveEmptyEntries).ToList();

                return names.Select(p => p == (nbi.OriginalName ?? nbi.NodeName) ? 
                    string.Format(Resources.LSLIBCODE_MG0_13, p) : 
                    p).ToList();
            }
            return null;
        }

        internal static Bitmap GetPaintValue(string textValue, object instance, string propertyName)
        {
            // Empty text and other instance types fall through to the checks below and then to
            // null.
            if (instance is NodeBasicInfo && !string.IsNullOrEmpty(textValue))
            {
                // Removes the LSLIBCODE_MG0_14 text and outer spaces so the rest can match a key
                // of the role icon table.
                textValue = textValue.Replace(Resources.LSLIBCODE_MG0_14, string.Empty).Trim();
                var nbi = (NodeBasicInfo) instance;
                // The Vendor property ignores the text and draws from the node's VendorIcon.
                if (propertyName == "Vendor")
                {
                    return IconHelper.GetVendorIcon(nbi.VendorIcon);
                }
                Bitmap icon;
                if (nbi.AllNodeRoleWithIcons != null &&
                    nbi.AllNodeRoleWithIcons.TryGetValue(textValue, out icon) && icon != null)
                {
                    return icon;
                }
            }
            // For a CustomRole collection, the first item whose key equals the raw text gives the
            // bitmap; no match gives null.
            if(instance is StringValuesCollectionBase<CustomRole> && !string.IsNullOrEmpty(textValue))
            {
                return ((StringValuesCollectionBase<CustomRole>) instance)
                    .Where(item => item.Value.Key == textValue)
                    .Select(item => item.Value.Value)
                    .FirstOrDefault();
            }
            return null;
        }

        internal static string LookupResource(Type resourceManagerProvider, string resourceKey)
        {
            // Only the first non-public static ResourceManager property of the given type is used,
            // and its GetString result is returned as is.
            foreach (var staticProperty in resourceManagerProvider.GetProperties(BindingFlags.NonPublic | BindingFlags.Static))
                if (staticProperty.PropertyType == typeof(ResourceManager))
                    return ((ResourceManager)staticProperty.GetValue(null, null)).GetString(resourceKey);

            // With no such property, the key itself serves as the text.
            return resourceKey;
        }

        internal static NodeRole? ConvertFromStringToNodeRole(string value)
        {
            // Casting to NodeRole? makes FirstOrDefault return null when no role's localized text
            // equals the value; the comparison is exact and case-sensitive.
            return typeof(NodeRole).GetEnumValues().Cast<NodeRole?>()
                .FirstOrDefault(item =>
                                    {
                                        var text = I18nHelper.GetEnumText(item, Properties.Resources.ResourceManager);
                                        return text == value;
                                    });
        }

    }
}
