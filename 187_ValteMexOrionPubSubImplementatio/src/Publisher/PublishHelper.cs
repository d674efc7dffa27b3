/*
 * Converts core indications into notifications by copying the indication type, the indication
 * properties and the source instance properties.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Remoting.Messaging;
using ValteMex.Orion.Core.Common.Indications;
using PropertyBag = System.Collections.Generic.IDictionary<string, object>;

namespace ValteMex.Orion.PubSub.Implementation.Publisher
{
	public class PublishHelper
	{
		public static INotification ConvertIndication(IIndication indication)
		{
			return new Notification(
				indication.IndicationType,
				indication.GetIndicationProperties(),
				indication.GetSourceInstanceProperties()
				);
		}

		public static IEnumerable<INotification> ConvertIndications(IEnumerable<IIndication> indications)
		{
			// Deferred LINQ query: each indication is converted only when the result is
			// enumerated, and again on every enumeration.
			return from indication in indications select ConvertIndication(indication);
		}
	}
}
