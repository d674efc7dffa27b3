/*
 * Describes an .msp patch by asking Windows Installer for its patch XML and reading the patch GUID
 * and target/updated product data from that XML. Lookups tolerate missing elements: absent strings
 * become empty and absent versions become null. A present but malformed GUID or version throws
 * from the Guid or Version constructor. GetMspInfo neither sets nor reads this class's own public
 * properties.
 */
using Microsoft.Deployment.WindowsInstaller;
using System;
using System.Xml;

namespace ValteMex.Administration.Utils
{
    public class MspInfoReader : IMspInfoReader
    {
        public Guid PatchGUID { get; set; }

        public string TargetProductCode { get; set; }

        public Version TargetVersion { get; set; }

        public Version UpdatedVersion { get; set; }

        public string UpgradeCode { get; set; }

        public MspDatabaseInfo GetMspInfo(string packageFileName)
        {
            string patchXML = Installer.ExtractPatchXmlData(packageFileName);
            var doc = new XmlDocument();
            doc.LoadXml(patchXML);
            // The GUID is taken from an attribute of the first MsiPatch element.
            var patchGUID = GetAttribute(doc, "MsiPatch", "PatchGUID");
            // Each value comes from the first element with that name anywhere in the document, so
            // any later duplicates are ignored.
            var targetProductCode = GetValue(doc, "TargetProductCode");
            var targetVersion = GetValue(doc, "TargetVersion");
            var updatedVersion = GetValue(doc, "UpdatedVersion");
            var upgradeCode = GetValue(doc, "UpgradeCode");

            return new MspDatabaseInfo()
            {
                PatchGUID = patchGUID != null ? new Guid(patchGUID) : Guid.Empty,
                TargetProductCode = targetProductCode ?? string.Empty,
                TargetVersion = targetVersion != null ? new Version(targetVersion) : null,
                UpdatedVersion = updatedVersion != null ? new Version(updatedVersion) : null,
                UpgradeCode = upgradeCode ?? string.Empty
            };
        }

        private static string GetAttribute(XmlDocument document, string elementName, string attributeName)
        {
            try
            {
                // An empty node list returns null for index 0, and a missing attribute is also
                // null. Either case throws NullReferenceException, which the catch turns into
                // null.
                return document.GetElementsByTagName(elementName)[0].Attributes[attributeName].InnerText;
            }
            catch
            {
                return null;
            }
        }

        private static string GetValue(XmlDocument document, string elementName)
        {
            try
            {
                // When no element has this name, indexing gives null and the resulting exception
                // becomes a null return.
                return document.GetElementsByTagName(elementName)[0].InnerText;
            }
            catch
            {
                return null;
            }
        }
    }
}
