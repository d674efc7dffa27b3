/*
 * Base for pre-processors that each handle one poller result type. Subclasses implement Process
 * for TRawResult. Description reports that type's simple class name, which
 * PollerResultPreProcessorFactory uses as the key to register and create the pre-processor.
 */
using ValteMex.Collector.Contract;
using ValteMex.Logging;
using ValteMex.Orion.Common;
using ValteMex.Orion.Core.Common.Models;
using ValteMex.Orion.Pollers.Framework;

namespace ValteMex.Orion.Collector.Plugins.Pollers
{
    public abstract partial class PollerResultPreProcessorBase<TRawResult> : IPollerResultPreProcessor where TRawResult : PollerResultBase
    {
        protected static readonly Log log = new Log();

        #region IPollerResultPreProcessor implementation
       
        protected abstract void Process(PollerAssignment poller, PropertyBag bag, IDataProcessingContext context, TRawResult result);

        #endregion

        public PollerResultPreProcessorDescription Description
        {
            get
            {
                // The factory reads this right after creating an instance with the parameterless
                // constructor, so the value depends only on TRawResult.
                return new PollerResultPreProcessorDescription
                 {
                     ResultType = typeof (TRawResult).Name
                 };
            }
        }

		protected PollerResultPreProcessorBase()
			:base()
		{
		}
    }
}
