using ValteMex.InformationService.Linq;
using ValteMex.Logging;

namespace ValteMex.Orion.Core.Common.Swis
{
	/// <summary>
	/// Writes the LINQ-to-SWIS provider's messages (the SWQL it builds) to this library's log.
	/// </summary>
	internal class SwisLinqProxyLogger : ILogger
	{
		private static readonly Log log = new Log();

		public void DebugFormat(string format, params object[] args)
		{
			log.DebugFormat(format, args);
		}
	}
}
