/*
 * Builds the common header of an indication: a new GUID, the current UTC time, and a process-wide
 * sequence number that starts at 1 and wraps back to 1 after Int64.MaxValue.
 */
using System;
using ValteMex.InformationService.Contract2;

namespace ValteMex.Orion.Collector.Plugins.PubSub
{
	public class IndicationHelper
	{
		public static PropertyBag GetIndicationProperties()
		{
			var result = new PropertyBag();

			result.Add("IndicationId", Guid.NewGuid());
			result.Add("IndicationTime", DateTime.UtcNow);
			result.Add("SequenceNumber", sequence);
			if (sequence == Int64.MaxValue)
			{
				sequence = 1;
			}
			else
			{
				sequence++;
			}

			return result;
		}

		private static long sequence = 1;
	}
}
