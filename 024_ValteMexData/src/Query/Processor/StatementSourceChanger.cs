/*
 * Copies a parsed select statement while pointing one source at a different entity name.
 * ChangeSource checks its arguments and runs a new instance over the tree. Visit(SourceExpression)
 * raises the inSource flag for the source whose EntityRef matches, so entity expressions copied
 * beneath it are rebuilt with the replacement name. The flag is cleared when that source is done.
 * Join tags naming the found entity are renamed the same way, and when the drop flag is set,
 * order-by, union and XML return clauses come back as null instead of copies.
 */
using ValteMex.Data.Query.Swql;
using ValteMex.Data.SWQL;
using ValteMex.Data.SWQL.AST;

using System;
using System.Linq;

namespace ValteMex.Data.Query.Processor
{
    internal class StatementSourceChanger : ParseTreeDuplicatorNoState
    {
        /// <summary>
        /// The source whose EntityRef matches this one has its entity expression replaced; its
        /// Entity.Identity also decides which join tags are renamed.
        /// </summary>
        private EntityRef findEntityRef;
        private string replacementEntityName;
        /// <summary>
        /// When true, Visit returns null for order-by, union and XML return clauses instead of
        /// copying them.
        /// </summary>
        private readonly bool dropUnionsOrderByAndReturn;
        /// <summary>
        /// The one source whose copy gets BaseEntityExpansionRequired set to false; every other
        /// source keeps its own flag.
        /// </summary>
        private readonly SourceExpression turnOffBaseEntityExpansionRequiredFor;
        /// <summary>
        /// True only while the matching source's expression is being copied; read by
        /// Visit(EntityExpression).
        /// </summary>
        private bool inSource;
        #region Construction
        private StatementSourceChanger(EntityRef findEntityRef, string replacementEntityName, bool dropUnionsOrderByAndReturn, SourceExpression turnOffBaseEntityExpansionRequiredFor)
        {
            this.findEntityRef = findEntityRef;
            this.replacementEntityName = replacementEntityName;
            this.dropUnionsOrderByAndReturn = dropUnionsOrderByAndReturn;
            this.turnOffBaseEntityExpansionRequiredFor = turnOffBaseEntityExpansionRequiredFor;
        }
        #endregion

        #region Main Entry Point(s)

        /// <summary>
        /// Rejects a null statement, entity ref or replacement name with ArgumentNullException;
        /// each call builds its own instance, so inSource never carries over between calls.
        /// </summary>
        internal static SelectStatement ChangeSource(SelectStatement selectStatement, EntityRef findEntityRef, string replacementEntityName, bool dropUnions, SourceExpression turnOffBaseEntityExpansionRequiredFor)
        {
            if (selectStatement == null)
            {
                throw new ArgumentNullException("selectStatement");
            }
            if (findEntityRef == null)
            {
                throw new ArgumentNullException("findEntityRef");
            }
            if (replacementEntityName == null)
            {
                throw new ArgumentNullException("replacementEntityName");
            }

            StatementSourceChanger duplicator = new StatementSourceChanger(findEntityRef, replacementEntityName, dropUnions, turnOffBaseEntityExpansionRequiredFor);
            return (SelectStatement) selectStatement.Accept<SwqlExpression>(duplicator);
        }

        #endregion

        internal override SwqlExpression Visit(SourceExpression source)
        {
            try
            {
                // Assigned on every source, not only the matching one, so visiting a non-matching
                // source leaves the flag false.
                inSource = source.EntityRef == findEntityRef;

                // The copy is built with source.Alias, so a source without an alias is rejected.
                if (!source.AliasDefined)
                {
                    throw new ArgumentException("Expected Alias to be defined on the source expression");
                }

                var baseEntityExpansionRequired = source.BaseEntityExpansionRequired;
                if (turnOffBaseEntityExpansionRequiredFor == source)
                {
                    baseEntityExpansionRequired = false;
                }

                // Arguments are copied through this same visitor; a null argument list stays null.
                var arguments = source.Arguments != null ? source.Arguments.Select(DuplicateArgument) : null;
                return new SourceExpression(source.Expression.Accept<SwqlExpression>(this), source.Alias, arguments, baseEntityExpansionRequired);
            }
            finally
            {
                // Cleared in finally so a throw from the alias check or from the copy cannot leave
                // later entity expressions being renamed.
                inSource = false;
            }
        }

        internal override SwqlExpression Visit(EntityExpression entityExpression)
        {
            EntityExpression newEntityExpression = (EntityExpression) base.Visit(entityExpression);

            // The base copy is still made first, then discarded and replaced by an entity
            // expression that carries only the replacement name.
            if (inSource)
            {
                newEntityExpression = new EntityExpression(new QualifiedName(replacementEntityName));
            }

            return newEntityExpression;
        }

        internal override SwqlExpression Visit(OrderByClause orderBy)
        {
            if (dropUnionsOrderByAndReturn)
            {
                return null;
            }

            return base.Visit(orderBy);
        }

        internal override SwqlExpression Visit(UnionClause unionClause)
        {
            if (dropUnionsOrderByAndReturn)
            {
                return null;
            }

            return base.Visit(unionClause);
        }

        internal override SwqlExpression Visit(XmlReturnClause xmlReturn)
        {
            if (dropUnionsOrderByAndReturn)
            {
                return null;
            }

            return base.Visit(xmlReturn);
        }

        internal override SwqlExpression Visit(JoinClause joinClause)
        {
            JoinClause newJoinClause = (JoinClause) base.Visit(joinClause);

            // Tags are compared case-insensitively, so a tag "orders" matches an identity
            // "Orders"; a matching join is rebuilt with the replacement name as its tag and the
            // rest of the copied clause unchanged.
            if(newJoinClause.Tag.Equals(findEntityRef.Entity.Identity, StringComparison.OrdinalIgnoreCase))
            {
                newJoinClause = new JoinClause(newJoinClause.Source, newJoinClause.Type, newJoinClause.OnFragment, replacementEntityName);
            }

            return newJoinClause;
        }

        private ParameterValueExpression DuplicateArgument(ParameterValueExpression arg)
        {
            // The as cast yields null if the visitor returns something other than a parameter
            // value expression.
            return arg.Accept<SwqlExpression>(this) as ParameterValueExpression;
        }
    }
}
