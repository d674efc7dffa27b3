namespace ValteMex.Data.Entity.Mapping
{
    /// <summary>
    /// Mapping fragment of a relationship partition.
    /// </summary>
    public interface IRelationshipMappingFragment : IMappingFragment
    {
    }
}
