/*
 * Rewrites a SELECT parse tree so that each reference to an entity's Uri property becomes a string
 * built from a prefix and the entity's key values. Equality and IN comparisons involving URI-typed
 * values become UriEquals(a, b) = 1 conditions. The tree is duplicated during the walk, and each
 * nested SELECT is handled by its own expander with the matching sub-query state. If any Uri
 * property was replaced, Process duplicates the result once more without state and sets Restart on
 * the preprocessor state. Entity references inside FROM sources are left as they are.
 */
using ValteMex.Data.Query.Swql;
using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.Data.Entity.SchemaModel;
using ValteMex.Data.SWQL.AST;
using ValteMex.Data.Utility;

namespace ValteMex.Data.Query.Processor
{
     // Expands all URI references into the associated pseudo string, i.e.:
    /// <remarks>URI              --> 'swis://./ValteMex Orion/Orion.Nodes/NodeID=' + EscapeSWISUriValue(NodeID)</remarks>
    /// <remarks>NodeProps, URI    --> NodeProps, 'swis://./ValteMex Orion/Orion.Nodes/NodeID=' + EscapeSWISUriValue(NodeProps.NodeID)</remarks>
    // Additionally it replaces expressions composed of a URI and a string into 'UriEquals(a, b)' function calls
    internal class UriPropertyExpander : ParseTreeDuplicator, IPreProcessorStep
    {
        private readonly Schema schema;
        /// <summary>
        /// True while inside the outermost statement; a SELECT met while it is set is treated as a
        /// sub-query.
        /// </summary>
        private bool processingSelect;
        /// <summary>
        /// True while inside a FROM source, where entity expressions are neither expanded nor
        /// normalized.
        /// </summary>
        private bool processingSource;
        /// <summary>
        /// Set once any Uri property was expanded, here or in a sub-query expander.
        /// </summary>
        private bool didReplaceUriProperty;
        private readonly PreProcessorState state;

        internal UriPropertyExpander(PreProcessorState state, Schema schema)
        {
            if (state == null) throw new ArgumentNullException("state");
            if (schema == null) throw new ArgumentNullException("schema");

            this.state = state;
            this.schema = schema;
        }

        public SelectStatement Process(SelectStatement select)
        {
            if (select == null) throw new ArgumentNullException("select");

            SelectStatement result = (SelectStatement)select.Accept(this);

            // Only when a replacement happened does the result get the extra stateless duplication
            // and the Restart flag; otherwise the first duplicate is returned as is.
            if (didReplaceUriProperty)
            {
                ParseTreeDuplicatorNoState duplicator = new ParseTreeDuplicatorNoState();
                result = result.Accept(duplicator) as SelectStatement;
                state.Restart = true;
            }
            return result;
        }

        internal override SwqlExpression Visit(SelectStatement statement)
        {
            if (processingSelect)
            {
                // Sub-query state is looked up by the statement's Tag, and the sub-expander's
                // replacement flag is carried up to this one.
                PreProcessorState subState = state.SubQueries[statement.Tag];
                UriPropertyExpander subQueryExpander = new UriPropertyExpander(subState, schema);
                SelectStatement result = (SelectStatement)statement.Accept(subQueryExpander);
                if (subQueryExpander.didReplaceUriProperty)
                {
                    didReplaceUriProperty = true;
                }
                return result;
            }
            else
            {
                // The finally block resets the flag even if visiting throws, so a later Process
                // call starts at the top level again.
                processingSelect = true;
                try
                {
                    return base.Visit(statement);
                }
                finally
                {
                    processingSelect = false;
                }
            }
        }

        internal override SwqlExpression Visit(SourceExpression sourceExpression)
        {
            try
            {
                processingSource = true;
                return base.Visit(sourceExpression);
            }
            finally
            {
                processingSource = false;
            }
        }

        internal override SwqlExpression Visit(BinaryExpression binary)
        {
            if (binary.ExpressionKind == ExpressionKind.Equal)
            {
                // Both sides are visited first, so a Uri property on either side is already
                // expanded inside UriEquals.
                if (IsUriType(binary.Left) || IsUriType(binary.Right))
                {
                    return MakeUriEqualsExpression(binary.Left.Accept(this), binary.Right.Accept(this));
                }
            }
            // IN over a literal list becomes an OR chain: x IN ('a','b') gives UriEquals(x,'a') =
            // 1 OR UriEquals(x,'b') = 1. The left side is visited once and reused, and the list
            // items are used as they are.
            if (binary.ExpressionKind == ExpressionKind.In && IsUriType(binary.Left) && binary.Right.ExpressionKind == ExpressionKind.List)
            {
                ExpressionListExpression list = binary.Right as ExpressionListExpression;
                SwqlExpression left = binary.Left.Accept(this);
                SwqlExpression newExpression = null;
                foreach (SwqlExpression right in list.Expressions)
                {
                    SwqlExpression equalExpression = MakeUriEqualsExpression(left, right);
                    newExpression = (newExpression != null)
                                        ? new BinaryExpression(ExpressionKind.Or, newExpression, equalExpression)
                                        : equalExpression;
                }

                return newExpression;
            }
            return base.Visit(binary);
        }

        private SwqlExpression MakeUriEqualsExpression(SwqlExpression left, SwqlExpression right)
        {
            // The function result is compared with the integer constant 1 to form the condition.
            return new BinaryExpression(
                ExpressionKind.Equal,
                new FunctionCallExpression("UriEquals", left, right),
                new ConstantExpression(Data.SWQL.AST.ValueType.Int, "1")
                );
        }

        private static bool IsUriType(SwqlExpression expression)
        {
            // Only entity expressions with a resolved property whose type name maps to
            // TypeInformation.Uri count as URI-typed.
            var exp = expression as EntityExpression;
            PropertyRef propertyRef = (exp != null) ? exp.PropertyRef : null;
            return (propertyRef != null) &&
                   (propertyRef.Property != null) &&
                   (TypeHelper.GetDataType(propertyRef.Property.TypeName) == TypeInformation.Uri);
        }

        internal override SwqlExpression Visit(EntityExpression entityExpression)
        {
            // The child is visited and duplicated first; the checks below work on the copy.
            EntityExpression newExpression = base.Visit(entityExpression) as EntityExpression;
            // Expands only a resolved property named Uri (in any case) that is outside FROM
            // sources and is not a sub-query column.
            if (!processingSource && newExpression.PropertyRef != null && newExpression.PropertyRef.Property != null && !(newExpression.PropertyRef is SubQueryPropertyRef) &&
                newExpression.PropertyRef.Property.Name.Equals("Uri", StringComparison.OrdinalIgnoreCase))
            {
                var keys = GetAllKeys(newExpression.PropertyRef.Parent.Entity);
                // An entity with no keys on itself or on any base type keeps its plain Uri
                // reference.
                if (!keys.Any()) return newExpression;

                Relationship rel = newExpression.PropertyRef.Parent.Entity.HostRelationship;

                List<object > args = new List<object>();
                if (rel == null)
                {
                    args.Add("swis://./" + QueryExecutionContext.Current.EndpointName + "/" + newExpression.PropertyRef.Property.Parent.FullName);
                }
                else
                {
                    // With a host relationship the prefix is the host entity's own Uri, reached
                    // through the alias and the navigation property, followed by /PropertyName.
                    // Keys mapped to the host as foreign keys are dropped from the list.
                    string alias = entityExpression.PropertyRef.Parent.Alias + "." + rel.Target.PropertyName;
                    args.Add(new EntityExpression(alias, "Uri"));
                    args.Add("/" + rel.Source.PropertyName);

                    keys = keys.Except(rel.Source.PrimaryKeyMappings.Select(pkm => pkm.ForeignKeyName));
                }

                bool isFirst = true;
                foreach (string key in keys)
                {

                    // The first key is joined with / and the rest with a comma, so keys A and B
                    // give /A= value ,B= value, where each value goes through EscapeSWISUriValue.
                    args.Add((isFirst ? "/" : ",") + key + "=");
                    // Keys are read through the alias written in the query, or through the
                    // resolved parent alias when none was written.
                    string sourceAlias = string.IsNullOrEmpty(entityExpression.Entity)
                                   ? entityExpression.PropertyRef.Parent.Alias
                                   : entityExpression.Entity;
                    EntityExpression expression = new EntityExpression(sourceAlias, key);
                    args.Add(new FunctionCallExpression("EscapeSWISUriValue", expression));

                    isFirst = false;
                }

                didReplaceUriProperty = true;
                return MakeStringConcatExpression(args);
            }

            // Unqualified references are rewritten with the parent alias and full name, keeping
            // the resolved property, navigation property and result type.
            if (!processingSource && newExpression.PropertyRef != null && newExpression.PropertyRef.Property != null && !(newExpression.EntityDefined))
            {
                // normalize entity expressions argument
                return new EntityExpression(newExpression.PropertyRef.Parent.Alias, 
                    newExpression.FullName){PropertyRef = newExpression.PropertyRef, NavigationPropertyRef = newExpression.NavigationPropertyRef, ResultType = newExpression.ResultType};
            }

            return newExpression;
        }

        private static IEnumerable<string> GetAllKeys(ValteMex.Data.Entity.SchemaModel.EntityType type)
        {
            if (type == null) return new string[0];

            // Keys of base types come first, and Union drops names repeated in a derived type.
            return GetAllKeys(type.BaseType).Union(type.Keys.Select(p=>p.Name));
        }

        /// <summary>
        /// Left-folds with Plus, so [a, b, c] gives (a + b) + c. The list is never empty here,
        /// because a prefix is always added first.
        /// </summary>
        private static SwqlExpression MakeStringConcatExpression(IList<object> expressions)
        {
            SwqlExpression first = MakeStringExpression(expressions[0]);
            for(int i=1;i<expressions.Count;i++)
            {
                first = new BinaryExpression(ExpressionKind.Plus, first, MakeStringExpression(expressions[i]));
            }
            return first;
        }

        private static SwqlExpression MakeStringExpression(object expression)
        {
            // Plain strings become string constants; anything else must already be a
            // SwqlExpression.
            if(expression is string)
            {
                return new ConstantExpression(Data.SWQL.AST.ValueType.String, (string) expression);
            }

            return (SwqlExpression) expression;
        }
    }
}
