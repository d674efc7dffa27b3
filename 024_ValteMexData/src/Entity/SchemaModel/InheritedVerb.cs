/*
 * Represents a verb an entity gets from another verb, built on the original's internal verb under
 * the new parent, with a reference kept to the original.
 */
namespace ValteMex.Data.Entity.SchemaModel
{
    internal class InheritedVerb : EntityVerb, IInheritedVerb
    {
        public InheritedVerb(EntityVerb original, EntityType parent)
            : base(parent, original.InternalEntityVerb)
        {
            OriginalVerb = original;
        }

        public IEntityVerb OriginalVerb { get; private set; }
    }
}
