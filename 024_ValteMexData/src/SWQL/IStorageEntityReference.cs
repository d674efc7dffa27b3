/*
 * Entity reference backed by a storage element instead of a schema entity.
 */
using ValteMex.Data.Utility;

namespace ValteMex.Data.SWQL
{
    public interface IStorageEntityReference : IEntityReference
    {
        ValteMex.Data.Entity.SchemaModel.IStorageElement Table { get; }
    }
}
