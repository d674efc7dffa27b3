using System;
using System.Linq.Expressions;
using ValteMex.InformationService.Linq.Core;
using ValteMex.InformationService.Linq.ExpressionDefinition;
using ValteMex.InformationService.Linq.SWQL;


namespace ValteMex.InformationService.Linq.Helpers
{
    /// <summary>
    /// Detect entity types in query
    /// </summary>
    internal class EntityTypeDetector : SwqlTreeVisitor
    {
        private readonly BaseQueryProvider instanceOfProvider;
        
        /// <summary>
        /// Initializes a new instance of the <see cref="EntityTypeDetector"/> class.
        /// </summary>
        public EntityTypeDetector(BaseQueryProvider queryProvider)
        {
            instanceOfProvider = queryProvider;
        }

        /// <summary>
        /// Visits the specified member.
        /// </summary>
        /// <param name="node">The node.</param>
        /// <returns></returns>
        protected override Expression VisitMember(MemberExpression node)
        {
            // Only members declared on named types are considered, so members of anonymous
            // projections are never recorded.
            if(!TypeHelper.IsUnknownType(node.Member.DeclaringType)
                && Attribute.GetCustomAttribute(node.Type, typeof(EntityAttribute)) != null
                && !instanceOfProvider.LoadedProperties.Contains(node.Type))
            {
                instanceOfProvider.LoadedProperties.Add(node.Type);
            }
            return base.VisitMember(node);
        }
    }
}
