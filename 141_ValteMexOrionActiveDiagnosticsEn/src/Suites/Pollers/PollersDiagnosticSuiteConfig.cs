/*
 * Holds the polling threshold settings for XML serialization, each written as an integer element
 * named after its property. The class does not check the ranges, nor the order between warning and
 * error values.
 */
using System;
using System.Xml.Serialization;

namespace ValteMex.Orion.ActiveDiagnostics.Engine.Suites.Pollers
{
	[Serializable]
	public class PollersDiagnosticSuiteConfig
	{
		[XmlElement]
		public int PollingCompletionWarnTreshhold { get; set; }

		[XmlElement]
		public int PollingCompletionErrTreshhold { get; set; }

		[XmlElement]
		public int PollingRateWarnTreshhold { get; set; }

		[XmlElement]
		public int PollingLatencyWarnThreshold { get; set; }

		[XmlElement]
		public int PollingLatencyFailureThreshold { get; set; }
	}
}
