/*
 * Declares persistence for merging filters addressed by integer ID: lookup, save, update and
 * removal.
 */
namespace ValteMex.NTM.Data.DAL.Topology.Contracts
{
    using ValteMex.NTM.Data.Models;

    public interface IMergingFilterDataAccessor
    {
        MergingFilter GetFilterByID(int id);

        void Save(MergingFilter filter);

        void Remove(int id);

        void Update(MergingFilter filter);
    }
}
