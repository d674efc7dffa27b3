/*
 * Load reads a report XML file with token substitution under the primary locale and converts it to
 * an XDocument. FillReport then builds a report from the first element named Report: its
 * attributes come via ReadValues, LegacyPath and LimitationCategory come from the file's folder,
 * and its outer XML becomes Definition. The Type attribute passes through a replaceable delegate
 * that looks it up across all registered resource managers. Category, Title and SubTitle are
 * trimmed and cut to length when read. Equality uses Name, LegacyPath and Definition only.
 */
using System;
using System.Xml;
using System.IO;
using ValteMex.Logging;
using System.Xml.Linq;
using ValteMex.Orion.Common;
using ValteMex.Orion.Core.Common.i18n;
using ValteMex.Orion.Core.Common.i18n.Registrar;

namespace ValteMex.Orion.Core.Common.Models
{
    public class OrionReportBase : IEquatable<OrionReportBase>
    {
        private static readonly Log log = new Log();
        /// <summary>
        /// Internal and settable; it defaults to ReadReportType. When null, ReadValues keeps the
        /// raw Type attribute untranslated.
        /// </summary>
        internal static Func<string, string> ReadReportTypeMethod = ReadReportType;

        private string _category;
        private string _title;
        private string _subTitle;

        public int Id { get; internal set; }

        public string Name { get; internal set; }

        public string Type { get; internal set; }

        public string Description { get; internal set; }

        public string LegacyPath { get; internal set; }

        public string Definition { get; internal set; }
        public bool IsWeb { get; internal set; }
        public string ModuleTitle { get; internal set; }
        public string LimitationCategory { get; internal set; }
        public string OrionFeatureName { get; internal set; }

        /// <summary>
        /// first trims whitespaces before and after string and then cuts the strings to max 127
        /// First are trimmed whitespaces, because those will be then cut. for example if there's " abcdef   " and max length 5, 
        /// it returns "abcde" without this trim
        /// </summary>
        public string Category
        {
            // Strings at or under 127 characters come back untouched, spaces included. For
            // example, 2 leading spaces plus 127 letters plus 1 trailing space is 130 characters,
            // so it is trimmed to exactly 127 and not cut further. 200 letters with no spaces are
            // cut to the first 127.
            get { return (!string.IsNullOrEmpty(_category) && _category.Length > 127) ? (_category.Trim().Length > 127 ? _category.Trim().Substring(0, 127) : _category.Trim()) : _category; }
            internal set { _category = value; }
        }

        /// <summary>
        /// first trims whitespaces before and after string and then cuts the strings to max 255
        /// First are trimmed whitespaces, because those will be then cut. for example if there's " abcdef   " and max length 5, 
        /// it returns "abcde" without this trim
        /// </summary>
        public string Title
        {
            get { return (!string.IsNullOrEmpty(_title) && _title.Length > 255) ? (_title.Trim().Length > 255 ? _title.Trim().Substring(0, 255) : _title.Trim()) : _title; }
            internal set { _title = value; }
        }

        /// <summary>
        /// first trims whitespaces before and after string and then cuts the strings to max 255
        /// First are trimmed whitespaces, because those will be then cut. for example if there's " abcdef   " and max length 5, 
        /// it returns "abcde" without this trim
        /// </summary>
        public string SubTitle
        {
            get { return (!string.IsNullOrEmpty(_subTitle) && _subTitle.Length > 255) ? (_subTitle.Trim().Length > 255 ? _subTitle.Trim().Substring(0, 255) : _subTitle.Trim()) : _subTitle; }
            internal set { _subTitle = value; }
        }

        #region Static internationalization helpers

        /// <summary>
        /// Builds a resource key from the "ReportType" prefix and the raw type, then searches every
        /// registered resource manager. When nothing is found, the raw type is returned unchanged,
        /// including a null type.
        /// </summary>
        private static string ReadReportType(string initialType)
        {
            var registrar = ResourceManagerRegistrar.Instance;
            var reportTypeToken = registrar.CleanResxKey("ReportType", initialType);
            return registrar.SearchAll(reportTypeToken, registrar.GetAllResourceManagerIds()) ?? initialType;
        }

        private static OrionReportBase ReadValues(string name, XmlReader reader)
        {
            // Read before ReadOuterXml in FillReport, because that call moves the reader past the
            // element and its attributes would no longer be readable.
            var type = reader.GetAttribute("Type");
            if (ReadReportTypeMethod != null)
            {
                try
                {
                    // A failed lookup is logged and the raw attribute value is kept, so one bad
                    // type does not stop the report from loading.
                    type = ReadReportTypeMethod(type);
                }
                catch (Exception ex)
                {
                    log.ErrorFormat("Couldn't load Type for report {0}.\r\nError - {1}", name, ex);
                }
            }
            // Missing Group, SubTitle, Description and ModuleTitle become empty strings, but a
            // missing Title or Type stays null. IsWeb is true when the Web attribute is absent or
            // parses as true in any case, and false for "false" or text such as "yes" that does
            // not parse.
            return new OrionReportBase
            {
                Name = name,
                Category = reader.GetAttribute("Group") ?? string.Empty,
                Title = reader.GetAttribute("Title"),
                Type = type,
                SubTitle = reader.GetAttribute("SubTitle") ?? string.Empty,
                Description = reader.GetAttribute("Description") ?? string.Empty,
                ModuleTitle = reader.GetAttribute("ModuleTitle") ?? string.Empty,
                IsWeb = reader.GetAttribute("Web") == null || (Boolean.TryParse(reader.GetAttribute("Web"), out bool web) && web)
            };
        }

        #endregion Static internationalization helpers

        public static OrionReportBase Load(string path)
        {
            var xml = new XmlDocument();
            // Disposing the returned scope ends the primary-locale state, so only the
            // token-substituted load runs under it.
            using (LocaleThreadState.EnsurePrimaryLocale())
            {
                TokenSubstitution.LoadXml(xml, path);
            }

            XDocument xDoc;
            using (var xmlReader = new XmlNodeReader(xml))
            {
                // Preserving whitespace keeps the file's layout, which then appears verbatim in
                // Definition and therefore affects equality.
                xDoc = XDocument.Load(xmlReader, LoadOptions.PreserveWhitespace);
            }
            return FillReport(path, xDoc);
        }

        /// <summary>
        /// Returns null when xDoc is null or holds no Report element. Only the first Report
        /// element, matched case-insensitively, is used; any later ones are ignored.
        /// </summary>
        internal static OrionReportBase FillReport(string path, XDocument xDoc)
        {
            string folderPath = Path.GetDirectoryName(path);

            if (xDoc != null)
            {
                using (var reader = xDoc.CreateReader())
                {
                    while (reader.Read())
                    {
                        if (reader.NodeType == XmlNodeType.Element && reader.Name.Equals("Report", StringComparison.OrdinalIgnoreCase))
                        {
                            string name = Path.GetFileNameWithoutExtension(path);

                            try
                            {
                                var newReport = ReadValues(name, reader);

                                // Replace removes the install path wherever it occurs, then one
                                // backslash is prepended. With an install path of C:\App\ and a
                                // file in C:\App\Reports\Net, the result is \Reports\Net.
                                newReport.LegacyPath = string.Format("\\{0}", folderPath.Replace(OrionConfiguration.InstallPath, string.Empty));

                                // With the same paths, removing C:\App\Reports leaves \Net, which
                                // becomes Net after the trim. A file directly in Reports yields an
                                // empty string and so "Default Folder".
                                var limitationCategoryPath = folderPath.Replace(Path.Combine(OrionConfiguration.InstallPath, "Reports"), string.Empty).TrimStart('\\');
                                newReport.LimitationCategory = string.IsNullOrEmpty(limitationCategoryPath) ? "Default Folder" : limitationCategoryPath;

                                newReport.Definition = reader.ReadOuterXml();

                                return newReport;
                            }
                            catch (Exception ex)
                            {
                                log.ErrorFormat("Couldn't load report {0}.\r\nError - {1}", name, ex);
                                // The bare throw rethrows after logging and keeps the original
                                // stack trace.
                                throw;
                            }
                        }
                    }
                }
            }

            return null;
        }

        #region IEquatable<OrionReportBase> Members

        /// <summary>
        /// Compares ordinally and case-sensitively. Title, Type, Category and the other fields play
        /// no part, so two reports differing only in those are equal.
        /// </summary>
        public bool Equals(OrionReportBase other)
        {
            if (other == null)
            {
                return false;
            }

            return StringComparer.Ordinal.Equals(this.Name, other.Name) && StringComparer.Ordinal.Equals(this.LegacyPath, other.LegacyPath) && StringComparer.Ordinal.Equals(this.Definition, other.Definition);
        }

        #endregion IEquatable<OrionReportBase> Members

        #region Object Overrides

        public override bool Equals(object obj)
        {
            // Anything that is not an OrionReportBase becomes null and so compares unequal.
            return this.Equals(obj as OrionReportBase);
        }

        /// <summary>
        /// Combines the same three strings that Equals compares, so equal reports hash alike. A
        /// null LegacyPath is simply left out of the XOR.
        /// </summary>
        public override int GetHashCode()
        {
            if (LegacyPath == null)
            {
                return Name.GetHashCode() ^ Definition.GetHashCode();
            }
            else
            {
                return Name.GetHashCode() ^ LegacyPath.GetHashCode() ^ Definition.GetHashCode();
            }
        }

        #endregion Object Overrides
    }
}
