/*
 * Builds a direct link provider that links by system name. Each LLDP entry's remote system name is
 * paired with the IP address of the device that reported it. The provider is wrapped together with
 * the phase's link mappers.
 */
using System.Collections.Generic;
using System.Linq;
using ValteMex.NTM.Topology.Calculation.Models;
using ValteMex.Orion.Topology.Framework.Actions.LinkProviders;
using ValteMex.Orion.Topology.Framework.Engine;
using Sysname = ValteMex.Orion.Topology.Framework.Features.Sysname;
using IpAddress = ValteMex.Orion.Topology.Framework.Features.IpAddress;
using ValteMex.Logging;

namespace ValteMex.NTM.Topology.Calculation.LinkProviders.Generators
{
	/// <summary>
	/// Generates new sysname based link provider. It takes sysname from LLDP with IP address.
	/// </summary>
	internal class SysnameDirectProviderGenerator : ILinkProvidersGenerator
	{
		public string Description { get { return KnownTopologyLinkProviders.SysnameDirectLinkProvider; } }

        public ILinkProvider Generate(ICollectionsStore collections, INodeFactory factory, List<ILinkMapper> mappers)
		{
			var helper = new CalculationHelper();

            // Entries from all LLDP records are flattened, so a device at one IP reporting
            // neighbors X and Y yields two pairs, (X, IP) and (Y, IP).
            return new LinkMapperLinkProvider (
                SysnameDirectLinkProvider.CreateByIpAddress("Sysname to IP", true, factory,
                collections.GetCalculationData<LldpInfo>()
							   .SelectMany(it => it.Entries.Select(entry => new { Sysname = entry.RemoteSystemName, IP = it.IpAddress }))
							   , it => helper.CreateSysname(it.Sysname)
							   , it => helper.CreateIP(it.IP)), mappers);
		}
	}
}
