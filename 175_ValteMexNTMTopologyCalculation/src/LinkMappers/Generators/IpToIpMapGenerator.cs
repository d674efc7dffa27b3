/*
 * Builds the IP-to-IP layer-2 link mapper from both CDP and LLDP neighbor data in the collections
 * store. Every neighbor entry becomes a record of source IP and port plus target IP and port. The
 * CDP and LLDP records are joined into one sequence and handed to Layer2PortLinkMapper with
 * selectors that produce IP features and ports.
 */
using System.Linq;
using ValteMex.NTM.Topology.Calculation.Models;
using ValteMex.Orion.Topology.Framework.Actions.LinkProviders;
using ValteMex.Orion.Topology.Framework.Engine;
using System.Globalization;
using IpAddress = ValteMex.Orion.Topology.Framework.Features.IpAddress;

namespace ValteMex.NTM.Topology.Calculation.LinkMappers.Generators
{
	/// <summary>
	/// LinkMappers generator class that generates IP-to-IP LinkMapper.
	/// </summary>
	internal class IpToIpMapGenerator: ILinkMapperGenerator
	{
		public string Description { get { return KnownTopologyLinkMappers.Layer2MapperIpToIp; } }


		public ILinkMapper Generate(ICollectionsStore collections, INodeFactory factory)
		{
			var helper = new CalculationHelper();
			// This local constant hides the Description property inside the method, so the mapper
			// is labelled with this text rather than the known mapper name.
			const string Description = "IP to IP (cdp, lldp)";
			INodeFactory nodeRepository = factory;
			// CDP source ports come from the entry's ifIndex, turned into an invariant-culture
			// string and parsed. LLDP source ports are looked up from the device IP and local port
			// number through the collections.
			var data = helper.JoinSequences(
				collections.GetCalculationData<CdpInfo>().SelectMany(it => it.Entries.Select(entry =>
					new
					{
						IpSource = it.IpAddress,
						PortSource = Orion.Topology.Framework.Links.Layer2PortInfo.MakeFromIfIndex(helper.ParseIfIndex(entry.IfIndex.ToString(CultureInfo.InvariantCulture))),
						IpTarget = entry.IpAddress,
						PortTarget = helper.ParsePort(entry.DevicePort)
					}))
					,
				collections.GetCalculationData<LldpInfo>().SelectMany(it => it.Entries.Select(entry =>
					new
					{
						IpSource = it.IpAddress,
						PortSource = helper.ParsePortNumber(it.IpAddress, entry.LocalPortNumber, collections),
						IpTarget = entry.RemoteIpAddress,
						PortTarget = helper.ParsePort(entry.RemotePortId)
					}))
			);
			// IP strings are turned into IP features only when these selectors run, while the port
			// values were already parsed above.
			return Layer2PortLinkMapper.CreateIpToIp(Description, nodeRepository, data
						, it => helper.CreateIP(it.IpSource)
						, it => helper.CreateIP(it.IpTarget)
						, it => it.PortSource
						, it => it.PortTarget);
		}
	}
}
