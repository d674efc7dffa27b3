/*
 * Routes successful polling results to handlers by result type. Process drops each result whose
 * Outcome is not Success, groups the rest by ResultType, and for each group gets a handler from
 * the factory keyed by that type, passing it the constructor's container and that group's items.
 * An empty bag makes no handler calls, and an exception from one handler stops the groups after
 * it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.NTM.Common.CodeStructures;

namespace ValteMex.NTM.Pollers.ResultsProcessing
{
    internal sealed class NtmPollingResultsProcessor : IPollingResultsProcessor
    {
        private readonly GenericServiceContainer serviceContainer;

        public NtmPollingResultsProcessor(GenericServiceContainer sharedServices)
        {
            if (sharedServices == null)
            {
                throw new ArgumentNullException("sharedServices");
            }

            serviceContainer = sharedServices;
        }

        public void Process(List<NtmPollerResultWrapper> resultBag)
        {
            if (resultBag == null)
            {
                throw new ArgumentNullException("resultBag");
            }

            var groups = from r in resultBag
                         where r.Outcome == Orion.Pollers.Framework.ResultState.Success
                         group r by r.ResultType;

            // Groups keep the order of first appearance: for A, failed B, A, C, handler A gets two
            // items, C gets one, and B gets nothing.
            foreach (var result in groups)
            {
                NtmPollingResultsHandlerFactory.GetInstance().CreateHandler(result.Key)
                    .Handle(serviceContainer, result.ToList());
            }
        }
    }
}
