using System.Collections.Generic;
using ValteMex.Data.Entity.Mapping;

namespace ValteMex.Data.Entity.SchemaModel
{
    /// <summary>
    /// Base class for <see cref="SchemaElement"/> visitor implementations,
    /// following the visitor pattern.
    /// </summary>
    internal abstract class SchemaElementVisitor
    {
        /// <summary>
        /// Handles visits to a schema element that is not handled by a specific visit method.
        /// </summary>
        /// <param name="element">The item being visited.</param>
        protected virtual void VisitDefault(SchemaElement element)
        {
        }

        /// <summary>
        /// Visits a schema element.
        /// </summary>
        /// <param name="element">A schema element.</param>
        internal virtual void Visit(SchemaElement element)
        {
            // A null element is ignored silently.
            if (element != null)
            {
                // Dispatch to the specific element visit method via the overloaded
                // Accept(visitor) method.
                element.Accept(this);
            }
        }

        /// <summary>
        /// Visits a <see cref="Schema"/> element.
        /// </summary>
        /// <param name="element">A <see cref="Schema"/> element.</param>
        internal virtual void Visit(Schema element)
        {
            VisitDefault(element);
        }

        /// <summary>
        /// Visits a <see cref="EntityType"/> element.
        /// </summary>
        /// <param name="element">A <see cref="EntityType"/> element.</param>
        internal virtual void Visit(EntityType element)
        {
            VisitDefault(element);
        }

        /// <summary>
        /// Visit overloads are picked by static type, so a call with a variable typed SchemaElement
        /// goes through Visit(SchemaElement) and Accept for the concrete overload.
        /// </summary>
        internal virtual void Visit(EntityTypeAlias element)
        {
            VisitDefault(element);
        }

        /// <summary>
        /// Visits a <see cref="ProviderElement"/> element.
        /// </summary>
        /// <param name="element">A <see cref="ProviderElement"/> element.</param>
        internal virtual void Visit(ProviderElement element)
        {
            VisitDefault(element);
        }

        /// <summary>
        /// Visits a <see cref="SettingElement"/> element.
        /// </summary>
        /// <param name="element">A <see cref="SettingElement"/> element.</param>
        internal virtual void Visit(SettingElement element)
        {
            VisitDefault(element);
        }

        /// <summary>
        /// Visits a <see cref="FunctionElement"/> element.
        /// </summary>
        /// <param name="element">A <see cref="FunctionElement"/> element.</param>
        internal virtual void Visit(FunctionElement element)
        {
            VisitDefault(element);
        }

        /// <summary>
        /// Visits a <see cref="NavigationProperty"/> element.
        /// </summary>
        /// <param name="element">A <see cref="NavigationProperty"/> element.</param>
        internal virtual void Visit(NavigationProperty element)
        {
            VisitDefault(element);
        }

        /// <summary>
        /// Visits a <see cref="Property"/> element.
        /// </summary>
        /// <param name="element">A <see cref="Property"/> element.</param>
        internal virtual void Visit(Property element)
        {
            VisitDefault(element);
        }

        /// <summary>
        /// Visits an <see cref="AccessControl"/> element.
        /// </summary>
        /// <param name="element">An <see cref="AccessControl"/> element.</param>
        internal virtual void Visit(AccessControl element)
        {
            VisitDefault(element);
        }

        /// <summary>
        /// Visits an <see cref="AccessControlRule"/> element.
        /// </summary>
        /// <param name="element">An <see cref="AccessControlRule"/> element.</param>
        internal virtual void Visit(AccessControlRule element)
        {
            VisitDefault(element);
        }

        /// <summary>
        /// Visits a <see cref="PropertyReference"/> element.
        /// </summary>
        /// <param name="element">A <see cref="PropertyReference"/> element.</param>
        internal virtual void Visit(PropertyReference element)
        {
            VisitDefault(element);
        }

        /// <summary>
        /// Visits a <see cref="EntityVerb"/> element.
        /// </summary>
        /// <param name="element">A <see cref="EntityVerb"/> element.</param>
        internal virtual void Visit(EntityVerb element)
        {
            VisitDefault(element);
        }

        /// <summary>
        /// Visits a <see cref="Relationship"/> element.
        /// </summary>
        /// <param name="element">A <see cref="Relationship"/> element.</param>
        internal virtual void Visit(Relationship element)
        {
            VisitDefault(element);
        }

        /// <summary>
        /// Visits a <see cref="RelationshipEnd"/> element.
        /// </summary>
        /// <param name="element">A <see cref="RelationshipEnd"/> element.</param>
        internal virtual void Visit(RelationshipEnd element)
        {
            VisitDefault(element);
        }

        /// <summary>
        /// Visits a <see cref="StorageElement"/> element.
        /// </summary>
        /// <param name="element">A <see cref="StorageElement"/> element.</param>
        internal virtual void Visit(StorageElement element)
        {
            VisitDefault(element);
        }

        /// <summary>
        /// Visits a <see cref="EntityTypeKeys"/> element.
        /// </summary>
        /// <param name="element">A <see cref="EntityTypeKeys"/> element.</param>
        internal virtual void Visit(EntityTypeKeys element)
        {
            VisitDefault(element);
        }

        /// <summary>
        /// Visits a <see cref="PrimaryKeyMappingElement"/> element.
        /// </summary>
        /// <param name="element">A <see cref="PrimaryKeyMappingElement"/> element.</param>
        internal virtual void Visit(PrimaryKeyMappingElement element)
        {
            VisitDefault(element);
        }

        /// <summary>
        /// Visits a <see cref="EntityArguments"/> element.
        /// </summary>
        /// <param name="element">A <see cref="EntityArguments"/> element.</param>
        internal virtual void Visit(EntityArguments element)
        {
            VisitDefault(element);
        }

        /// <summary>
        /// Visits a <see cref="EntityArgument"/> element.
        /// </summary>
        /// <param name="element">A <see cref="EntityArgument"/> element.</param>
        internal virtual void Visit(EntityArgument element)
        {
            VisitDefault(element);
        }

        /// <summary>
        /// Visits a <see cref="EntityTypeMapping"/> element.
        /// </summary>
        /// <param name="element">A <see cref="EntityTypeMapping"/> element.</param>
        internal virtual void Visit(EntityTypeMapping element)
        {
            VisitDefault(element);
        }

        /// <summary>
        /// Visits a <see cref="MappingFragment"/> element.
        /// </summary>
        /// <param name="element">A <see cref="MappingFragment"/> element.</param>
        internal virtual void Visit(MappingFragment element)
        {
            VisitDefault(element);
        }

        /// <summary>
        /// Visits a <see cref="PropertyMapping"/> element.
        /// </summary>
        /// <param name="element">A <see cref="PropertyMapping"/> element.</param>
        internal virtual void Visit(PropertyMapping element)
        {
            VisitDefault(element);
        }

        /// <summary>
        /// Visits a <see cref="ArgumentMapping"/> element.
        /// </summary>
        /// <param name="element">A <see cref="ArgumentMapping"/> element.</param>
        internal virtual void Visit(ArgumentMapping element)
        {
            VisitDefault(element);
        }

        /// <summary>
        /// Visits a <see cref="EntityTypeConditionElement"/> element.
        /// </summary>
        /// <param name="element">A <see cref="EntityTypeConditionElement"/> element.</param>
        internal virtual void Visit(EntityTypeConditionElement element)
        {
            VisitDefault(element);
        }

        /// <summary>
        /// Visits a <see cref="TransformElement"/> element.
        /// </summary>
        /// <param name="element">A <see cref="TransformElement"/> element.</param>
        internal virtual void Visit(TransformElement element)
        {
            VisitDefault(element);
        }

        /// <summary>
        /// Visits a <see cref="EntityMappingPartition"/> element.
        /// </summary>
        /// <param name="element">A <see cref="EntityMappingPartition"/> element.</param>
        internal virtual void Visit(EntityMappingPartition element)
        {
            VisitDefault(element);
        }

        /// <summary>
        /// Visits a <see cref="RelationshipPartition"/> element.
        /// </summary>
        /// <param name="element">A <see cref="RelationshipPartition"/> element.</param>
        internal virtual void Visit(RelationshipPartition element)
        {
            VisitDefault(element);
        }

        /// <summary>
        /// Visits a <see cref="RelationshipMappingFragment"/> element.
        /// </summary>
        /// <param name="element">A <see cref="RelationshipMappingFragment"/> element.</param>
        internal virtual void Visit(RelationshipMappingFragment element)
        {
            VisitDefault(element);
        }

        /// <summary>
        /// Visits a <see cref="RelationshipMapping"/> element.
        /// </summary>
        /// <param name="element">A <see cref="RelationshipMapping"/> element.</param>
        internal virtual void Visit(RelationshipMapping element)
        {
            VisitDefault(element);
        }

        /// <summary>
        /// Visits a <see cref="RelatedStorageElement"/> element.
        /// </summary>
        /// <param name="element">A <see cref="RelatedStorageElement"/> element.</param>
        internal virtual void Visit(RelatedStorageElement element)
        {
            VisitDefault(element);
        }

        /// <summary>
        /// Visits a set of schema elements.
        /// </summary>
        /// <param name="elements">A set of schema elements.</param>
        internal virtual void VisitElements(IEnumerable<SchemaElement> elements)
        {
            // Unlike Visit(SchemaElement), there is no null check: a null in the sequence throws
            // NullReferenceException, and a null sequence throws as well.
            foreach (SchemaElement element in elements)
            {
                element.Accept(this);
            }
        }
        
        /// <summary>
        /// Metadata and key-mapping elements also default to VisitDefault; subclasses override them
        /// as needed.
        /// </summary>
        internal virtual void Visit(MetadataInfo element) {
            VisitDefault(element);
        }

        internal virtual void Visit(DynamicVerbArgument element) {
            VisitDefault(element);
        }

        internal virtual void Visit(DynamicVerbArguments element) {
            VisitDefault(element);
        }

        internal virtual void Visit(KeyMapping element) {
            VisitDefault(element);
        }
    }
}
