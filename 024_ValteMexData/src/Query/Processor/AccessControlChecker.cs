/*
 * Enforces read permission on a parsed query as a preprocessing step. Process walks the statement
 * as a visitor and checks each source entity, plain property reference and navigation chain it
 * meets against the injected resolver. The first item whose resolved access is not exactly Read
 * aborts the walk with an AccessDeniedException. Otherwise the statement comes back unchanged. The
 * pre- and postcondition hooks do nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.Data.Entity.SchemaModel;
using ValteMex.Data.SWQL.AST;

namespace ValteMex.Data.Query.Processor
{
	internal class AccessControlChecker : DefaultSwqlExpressionVisitor, IPreProcessorStep
	{		
		private readonly IAccessControlResolver accessControlResolver;

		public AccessControlChecker(IAccessControlResolver accessControlResolver)
		{
			// The resolver is consulted for every check, so it is required up front rather than
			// tested at each call.
			if (accessControlResolver == null) throw new ArgumentNullException("accessControlResolver");

			this.accessControlResolver = accessControlResolver;
		}

        public void CheckPreConditions(SelectStatement processedStatement)
        { }

        public SelectStatement Process(SelectStatement statement, PreProcessorState state)
        {
            if (statement == null) throw new ArgumentNullException("statement");
            // Checks happen only as a side effect of the visit. A denial surfaces here as an
            // exception; otherwise the same instance is returned untouched.
            statement.Accept(this);
            return statement;
        }

        public void CheckPostConditions(SelectStatement processedStatement)
        { }

        internal override void Visit(EntityExpression entityExpression)
		{
            // Base traversal runs before this node's own check.
            base.Visit(entityExpression);
            // A navigation reference takes precedence, so a plain property is checked only when no
            // navigation reference is present.
            if (entityExpression.NavigationPropertyRef != null)
            {
                CheckNavigationProperty(entityExpression, entityExpression.NavigationPropertyRef);
            }
            else if (entityExpression.PropertyRef != null)
			{
				CheckProperty(entityExpression.PropertyRef.Parent.Entity, entityExpression.PropertyRef.Property);
			}
		}

		internal override void Visit(SourceExpression source)
		{
			base.Visit(source);
			var entityReference = source.EntityRef;
			if (entityReference != null)
				CheckEntity(entityReference.Entity);
		}

		private void CheckNavigationProperty(EntityExpression entityExpression, NavigationPropertyRef navigationPropertyRef)
		{
            var entityRef = navigationPropertyRef.Parent;
            // A null parent or entity means there is nothing to check, so the reference is skipped
            // silently rather than treated as denied.
            if (entityRef == null)
                return;

            var sourceEntity = entityRef.Entity;
            if (sourceEntity == null)
                return;

            var lastEntityType = CheckNavigationProperty(sourceEntity, navigationPropertyRef.NavigationProperties);
			if (lastEntityType == null) return;

            // Last property in the chain is our target -> check read right for it
			var targetProperty = lastEntityType.GetProperty(entityExpression.Member, true);
			// If the member is not found, targetProperty is null and CheckProperty returns without
			// checking.
			CheckProperty(lastEntityType,targetProperty);
		}

        /// <summary>
        /// Walks the chain recursively. Each step checks the property on the current entity, then
        /// the entity it leads to, and recurses on the rest. For entity E with chain [A, B]: check
        /// E.A, check T1 (A's target), check T1.B, check T2 (B's target), and the empty remainder
        /// returns T2. An empty chain returns sourceEntity itself.
        /// </summary>
        private EntityType CheckNavigationProperty(EntityType sourceEntity, IEnumerable<NavigationProperty> navigationProperties)
        {
            var property = navigationProperties.FirstOrDefault();
            if (property == null)
            {
                return sourceEntity;
            }

            // Check ability to access Nav. Property on source entity
            CheckProperty(sourceEntity, property);
            var entityType = property.TargetEntityType;

            // Check ability to Entity in which we are navigating
            CheckEntity(entityType);
            return CheckNavigationProperty(entityType, navigationProperties.Skip(1));
        }

		private void CheckProperty(EntityType entityType, IProperty property)
		{
			if (entityType == null || property == null) return;
			// Access counts as granted only when the resolver returns exactly Read; any other
			// returned value throws.
			if (accessControlResolver.ResolveAccess(property, AccessControlOperations.Read) != AccessControlOperations.Read)
				throw CreateAccessDeniedException(String.Format("Access to {0}.{1} denied.", entityType.FullName, property.Identity));
		}

		private void CheckEntity(EntityType entityType)
		{
			if (entityType == null) return;
			// The cast makes the call bind to the IEntityType parameter type of ResolveAccess.
			if (accessControlResolver.ResolveAccess((IEntityType)entityType, AccessControlOperations.Read) != AccessControlOperations.Read)
				throw CreateAccessDeniedException(String.Format("Access to {0} denied.", entityType.FullName));
		}

		private static Exception CreateAccessDeniedException(string message)
		{
			return new AccessDeniedException(message);
		}
	}
}
