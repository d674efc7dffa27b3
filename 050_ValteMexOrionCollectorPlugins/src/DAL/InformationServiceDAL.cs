/*
 * Reports element count limits by forwarding to a feature manager. The manager defaults to a new
 * FeatureManager or can be injected, and a null manager is rejected.
 */
using System;

using ValteMex.Orion.Core.Common;
using ValteMex.Logging;

namespace ValteMex.Orion.Collector.Plugins.DAL
{
	public class InformationServiceDAL : IInformationServiceDAL
	{
		private static readonly Log _log = new Log();

	    private IFeatureManager manager;

        public InformationServiceDAL () : this(new FeatureManager())
		{
		}

        public InformationServiceDAL (ValteMex.Orion.Core.Common.IFeatureManager manager)
        {
            if (manager == null) throw new ArgumentNullException("manager");
            this.manager = manager;
        }

        public int GetMaxElements(string elementName)
		{			
			return manager.GetMaxElementCount(elementName);
		}
	}
}
