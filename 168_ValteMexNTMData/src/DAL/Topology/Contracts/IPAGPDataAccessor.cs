/*
 * Declares storage for PAgP data as two record kinds, protocol configuration entries and
 * Etherchannel entries, each stored and read back as lists, plus clearing.
 */
using System.Collections.Generic;

namespace ValteMex.NTM.Data.DAL.Topology.Contracts
{
    using ValteMex.NTM.Data.Models.Topology.Etherchannel;

    public interface IPagpDataAccessor
    {
        void StoreConfigs(List<PagpProtocolConfigEntry> configs);

        void StoreChannels(List<PagpEtherChannelEntry> channels);

        List<PagpEtherChannelEntry> GetAllChannels();

        List<PagpProtocolConfigEntry> GetAllConfigs();

        void Clear();
    }
}
