using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using ValteMex.Logging;

namespace ValteMex.Orion.Core.Common.Models
{
    /// <summary>
    /// Type of the node stored in the ModuleManager.iscat files in the main part of the site map<br />
    /// Can either be <b>Link</b> - an ordinary information page with a description, or
    /// <b>File</b> - it means that we need to reference another sitemap file. Suitable for grouping.
    /// </summary>
    public enum SiteMapType
    {
        Link = 0,
        File = 1
    }

    public class SettingInfo
    {
        private static readonly Log _log = new Log();

        public SettingInfo()
        {
            MappedType = SiteMapType.Link;
        }

        /// <summary>
        /// Type of the node stored in the ModuleManager.iscat files in the main part of the site map<br />
        /// Can either be <b>Link</b> - an ordinary information page with a description, or
        /// <b>File</b> - it means that we need to reference another sitemap file. Suitable for grouping.
        /// </summary>
        public SiteMapType MappedType { get; set; }

        /// <summary>
        /// Module title
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// Module title in the menubar. If omitted, the same title as in Title is used.
        /// </summary>
        public string DisplayTitleKey { get; set; }

        /// <summary>
        /// siteMapFile item is used when only one <br />
        /// If the <b>MappedType</b> is of type SiteMapType.File, this is a name of the Mappings file
        /// used. 
        /// </summary>
        public string Url { get; set; }

        /// <summary>
        /// Old URLs in case this module is deprecated and replaced with a new one.
        /// </summary>
        public List<string> ObsoleteUrls { get; set; }

        /// <summary>
        /// Data provided name in case this module is exposing some sort of DataProvider.
        /// </summary>
        public string DataProviderName { get; set; }

        /// <summary>
        /// Registry Root for this module, without HKLM\.
        /// </summary>
        public string RegistryRoot { get; set; }

        /// <summary>
        /// Detection of Observability Module
        /// </summary>
        public bool IsObservability { get; set; }

        /// <summary>
        /// Logs any failure and returns false with a null element, so one bad module does not stop
        /// the site map from being built.
        /// </summary>
        public bool TryCreateNode(XmlDocument doc, string siteRoot, out XmlNode element)
        {
            try
            {
                element = CreateNode(doc, siteRoot);
                return true;
            }
            catch (Exception ex)
            {
                _log.Error("Couldn't create SettingInfo node!", ex);
            }
            element = null;
            return false;
        }

        /// <summary>
        /// The node uses the document element's namespace, so doc must already have a root element
        /// or this throws NullReferenceException.
        /// </summary>
        public XmlNode CreateNode(XmlDocument doc, string siteRoot)
        {
            XmlElement root = doc.CreateElement("siteMapNode", doc.DocumentElement.NamespaceURI);

            // Fallback to OldURl is file module does not exist
            if (MappedType == SiteMapType.File && !File.Exists(Path.GetFullPath(siteRoot + Url)))
            {
                root.SetAttribute("title", Title);
                if (!string.IsNullOrEmpty(DisplayTitleKey))
                {
                    root.SetAttribute("displayTitle", DisplayTitleKey);
                }
                // A File module whose map file is missing must name at least one obsolete URL.
                // Only the first one is used.
                if (ObsoleteUrls == null || ObsoleteUrls.Count <= 0)
                {
                    throw new ArgumentOutOfRangeException($"ObsoleteUrls is missing within {DataProviderName} SettingsInfo file!");
                }
                
                // Emitted as a plain link with title attributes, the same shape as a Link node.
                root.SetAttribute("url", ObsoleteUrls[0]);

                return root;
            } 

            if (MappedType == SiteMapType.Link)
            {
                // if the MappedType is link it's a standalone module
                root.SetAttribute("title", Title);
                if (!string.IsNullOrEmpty(DisplayTitleKey))
                {
                    root.SetAttribute("displayTitle", DisplayTitleKey);
                }

                root.SetAttribute("url", Url);
            }
            else if (MappedType == SiteMapType.File)
            {
                // if the MappedType is file it's some sort of proxy (i.e. Describer/NPM/UDT)
                // no need to specify any other parameters apart from the FileName we're assigning
                // in this instance it reads to the Url field not a ObsoleteUrls!
                root.SetAttribute("siteMapFile", Url);
            }
            return root;
        }
    }
}
