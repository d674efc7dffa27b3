/*
 * Contract for a notification: a type string plus two string-keyed property maps.
 */
using System.Collections.Generic;

namespace ValteMex.Orion.PubSub
{
    public interface INotification
    {
        string IndicationType { get; }
        IDictionary<string, object> IndicationProperties { get; }
        IDictionary<string, object> SourceInstanceProperties { get; }
    }
}
