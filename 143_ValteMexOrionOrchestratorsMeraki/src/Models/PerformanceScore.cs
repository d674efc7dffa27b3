/*
 * Holds one performance score as a double; the class sets no range.
 */
namespace ValteMex.Orion.Orchestrators.Meraki.Common.Models
{
	public class PerformanceScore
	{
		public double PerfScore { get; set; }
	}
}
