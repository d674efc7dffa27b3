/*
 * Declares storage for LACP aggregation data as two record kinds, aggregation table entries and
 * aggregation port entries, each stored and read back as lists.
 */
namespace ValteMex.NTM.Data.DAL.Topology.Contracts
{
    using System.Collections.Generic;
    using Models.Topology.Etherchannel;

    public interface ILacpDataAccessor
    {
        void StoreAggregations(List<Dot3adAggTableEntry> aggregations);

        void StoreAggregationPorts(List<Dot3adAggPortTableEntry> portsInfo);

        List<Dot3adAggTableEntry> GetAllDot3AdAggTableEntries();

        /// <summary>
        /// Both filters are optional and default to 0 when the caller leaves them out.
        /// </summary>
        List<Dot3adAggPortTableEntry> GetAllDot3AdAggPortTableEntries(int nodeId = 0, int selectedAggID = 0);

        void Clear();
    }
}
