/*
 * Creates the virtualization role provider from VirtualizationNodeInfo records, keying each by its
 * IPAddress through IpAddress.TryCreate and mapping it to a VirtualizationRole that carries the
 * record's Type and guest addresses.
 */
using System;
using System.Collections.Generic;
using ValteMex.NTM.Topology.Calculation.Models;
using System.Net;
using ValteMex.Orion.Topology.Framework.Features;
using ValteMex.Orion.Topology.Framework.Common;
using ValteMex.Orion.Topology.Framework.Engine;
using ValteMex.NTM.Topology.Calculation.Features;

namespace ValteMex.NTM.Topology.Calculation.FeatureProviders.Generators
{
    internal class VirtualizationRoleByIp : IFeatureProviderGenerator
    {
        public IFeatureProvider Generate(ICollectionsStore collections, CalculationConfiguration config)
        {
            return VirtualizationRoleProvider.CreateByIpAddress(
                collections.GetCalculationData<VirtualizationNodeInfo>(),
                i => IpAddress.TryCreate(i.IPAddress),
                i => new VirtualizationRole()
                {
                    Type = i.Type,
                    GuestAddresses = i.GuestIPAddresses ?? new List<string>()

                }
              );
        }



        public string Description
        {
            get { return KnownFeatureProviders.VirtualizationRoleFeatureProvider; }
        }

    }
}
