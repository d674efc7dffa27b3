/*
 * Declares storage for Etherchannel entries: reading all of them back as a list, two separate
 * list-storing calls, and clearing everything.
 */
namespace ValteMex.NTM.Data.DAL.Topology.Contracts
{
    using System.Collections.Generic;
    using Models.Topology.Etherchannel;

    public interface IEtherchannelDataAccessor
    {
        List<EtherchannelEntry> GetAll();

        void StoreAll(List<EtherchannelEntry> channels);

        void StoreChannels(List<EtherchannelEntry> channels);
        void Clear();
    }
}
