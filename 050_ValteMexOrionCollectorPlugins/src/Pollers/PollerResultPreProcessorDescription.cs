using System;

namespace ValteMex.Orion.Collector.Plugins.Pollers
{
    /// <summary>
    /// Describes a poller and its processing
    /// </summary>
    public class PollerResultPreProcessorDescription
    {
		/// <summary>
		/// class name of result that is processed
		/// </summary>
		public String ResultType { get; set; }

    }
}
