/*
 * Supplies the lease change subscribers, each of which names its own event.
 */
using System.Collections.Generic;

#nullable enable

namespace ValteMex.Orion.Feature.Client.Licensing
{
    internal interface ILicenseLeaseChangeSubscribersProvider
    {
        IEnumerable<ILicenseLeaseChangeSubscriber> GetSubscribers();
    }
}
