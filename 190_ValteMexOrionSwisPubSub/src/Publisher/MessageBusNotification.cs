/*
 * Converts indications from the information-service contract, or from the IIndication interface,
 * into a message bus indication that also serves as an INotification. Property dictionaries are
 * turned into PropertyBag values along the way.
 */
using System.Collections.Generic;
using ValteMex.MessageBus.Models;
using ValteMex.Orion.Core.Common.Indications;
using ValteMex.Orion.PubSub;

namespace ValteMex.Orion.Swis.PubSub.Publisher
{
    internal sealed class MessageBusNotification : Indication, INotification
    {
        /// <summary>
        /// These explicit implementations make the INotification members read the inherited
        /// Indication members.
        /// </summary>
        string INotification.IndicationType => IndicationType;

        IDictionary<string, object> INotification.IndicationProperties => IndicationProperties;

        IDictionary<string, object> INotification.SourceInstanceProperties => SourceInstanceProperties;

        internal static MessageBusNotification Convert(ValteMex.InformationService.Contract2.PubSub.Indication indication)
        {
            return new MessageBusNotification
            {
                IndicationType = indication.IndicationType,
                IndicationProperties = Convert(indication.IndicationProperties),
                SourceInstanceProperties = Convert(indication.SourceInstanceProperties),
            };
        }

        internal static MessageBusNotification Convert(IIndication indication)
        {
            return new MessageBusNotification
            {
                IndicationType = indication.IndicationType,
                IndicationProperties = Convert(indication.GetIndicationProperties()),
                SourceInstanceProperties = Convert(indication.GetSourceInstanceProperties())
            };
        }

        /// <summary>
        /// A null bag stays null, and an existing PropertyBag is returned as the same instance. Any
        /// other dictionary is reused if it is already a Dictionary, or copied into a new one,
        /// before conversion.
        /// </summary>
        internal static PropertyBag Convert(IDictionary<string, object> bag)
        {
            if (bag == null)
            {
                return null;
            }

            if (bag is PropertyBag nativeBag)
            {
                return nativeBag;
            }

            var dictionary = bag as Dictionary<string, object> ?? new Dictionary<string, object>(bag);
            return PropertyBag.ConvertTo<PropertyBag>(dictionary);
        }
    }
}
