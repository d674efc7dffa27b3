/*
 * Converts alert notification settings between XML text and the settings model through a
 * version-dispatching front class. When reading, the class takes the root's optional <Version>
 * element, or 1.0 if it is absent, and picks a nested parser for that version; only 1.0 has one.
 * When writing, it always uses the current version's parser, which stamps that version into the
 * output. Every method logs any exception and rethrows it as AlertNotificationException. An error
 * raised inside the parser is therefore logged and wrapped again at each level it passes through
 * on the way out.
 */
using ValteMex.Logging;
using ValteMex.Orion.Core.Common.Models;
using System;
using System.Linq;
using System.Xml.Linq;

namespace ValteMex.Orion.Core.Common.Alerting
{
    public class AlertNotificationSettingsConverter : IAlertNotificationSettingsConverter
    {
        /// <summary>
        /// One static log is shared by the outer converter and the nested parser.
        /// </summary>
        private static readonly Log _log = new Log();

        /// <summary>
        /// This version selects the writer in ToXml. Reading ignores it and goes by the version
        /// found in the document itself.
        /// </summary>
        private static readonly Version _currentVersion = new Version(1, 0);

        public AlertNotificationSettings FromXml(string settingsXml)
        {
            try
            {
                // Malformed or null text makes Parse throw. The catch below logs that error and
                // wraps it.
                var document = XElement.Parse(settingsXml);
                return FromXml(document);
            }
            catch (Exception ex)
            {
                _log.Error("Error parsing alert notification settings XML.", ex);
                throw new AlertNotificationException("Error parsing alert notification settings XML.", ex);
            }
        }
        /// <summary>
        /// Worked case: a root with no &lt;Version&gt; is treated as 1.0 and handed to the 1.0
        /// parser. A root with &lt;Version&gt;2.1&lt;/Version&gt; gets no parser, and that
        /// exception is wrapped by the catch below. Unparseable text such as "abc" makes the
        /// Version constructor throw, and that is wrapped too.
        /// </summary>
        public AlertNotificationSettings FromXml(XElement settingsRoot)
        {
            try
            {
                var version = new Version(1, 0);
                if (settingsRoot.Element("Version") != null)
                {
                    // The explicit string cast reads the element's text content.
                    version = new Version((string)settingsRoot.Element("Version"));
                }

                IAlertNotificationSettingsConverter converter = GetParser(version);
                if (converter == null)
                {
                    // This exception is caught by the catch below and becomes the inner exception
                    // of the rethrown one.
                    throw new AlertNotificationException($"Unsupported settings structure version {version}");
                }

                return converter.FromXml(settingsRoot);
            }
            catch (Exception ex)
            {
                _log.Error("Error parsing alert notification settings XML.", ex);
                throw new AlertNotificationException("Error parsing alert notification settings XML.", ex);
            }
        }

        public string ToXml(AlertNotificationSettings settings)
        {
            try
            {
                // The version stored in the incoming settings plays no part here. Output always
                // takes the current layout.
                IAlertNotificationSettingsConverter converter = GetParser(_currentVersion);
                if (converter == null)
                {
                    throw new AlertNotificationException($"No parser for version {_currentVersion} found");
                }

                return converter.ToXml(settings);
            }
            catch (Exception ex)
            {
                _log.Error("Error converting alert notification settings to XML.", ex);
                throw new AlertNotificationException("Error converting alert notification settings to XML.", ex);
            }
        }

        /// <summary>
        /// Only Major and Minor are compared, so "1.0.5" also maps to the 1.0 parser. A new parser
        /// instance is returned on every call.
        /// </summary>
        private IAlertNotificationSettingsConverter GetParser(Version settingsStructureVersion)
        {
            if (settingsStructureVersion.Major == 1 && settingsStructureVersion.Minor == 0)
            {
                return new AlertNotificationSettingsParserV1_0();
            }

            return null;
        }

        /// <summary>
        /// Reads and writes the 1.0 layout: a root element holding Version, Subject, Severity and a
        /// UserProperties list of Property elements, each with a Name and a Value.
        /// </summary>
        private class AlertNotificationSettingsParserV1_0 : IAlertNotificationSettingsConverter
        {
            /// <summary>
            /// Written into the &lt;Version&gt; element by ToXml; XElement stores it through
            /// ToString, giving "1.0".
            /// </summary>
            private static readonly Version _version = new Version(1, 0);

            /// <summary>
            /// Creates <see cref="AlertNotificationSettings"/>instance from XML.
            /// </summary>
            /// <param name="settingsXml">Notification settings XML.</param>
            /// <returns>Instance of <see cref="AlertNotificationSettings"/>.</returns>
            public AlertNotificationSettings FromXml(string settingsXml)
            {
                try
                {
                    var document = XElement.Parse(settingsXml);
                    return FromXml(document);
                }
                catch (Exception ex)
                {
                    _log.Error("Error parsing alert notification settings XML.", ex);
                    throw new AlertNotificationException("Error parsing alert notification settings XML.", ex);
                }
            }
            public AlertNotificationSettings FromXml(XElement settingsRoot)
            {
                try
                {
                    var settings = new AlertNotificationSettings();

                    // Subject and Severity are required, but an empty element is accepted and
                    // yields an empty string.
                    if (settingsRoot.Element("Subject") == null)
                    {
                        throw new System.Xml.XmlException("Alert notification settings does not contain <Subject> element.");
                    }
                    settings.Subject = (string)settingsRoot.Element("Subject");

                    if (settingsRoot.Element("Severity") == null)
                    {
                        throw new System.Xml.XmlException("Alert notification settings does not contain <Severity> element.");
                    }
                    settings.Severity = (string)settingsRoot.Element("Severity");

                    // An absent <UserProperties> element, or one with no <Property> children,
                    // leaves the settings with no properties.
                    var userProperties = settingsRoot.Element("UserProperties");
                    if (userProperties != null)
                    {
                        foreach (var propertyXml in userProperties.Elements("Property"))
                        {
                            // A property missing its Name or its Value is skipped with a warning
                            // instead of failing the whole read.
                            if (propertyXml.Element("Name") == null)
                            {
                                _log.Warn("Alert notification <Property> element without <Name>. Skipping property.");
                                continue;
                            }

                            if (propertyXml.Element("Value") == null)
                            {
                                _log.Warn("Alert notification <Property> element without <Value>. Skipping property.");
                                continue;
                            }

                            settings.AddProperty(new AlertNotificationProperty((string)propertyXml.Element("Name"), (string)propertyXml.Element("Value")));
                        }
                    }

                    return settings;
                }
                catch (Exception ex)
                {
                    _log.Error("Error parsing alert notification settings XML.", ex);
                    throw new AlertNotificationException("Error parsing alert notification settings XML.", ex);
                }
            }

            /// <summary>
            /// Converts <see cref="AlertNotificationSettings"/> to XML.
            /// </summary>
            /// <param name="settings"><see cref="AlertNotificationSettings"/> to convert.</param>
            /// <returns>XML as string.</returns>
            public string ToXml(AlertNotificationSettings settings)
            {
                try
                {
                    // A null Subject or Severity is written as an empty element so that the
                    // required-element checks in FromXml still pass on a round trip. The value
                    // then reads back as "" rather than null.
                    var doc = new XElement("NotificationSettings",
                        new XElement("Version", _version),
                            new XElement("Subject", settings.Subject ?? string.Empty),
                            new XElement("Severity", settings.Severity ?? string.Empty),
                            new XElement("UserProperties",
                                settings.NotificationProperties.Select(property => new XElement("Property",
                                        new XElement("Name", property.Name),
                                        new XElement("Value", property.Value))
                                )
                            )
                    );

                    // DisableFormatting produces the whole document on one line with no
                    // indentation.
                    return doc.ToString(SaveOptions.DisableFormatting);
                }
                catch (Exception ex)
                {
                    _log.Error("Error converting alert notification settings to XML.", ex);
                    throw new AlertNotificationException("Error converting alert notification settings to XML.", ex);
                }
            }
        }
    }
}
