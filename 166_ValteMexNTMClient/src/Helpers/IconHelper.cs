/*
 * Loads vendor icons from the application resources by a key built from the vendor ID and caches
 * them in a shared dictionary. One lock guards every lookup and insertion.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using ValteMex.NTM.Client.Properties;

namespace ValteMex.NTM.Client.Helpers
{
    public static class IconHelper
    {
        private static readonly object root = new object();
        private static readonly Dictionary<string, Bitmap> knownIcons = new Dictionary<string, Bitmap>();

        public static Bitmap GetVendorIcon(string vendorId)
        {
            lock (root)
            {
                if (vendorId == null)
                    throw new NullReferenceException("vendorId");
                // The directory and extension are dropped, so "icons/cisco.png" gives the key
                // "vendor_cisco".
                string key = $"vendor_{Path.GetFileNameWithoutExtension(vendorId)}";
                if (!knownIcons.ContainsKey(key))
                {
                    var bitmap = Resources.ResourceManager.GetObject(key);
                    if (bitmap != null)
                        knownIcons.Add(key, (Bitmap)bitmap);
                    else
                    {
                        if (vendorId.Equals("Unknown", StringComparison.InvariantCultureIgnoreCase))
                            throw new ApplicationException("No default vendor icon");

                        // A missing icon falls back to the Unknown icon. The recursive call takes
                        // the lock again, which Monitor allows on the same thread. The fallback is
                        // not cached under the missing key, so the resource lookup is repeated on
                        // every call.
                        return GetVendorIcon("Unknown");
                    }
                }
                return knownIcons[key];
            }
        }
    }
}
