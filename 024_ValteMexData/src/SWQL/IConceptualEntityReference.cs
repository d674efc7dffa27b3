/*
 * Entity reference backed by a schema IEntityType rather than a storage table.
 */
using ValteMex.Data.Entity.SchemaModel;

namespace ValteMex.Data.SWQL
{
    public interface IConceptualEntityReference : IEntityReference
    {
        IEntityType Entity { get; }
    }
}
