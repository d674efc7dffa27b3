/*
 * Collects the entity expressions in a SWQL expression tree that carry a navigation property
 * reference, skipping subquery navigation references. The constructor is private, so
 * FindNavigationProperties is the entry point: it runs a fresh visitor over the root and returns
 * the list that visitor filled.
 */
using System;
using System.Collections.Generic;
using ValteMex.Data.SWQL.AST;

namespace ValteMex.Data.Query.Processor;

internal class NavigationPropertyFinder : DefaultSwqlExpressionVisitor
{
    private readonly List<EntityExpression> navigationProperties = new List<EntityExpression>();

    private NavigationPropertyFinder() { }

    internal List<EntityExpression> NavigationProperties => this.navigationProperties;

    internal static List<EntityExpression> FindNavigationProperties(SwqlExpression root)
    {
        if (root == null)
            throw new ArgumentNullException(nameof(root));

        var visitor = new NavigationPropertyFinder();
        root.Accept(visitor);

        return visitor.NavigationProperties;
    }

    internal override void Visit(EntityExpression entity)
    {
        if (entity.NavigationPropertyRef != null && entity.NavigationPropertyRef is not SubqueryNavigationPropertyRef)
            this.navigationProperties.Add(entity);
    }

    /// <summary>
    /// The empty body replaces the base handling of select statements, so entity expressions inside
    /// a nested select are not collected.
    /// </summary>
    internal override void Visit(SelectStatement statement) { }
}
