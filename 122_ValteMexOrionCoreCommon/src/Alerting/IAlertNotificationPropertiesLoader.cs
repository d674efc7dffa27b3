/*
 * Internal contract returning the alert notification properties available for a given net object
 * type.
 */
using System.Collections.Generic;
using ValteMex.Orion.Core.Common.Models;

namespace ValteMex.Orion.Core.Common.Alerting
{
    internal interface IAlertNotificationPropertiesLoader
    {
        IEnumerable<AlertNotificationProperty> GetAlertNotificationProperties(string netObjectType);
    }
}
