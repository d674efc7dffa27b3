/*
 * Declares a poller count, returned as a ScalabilityEnginesCount value, and a scalability engine
 * count, returned as an integer.
 */
using ValteMex.Administration.Common.WCF;
using ValteMex.Administration.Common.WCF;

namespace ValteMex.Administration.SystemInfoCollector
{
	public interface IScalabilityEnginesCountProvider
	{
		ScalabilityEnginesCount GetNumberOfPollers();

		int GetNumberOfScalabilityEngines();
	}
}
