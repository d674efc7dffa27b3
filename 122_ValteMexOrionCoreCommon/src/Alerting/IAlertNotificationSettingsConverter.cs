/*
 * Declares two-way conversion between AlertNotificationSettings and XML, reading either raw XML
 * text or an already parsed root element.
 */
using System.Xml.Linq;
using ValteMex.Orion.Core.Common.Models;

namespace ValteMex.Orion.Core.Common.Alerting
{
    public interface IAlertNotificationSettingsConverter
    {
        AlertNotificationSettings FromXml(string settingsXml);
        AlertNotificationSettings FromXml(XElement settingsRoot);
        string ToXml(AlertNotificationSettings settings);
    }
}
