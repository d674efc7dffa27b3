/*
 * Adapts notifications between the INotification abstraction and the SWIS Indication data contract
 * so they can be serialized for SWIS clients. Each Convert overload returns its input unchanged
 * when it already has the target type. Otherwise it copies the indication type and both property
 * dictionaries into a new SwisContractNotification, turning nested dictionaries into PropertyBag
 * instances recursively. The explicit interface members expose the base class properties through
 * INotification.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using ValteMex.InformationService.Contract2;
using ValteMex.InformationService.Contract2.PubSub;
using ValteMex.Orion.PubSub;

namespace ValteMex.Orion.Swis.PubSub.Publisher
{
    /// <summary>
    /// The Notification which is used for contracts with SWIS clients
    /// </summary>
    [DataContract(Name = "Indication", Namespace = "http://schemas.valtemex.com/2007/08/informationservice")]
    internal sealed class SwisContractNotification : Indication, INotification
    {
        /// <summary>
        /// Returns the base class dictionary itself, so callers read and change the same instance.
        /// </summary>
        IDictionary<string, object> INotification.IndicationProperties => IndicationProperties;

        IDictionary<string, object> INotification.SourceInstanceProperties => SourceInstanceProperties;

        internal static PropertyBag Convert(IDictionary<string, object> properties)
        {
            // An existing PropertyBag is returned as is, without copying, so later changes through
            // either reference are shared.
            if (properties is PropertyBag result)
                return result;

            result = new PropertyBag();
            // properties must be non-null, because a foreach over null throws.
            foreach (var property in properties)
            {
                // Only nested dictionaries are converted, and other values are added unchanged;
                // for example {"A": {"B": 1}} yields a bag whose "A" entry is itself a bag holding
                // "B" = 1.
                var nested = property.Value as IDictionary<string, object>;
                result.Add(property.Key, nested != null ? Convert(nested) : property.Value);
            }
            return result;
        }

        internal static IList<ValteMex.InformationService.Contract2.PubSub.Indication> Convert(IReadOnlyCollection<INotification> notifications)
        {
            // A SwisContractNotification array passes this type test through array covariance and
            // is returned without copying.
            if (notifications is ValteMex.InformationService.Contract2.PubSub.Indication[] result)
                return result;

            var list = new List<ValteMex.InformationService.Contract2.PubSub.Indication>(notifications.Count);
            // Each element goes through the INotification overload, so elements that are already
            // SwisContractNotification are reused.
            list.AddRange(notifications.Select<INotification, SwisContractNotification>(Convert));
            return list;
        }

        /// <summary>
        /// Both property dictionaries are copied into PropertyBags, so the new notification does
        /// not share them with the source indication.
        /// </summary>
        internal static SwisContractNotification Convert(ValteMex.InformationService.Contract2.PubSub.Indication indication)
        {
            if (indication is SwisContractNotification result)
                return result;
                
            return new SwisContractNotification
            {
                IndicationType = indication.IndicationType,
                IndicationProperties = Convert(indication.IndicationProperties),
                SourceInstanceProperties = Convert(indication.SourceInstanceProperties)
            };
        }

        internal static SwisContractNotification Convert(INotification notification)
        {
            if (notification is SwisContractNotification result)
                return result;

            return new SwisContractNotification
            {
                IndicationType = notification.IndicationType,
                IndicationProperties = Convert(notification.IndicationProperties),
                SourceInstanceProperties = Convert(notification.SourceInstanceProperties),
            };
        }

        #region Explicit INotification members. Needed because the base class declares members with the same names

        string INotification.IndicationType => IndicationType;

        #endregion
    }
}
