/*
 * Defines the configuration section read from per-assembly override files and the key/value rule
 * elements inside it. Rules are listed as add, remove and clear items, and a rule's value can come
 * from a value attribute or from the element's text; ConfigFromOverride scans these rules to
 * answer setting lookups.
 */
using System;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;

namespace ValteMex.Orion.Core.Common.Configuration
{
    public class OverrideAppSettingSection : ConfigurationSection
    {
        /// <summary>
        /// Name under which the section must be declared in an override file.
        /// </summary>
        public const string SECTION_NAME = "sw.settings.override";

        /// <summary>
        /// For example, "Foo" gives &lt;CommonApplicationData&gt;\ValteMex\sw.override.Foo.config.
        /// </summary>
        public static string GetPersistentConfigFile(string dllName)
        {
            var directory = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "ValteMex");
            var filename = $"sw.override.{dllName}.config";
            var path = Path.Combine(directory, filename);
            return path;
        }

        /// <summary>
        /// Default collection, so add, remove and clear elements sit directly inside the section
        /// element.
        /// </summary>
        [ConfigurationProperty("settings", IsDefaultCollection = true, IsRequired = false)]
        [ConfigurationCollection(typeof (ConfigurationHelper.GenericElementCollection<OverrideAppSettingRule>), AddItemName = "add", ClearItemsName = "clear", RemoveItemName="remove" )]
        public ConfigurationHelper.GenericElementCollection<OverrideAppSettingRule> Settings
        {
            get { return this["settings"] as ConfigurationHelper.GenericElementCollection<OverrideAppSettingRule>; }
            set { this["settings"] = value; }
        }
    }

    public class OverrideAppSettingRule : ConfigurationElement
    {
        [ConfigurationProperty("key", IsRequired = true, DefaultValue = "")]
        public string Key
        {
            get { return (string) this["key"]; }
            // Null becomes an empty string and keys set through this property are lower-cased;
            // keys read from XML go through the indexer in DeserializeElement and keep their case.
            set { this["key"] = value == null ? "" : value.ToLowerInvariant(); }
        }

        [ConfigurationProperty("value", IsRequired = false, DefaultValue = null)]
        public string Value
        {
            get { return (string) this["value"]; }
            set { this["value"] =  value; }
        }

        /// <summary>
        /// Reads every declared property from the attribute of the same name, so a missing
        /// attribute stores null. When the element has content, its trimmed text replaces the value
        /// attribute; for example, a key="Foo" element containing " 10 " gives value "10".
        /// </summary>
        protected override void DeserializeElement(XmlReader reader, bool serializeCollectionKey)
        {
            foreach (var property in this.Properties.Cast<ConfigurationProperty>())
            {
                var name = property.Name;
                var valueString = reader.GetAttribute(name);
                this[name] = valueString;
            }

            if (reader.IsEmptyElement)
                return;

            reader.MoveToContent();
            var sValue = (reader.ReadString() ?? string.Empty).Trim();
            if (sValue.Length > 0)
                this["value"] = sValue;
        }

        public OverrideAppSettingRule()
        {
            this.Key = string.Empty;
        }

        public OverrideAppSettingRule(string name)
        {
            Key = name;
        }

        public override string ToString()
        {
            return Key;
        }

        /// <summary>
        /// Any format other than "XML", compared case-insensitively, gives the key; "XML" writes
        /// the rule's attributes inside a setting element without an XML declaration.
        /// </summary>
        public string ToString(string format)
        {
            const string xml = "XML";
            if (!xml.Equals(format, StringComparison.OrdinalIgnoreCase))
                return this.ToString();
            // "XML"
             var sb = new StringBuilder();
             var xmlWriter = XmlWriter.Create(sb, new XmlWriterSettings{ OmitXmlDeclaration = true, Encoding = Encoding.UTF8});
             xmlWriter.WriteStartElement("setting");
             this.SerializeElement(xmlWriter, false);
             xmlWriter.WriteEndElement();
             xmlWriter.Flush();
             return sb.ToString();
        }

    }
}
