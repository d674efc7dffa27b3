using ValteMex.Data.Entity.Mapping;

namespace ValteMex.Data.Entity.SchemaModel
{
    /// <summary>
    /// Base class for <see cref="SchemaElement"/> visitor implementations,
    /// following the visitor pattern.
    /// </summary>
    /// <typeparam name="TResult">The type of the result of the visit.</typeparam>
    internal abstract class SchemaElementVisitor<TResult>
    {
        /// <summary>
        /// Handles visits to a schema element that is not handled by a specific visit method.
        /// </summary>
        /// <param name="element">The item being visited.</param>
        /// <returns>The visit result.</returns>
        protected virtual TResult VisitDefault(SchemaElement element)
        {
            return default(TResult);
        }

        /// <summary>
        /// Visits a schema element.
        /// </summary>
        /// <param name="element">A schema element, or null.</param>
        /// <returns>The visit result.</returns>
        internal virtual TResult Visit(SchemaElement element)
        {
            // A null element gives default(TResult) without dispatching.
            if (element == null)
            {
                return default(TResult);
            }

            // Dispatch to the specific element visit method via the overloaded
            // Accept(visitor) method.
            return element.Accept(this);
        }

        /// <summary>
        /// Visits a <see cref="Schema"/> element.
        /// </summary>
        /// <param name="element">A <see cref="Schema"/> element.</param>
        /// <returns>The visit result.</returns>
        internal virtual TResult Visit(Schema element)
        {
            return VisitDefault(element);
        }

        /// <summary>
        /// Visits a <see cref="EntityType"/> element.
        /// </summary>
        /// <param name="element">A <see cref="EntityType"/> element.</param>
        internal virtual TResult Visit(EntityType element)
        {
            // This visitor has no overloads for EntityTypeAlias, NavigationProperty,
            // AccessControl, AccessControlRule, Relationship, RelationshipEnd,
            // PrimaryKeyMappingElement, MetadataInfo or KeyMapping, so their Accept has to route
            // them elsewhere.
            return VisitDefault(element);
        }

        /// <summary>
        /// Visits a <see cref="ProviderElement"/> element.
        /// </summary>
        /// <param name="element">A <see cref="ProviderElement"/> element.</param>
        /// <returns>The visit result.</returns>
        internal virtual TResult Visit(ProviderElement element)
        {
            return VisitDefault(element);
        }

        /// <summary>
        /// Visits a <see cref="SettingElement"/> element.
        /// </summary>
        /// <param name="element">A <see cref="SettingElement"/> element.</param>
        /// <returns>The visit result.</returns>
        internal virtual TResult Visit(SettingElement element)
        {
            return VisitDefault(element);
        }

        /// <summary>
        /// Visits a <see cref="FunctionElement"/> element.
        /// </summary>
        /// <param name="element">A <see cref="FunctionElement"/> element.</param>
        /// <returns>The visit result.</returns>
        internal virtual TResult Visit(FunctionElement element)
        {
            return VisitDefault(element);
        }

        /// <summary>
        /// Visits a <see cref="Property"/> element.
        /// </summary>
        /// <param name="element">A <see cref="Property"/> element.</param>
        /// <returns>The visit result.</returns>
        internal virtual TResult Visit(Property element)
        {
            return VisitDefault(element);
        }

        /// <summary>
        /// Visits a <see cref="PropertyReference"/> element.
        /// </summary>
        /// <param name="element">A <see cref="PropertyReference"/> element.</param>
        /// <returns>The visit result.</returns>
        internal virtual TResult Visit(PropertyReference element)
        {
            return VisitDefault(element);
        }

        /// <summary>
        /// Visits a <see cref="EntityVerb"/> element.
        /// </summary>
        /// <param name="element">A <see cref="EntityVerb"/> element.</param>
        /// <returns>The visit result.</returns>
        internal virtual TResult Visit(EntityVerb element)
        {
            return VisitDefault(element);
        }

        /// <summary>
        /// Visits a <see cref="StorageElement"/> element.
        /// </summary>
        /// <param name="element">A <see cref="StorageElement"/> element.</param>
        /// <returns>The visit result.</returns>
        internal virtual TResult Visit(StorageElement element)
        {
            return VisitDefault(element);
        }

        /// <summary>
        /// Visits a <see cref="EntityTypeKeys"/> element.
        /// </summary>
        /// <param name="element">A <see cref="EntityTypeKeys"/> element.</param>
        /// <returns>The visit result.</returns>
        internal virtual TResult Visit(EntityTypeKeys element)
        {
            return VisitDefault(element);
        }

        /// <summary>
        /// Visits a <see cref="EntityArguments"/> element.
        /// </summary>
        /// <param name="element">A <see cref="EntityArguments"/> element.</param>
        /// <returns>The visit result.</returns>
        internal virtual TResult Visit(EntityArguments element)
        {
            return VisitDefault(element);
        }

        /// <summary>
        /// Visits a <see cref="EntityArgument"/> element.
        /// </summary>
        /// <param name="element">A <see cref="EntityArgument"/> element.</param>
        /// <returns>The visit result.</returns>
        internal virtual TResult Visit(EntityArgument element)
        {
            return VisitDefault(element);
        }

        /// <summary>
        /// Visits a <see cref="EntityTypeMapping"/> element.
        /// </summary>
        /// <param name="element">A <see cref="EntityTypeMapping"/> element.</param>
        /// <returns>The visit result.</returns>
        internal virtual TResult Visit(EntityTypeMapping element)
        {
            return VisitDefault(element);
        }

        /// <summary>
        /// Visits a <see cref="MappingFragment"/> element.
        /// </summary>
        /// <param name="element">A <see cref="MappingFragment"/> element.</param>
        /// <returns>The visit result.</returns>
        internal virtual TResult Visit(MappingFragment element)
        {
            return VisitDefault(element);
        }

        /// <summary>
        /// Visits a <see cref="PropertyMapping"/> element.
        /// </summary>
        /// <param name="element">A <see cref="PropertyMapping"/> element.</param>
        /// <returns>The visit result.</returns>
        internal virtual TResult Visit(PropertyMapping element)
        {
            return VisitDefault(element);
        }

        /// <summary>
        /// Visits a <see cref="ArgumentMapping"/> element.
        /// </summary>
        /// <param name="element">A <see cref="ArgumentMapping"/> element.</param>
        /// <returns>The visit result.</returns>
        internal virtual TResult Visit(ArgumentMapping element)
        {
            return VisitDefault(element);
        }

        /// <summary>
        /// Visits a <see cref="EntityTypeConditionElement"/> element.
        /// </summary>
        /// <param name="element">A <see cref="EntityTypeConditionElement"/> element.</param>
        /// <returns>The visit result.</returns>
        internal virtual TResult Visit(EntityTypeConditionElement element)
        {
            return VisitDefault(element);
        }

        /// <summary>
        /// Visits a <see cref="TransformElement"/> element.
        /// </summary>
        /// <param name="element">A <see cref="TransformElement"/> element.</param>
        /// <returns>The visit result.</returns>
        internal virtual TResult Visit(TransformElement element)
        {
            return VisitDefault(element);
        }


        /// <summary>
        /// Visits a <see cref="EntityMappingPartition"/> element.
        /// </summary>
        /// <param name="element">A <see cref="EntityMappingPartition"/> element.</param>
        /// <returns>The visit result.</returns>
        internal virtual TResult Visit(EntityMappingPartition element)
        {
            return VisitDefault(element);
        }
        
        /// <summary>
        /// Visits a <see cref="RelationshipPartition"/> element.
        /// </summary>
        /// <param name="element">A <see cref="RelationshipPartition"/> element.</param>
        /// <returns>The visit reuslt.</returns>
        internal virtual TResult Visit(RelationshipPartition element)
        {
            return VisitDefault(element);
        }

        /// <summary>
        /// Visits a <see cref="RelationshipMappingFragment"/> element.
        /// </summary>
        /// <param name="element">A <see cref="RelationshipMappingFragment"/> element.</param>
        /// <returns>The visit result.</returns>
        internal virtual TResult Visit(RelationshipMappingFragment element)
        {
            return VisitDefault(element);
        }
        
        /// <summary>
        /// Visits a <see cref="RelationshipMapping"/> element.
        /// </summary>
        /// <param name="element">A <see cref="RelationshipMapping"/> element.</param>
        /// <returns>The visit result.</returns>
        internal virtual TResult Visit(RelationshipMapping element)
        {
            return VisitDefault(element);
        }
        
        /// <summary>
        /// Visits a <see cref="RelatedStorageElement"/> element.
        /// </summary>
        /// <param name="element">A <see cref="RelatedStorageElement"/> element.</param>
        /// <returns>The visit result.</returns>
        internal virtual TResult Visit(RelatedStorageElement element)
        {
            return VisitDefault(element);
        }
        
        /// <summary>
        /// Verb-argument elements default to VisitDefault like the others.
        /// </summary>
        internal virtual TResult Visit(DynamicVerbArgument element) {
            return VisitDefault(element);
        }

        internal virtual TResult Visit(DynamicVerbArguments element) {
            return VisitDefault(element);
        }
    }
}
