/*
 * Callback signature for a batch of indications on a subscription, identified by a bulk id.
 */
using System;

namespace ValteMex.Orion.Core.Common
{
    public delegate void OnBulkIndication(string subscriptionId, int numOfIndications, Guid bulkId);
}
