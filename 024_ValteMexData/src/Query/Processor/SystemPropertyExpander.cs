/*
 * Rewrites a parsed SELECT statement so that system properties become ordinary query expressions.
 * As a duplicating visitor, it copies the tree and replaces references to Uri, InstanceType,
 * AncestorDisplayNames and AncestorDetailsUrls with string concatenations, CASE expressions or
 * SplitStringToArray calls built from keys, names and parent references. It also turns equality
 * and IN tests on Uri-typed properties into UriEquals calls, and turns IsA tests against a
 * constant type name into IN tests over that type and its derived types. Context flags track
 * whether the walk is inside the outer SELECT, a FROM source or a SplitStringToArray call. Nested
 * SELECTs get a fresh expander bound to that subquery's state. Any replacement is reported back
 * through Restart on the shared state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.Data.Entity;
using ValteMex.Data.Entity.Mapping;
using ValteMex.Data.Entity.SchemaModel;
using ValteMex.Data.Query.Expressions;
using ValteMex.Data.Query.Processor.PrePostConditions;
using ValteMex.Data.Query.Swql;
using ValteMex.Data.SWQL;
using ValteMex.Data.SWQL.AST;
using ValueType = ValteMex.Data.SWQL.ValueType;

namespace ValteMex.Data.Query.Processor
{
    using Utility;
    using QualifiedName = ValteMex.Data.SWQL.AST.QualifiedName;
    using BinaryExpression = ValteMex.Data.SWQL.AST.BinaryExpression;
    using ExpressionListExpression = ValteMex.Data.SWQL.AST.ExpressionListExpression;
    using UnaryExpression = ValteMex.Data.SWQL.AST.UnaryExpression;
    using SearchedCaseExpression = ValteMex.Data.SWQL.AST.SearchedCaseExpression;
    using UnaryOperator = ValteMex.Data.SWQL.UnaryOperator;
    using Constants = ValteMex.Data.Query.Expressions.Constants;

    internal class SystemPropertyExpander : ParseTreeDuplicator, IPreProcessorStep
    {

        #region Fields

        /// <summary>
        /// Used to resolve IsA type names and to find the entity or relationship mapping behind a
        /// generated Uri.
        /// </summary>
        private readonly ISchema schema;
        /// <summary>
        /// Used only to look up the data provider whose system identifier starts a generated Uri.
        /// </summary>
        private readonly IDataProviderCatalog catalog;
        /// <summary>
        /// Set while the outermost statement is being visited. Any SELECT met while it is set is a
        /// subquery and is handed to a separate expander.
        /// </summary>
        private bool processingSelect;
        /// <summary>
        /// While set, entity references inside a FROM source are cloned but never expanded.
        /// </summary>
        private bool processingSource;
        /// <summary>
        /// Set by each handler that actually produced a rewrite. It is also raised when a
        /// subquery's expander made one, so Process can react for the whole tree.
        /// </summary>
        private bool didReplaceProperty;
        /// <summary>
        /// True only while the arguments of a SplitStringToArray call are visited. An ancestor
        /// expansion found there stays a flat concatenation instead of being wrapped in a second
        /// split.
        /// </summary>
        private bool processingToArrayFunction;
        private PreProcessorState state;

        #endregion


        #region Constructors

        /// <summary>
        /// Used for the top-level step. The state is supplied later by Process.
        /// </summary>
        public SystemPropertyExpander(ISchema schema, IDataProviderCatalog catalog)
        {
            if (schema == null) throw new ArgumentNullException("schema");
            if (catalog == null) throw new ArgumentNullException("catalog");
            this.schema = schema;
            this.catalog = catalog;
        }

        /// <summary>
        /// Used for subqueries, whose visit starts at Visit(SelectStatement) without going through
        /// Process, so the subquery's state must be given here.
        /// </summary>
        private SystemPropertyExpander(PreProcessorState preProcessorState, ISchema schema, IDataProviderCatalog catalog) : this(schema, catalog)
        {
            if (preProcessorState == null) throw new ArgumentNullException("preProcessorState");
            this.state = preProcessorState;
        }

        #endregion


        #region Methods

        public void CheckPreConditions(SelectStatement processedStatement) { }

        /// <summary>
        /// Visits the statement once, producing a rewritten copy. When nothing was replaced, that
        /// copy is returned as is.
        /// </summary>
        public SelectStatement Process(SelectStatement select, PreProcessorState preProcessorState)
        {
            if (select == null) throw new ArgumentNullException("select");
            if (preProcessorState == null) throw new ArgumentNullException("preProcessorState");

            this.state = preProcessorState;

            var returnStatement = (SelectStatement)select.Accept(this);
            if (this.didReplaceProperty)
            {
                // After a replacement the rewritten tree is copied again by
                // ParseTreeDuplicatorNoState, and Restart is set on the shared state.
                returnStatement = returnStatement.Accept(new ParseTreeDuplicatorNoState()) as SelectStatement;
                this.state.Restart = true;
            }

            return returnStatement;
        }



        /// <summary>
        /// Only the two ancestor properties are checked. Uri and InstanceType references may
        /// legitimately survive, for example a Uri whose entity has AutogenerateUri off or has no
        /// keys.
        /// </summary>
        public void CheckPostConditions(SelectStatement processedStatement)
        {
            processedStatement.Accept(new PropertyIsNotReferenced("AncestorDisplayNames"));
            processedStatement.Accept(new PropertyIsNotReferenced("AncestorDetailsUrls"));
        }

        #endregion


        #region ParseTreeDuplicator

        internal override SwqlExpression Visit(SelectStatement statement)
        {
            if (this.processingSelect)
            {
                // The inner expander starts with all flags cleared and uses the subquery's own
                // state, looked up by the statement's tag. Its replacement flag is copied upward
                // so the outer Process sees it.
                var innerVisitor = new SystemPropertyExpander(this.state.SubQueries[statement.Tag], this.schema, this.catalog);
                SelectStatement result = (SelectStatement)statement.Accept(innerVisitor);
                if (innerVisitor.didReplaceProperty)
                {
                    this.didReplaceProperty = true;
                }
                return result;
            }
            else
            {
                this.processingSelect = true;
                try
                {
                    return base.Visit(statement);
                }
                finally
                {
                    // Reset in finally so a later Process call on this instance treats its
                    // statement as the outermost again.
                    this.processingSelect = false;
                }
            }
        }

        internal override SwqlExpression Visit(SourceExpression sourceExpression)
        {
            try
            {
                this.processingSource = true;
                return base.Visit(sourceExpression);
            }
            finally
            {
                // The flag is cleared rather than restored, so it covers only the source
                // expression being visited.
                this.processingSource = false;
            }
        }

        internal override SwqlExpression Visit(FunctionCallExpression function)
        {
            try
            {
                // Matched case-insensitively and set for this call's arguments only. A nested
                // function call clears it on its way out.
                this.processingToArrayFunction = function.FunctionName.Equals("SplitStringToArray", StringComparison.InvariantCultureIgnoreCase);
                return base.Visit(function);
            }
            finally
            {
                this.processingToArrayFunction = false;
            }
        }

        internal override SwqlExpression Visit(BinaryExpression binary)
        {
            // Both sides are visited first, which may expand a Uri property into a concatenation,
            // and are then compared as UriEquals(left, right) = 1, or <> 1 when negated.
            if (binary.ExpressionKind == ExpressionKind.Equal && (IsUriType(binary.Left) || IsUriType(binary.Right)))
            {
                return MakeUriEqualsExpression(binary.Left.Accept(this), binary.Right.Accept(this), binary.Negate);
            }

            // Only a literal list on the right is expanded; a subquery on the right falls through
            // to the default copy.
            if (binary.ExpressionKind == ExpressionKind.In && IsUriType(binary.Left) && binary.Right.ExpressionKind == ExpressionKind.List)
            {
                var rightList = (ExpressionListExpression) binary.Right;
                var left = binary.Left.Accept(this);
                SwqlExpression processedReplacement = null;
                // Negation follows De Morgan's rule. For example, x.Uri IN (a, b) becomes
                // UriEquals(x,a)=1 OR UriEquals(x,b)=1, while NOT IN becomes UriEquals(x,a)<>1 AND
                // UriEquals(x,b)<>1.
                var joinExpression = binary.Negate ? ExpressionKind.And : ExpressionKind.Or;

                // The left side is visited once and shared by every comparison, but list items are
                // used as given. An empty list leaves the result null.
                foreach (var item in rightList.Expressions)
                {
                    var uriEqualsExpression = MakeUriEqualsExpression(left, item, binary.Negate);
                    processedReplacement = processedReplacement == null ? uriEqualsExpression : new BinaryExpression(joinExpression, processedReplacement, uriEqualsExpression);
                }

                return processedReplacement;
            }

            if (binary.ExpressionKind == ExpressionKind.IsA && binary.Right.ExpressionKind == ExpressionKind.Constant)
            {
                string entityName = ((ConstantExpression) binary.Right).Value;
                IEntityType entityType;

                // An unknown type name is not an error here; the IsA expression is then copied
                // unchanged by the base visit.
                if (schema.GetEntity(entityName, out entityType))
                {
                    // right now, we're just using the defined type and all derived types... though we could limit to the set of types currently defined
                    var list = new ExpressionListExpression(
                        new[] {entityType}.Concat(entityType.GetDerivedTypes(true))
                        .Select(t => ConstantExpression.Make(ValueType.String, t.FullName)));

                    // The list holds the full names of the type itself followed by all derived
                    // types, so IsA 'T' becomes Left IN ('T', derived names...), keeping any
                    // negation.
                    return new BinaryExpression(ExpressionKind.In, binary.Left.Accept(this), list, binary.Negate);
                }
            }

            return base.Visit(binary);
        }

        private static SwqlExpression MakeUriEqualsExpression(SwqlExpression left, SwqlExpression right, bool negate)
        {
            return new BinaryExpression(negate ? ExpressionKind.NotEqual : ExpressionKind.Equal,
                                        new FunctionCallExpression("UriEquals", left, right),
                                        ConstantExpression.Make(ValueType.Int, "1"));
        }

        /// <summary>
        /// Only a resolved entity property reference counts. Its declared type name must map to the
        /// Uri data type; literals and function results never do.
        /// </summary>
        private static bool IsUriType(SwqlExpression expression)
        {
            var propertyRef = expression is EntityExpression ? ((EntityExpression) expression).PropertyRef : null;
            return propertyRef != null && propertyRef.Property != null && TypeHelper.GetDataType(propertyRef.Property.TypeName) == TypeInformation.Uri;
        }

        internal override SwqlExpression Visit(EntityExpression entityExpression)
        {
            // The checks below look at the clone, while the handlers also receive the original for
            // its qualifier and parent alias. Uri is tested first, and none of them apply inside a
            // FROM source.
            var clone = (EntityExpression)base.Visit(entityExpression);

            if (!processingSource && clone.PropertyRef != null && clone.PropertyRef.Property != null && !(clone.PropertyRef is SubQueryPropertyRef) && clone.PropertyRef.Property.Name.Equals("Uri", StringComparison.OrdinalIgnoreCase))
            {
                return HandleUriProperty(entityExpression, clone);
            }

            // InstanceType is expanded only for conceptual properties whose entity has
            // AutogenerateInstanceType set; other InstanceType properties are real columns.
            if (!processingSource && clone.PropertyRef != null && clone.PropertyRef.Kind == PropertyRefKind.ConceptualProperty && clone.PropertyRef.Parent.Entity.AutogenerateInstanceType && clone.PropertyRef.Property.Name.Equals("InstanceType", StringComparison.OrdinalIgnoreCase))
            {
                return HandleInstanceTypeProperty(entityExpression);
            }

            if (!processingSource && clone.PropertyRef != null && clone.PropertyRef.Property != null && !(clone.PropertyRef is SubQueryPropertyRef) && clone.PropertyRef.Property.Name.Equals("AncestorDisplayNames", StringComparison.OrdinalIgnoreCase))
            {
                return HandleAncestorDisplayNamesProperty(entityExpression, clone);
            }

            if (!processingSource && clone.PropertyRef != null && clone.PropertyRef.Property != null && !(clone.PropertyRef is SubQueryPropertyRef) && clone.PropertyRef.Property.Name.Equals("AncestorDetailsUrls", StringComparison.OrdinalIgnoreCase))
            {
                return HandleAncestorDetailsUrlsProperty(entityExpression, clone);
            }

            return clone;
        }

        /// <summary>
        /// The property becomes the constant full name of the entity. For an entity that has keys
        /// and is not the root entity, this becomes CASE WHEN firstKey IS NULL THEN NULL ELSE
        /// 'FullName' END, so rows without a value for that key get NULL rather than the type name.
        /// </summary>
        private SwqlExpression HandleInstanceTypeProperty(EntityExpression entityExpression)
        {
            this.didReplaceProperty = true;

            var entityRef = entityExpression.PropertyRef.Parent;
            SwqlExpression replacement = ConstantExpression.Make(ValueType.String, entityRef.Entity.FullName);
            var keys = entityRef.Entity.GetAllKeys().ToArray();
            // The root entity is compared by reference.
            if (keys.Length > 0 && entityRef != this.state.RootEntity)
            {
                // we do not need to add the property nor wrap in a case if this is the root entity
                var firstKeySorted = keys[0].Property;

                // The key needs a property ref on the entity ref so it is carried through the
                // query. An existing one is reused, and otherwise a new one is registered under
                // the key's name with matching alias and output name.
                PropertyRef newPropRef;
                // if we already have a property ref record, just use the key ref
                if (!entityRef.TryGetReferencedProperty(firstKeySorted, out newPropRef))
                {
                    // add key prop than add propertyref record
                    var propName = firstKeySorted.Name;
                    newPropRef = new PropertyRef(entityRef, firstKeySorted, entityRef.Entity.FullName + "." + propName)
                        {Alias = propName, OutputName = propName};
                    entityRef.PropertyRefs.Add(propName, newPropRef);
                }

                // The key reference uses the same qualifier as the original expression when one
                // was written, or the bare key name otherwise.
                var keyExpression = entityExpression.EntityDefined
                                        ? new EntityExpression(entityExpression.QualifiedEntity, firstKeySorted.Name, default(TypeInformation), default(ProcessingState), newPropRef)
                                        : new EntityExpression(new QualifiedName(firstKeySorted.Name), null, default(TypeInformation), default(ProcessingState), newPropRef);

                replacement = new SearchedCaseExpression(new List<WhenClause>
                                                            {
                                                                new WhenClause(new UnaryExpression(UnaryOperator.IsNull, keyExpression),
                                                                               ConstantExpression.Make(ValueType.NULL, "NULL"))
                                                            },
                                                 replacement);
            }

            return replacement;
        }

        /// <summary>
        /// Builds DetailsUrl, and for a hosted entity also the separator and the host's own
        /// AncestorDetailsUrls, reached through the relationship's target property on the parent
        /// alias. The chain therefore grows one level per host. The concatenation is then wrapped
        /// in SplitStringToArray unless it already sits inside such a call.
        /// </summary>
        private SwqlExpression HandleAncestorDetailsUrlsProperty(EntityExpression entityExpression, EntityExpression clone)
        {
            var rel = clone.PropertyRef.Parent.Entity.HostRelationship;
            var expressions = new List<object>
                                  {
                                      new EntityExpression(entityExpression.QualifiedEntity, "DetailsUrl")
                                  };
            if (rel != null)
            {
                expressions.Add(Constants.SplitStringToArrayFunctionSeparator);
                expressions.Add(new EntityExpression(new QualifiedName(
                                                         new QualifiedName(entityExpression.PropertyRef.Parent.Alias), rel.Target.PropertyName), "AncestorDetailsUrls"));
            }
            this.didReplaceProperty = true;

            return MakeStringConcatExpression(expressions, true);
        }

        /// <summary>
        /// Same construction as the details URLs, using DisplayName and the host's
        /// AncestorDisplayNames.
        /// </summary>
        private SwqlExpression HandleAncestorDisplayNamesProperty(EntityExpression entityExpression, EntityExpression clone)
        {
            var rel = clone.PropertyRef.Parent.Entity.HostRelationship;
            var expressions = new List<object> { new EntityExpression(entityExpression.QualifiedEntity, "DisplayName")};
            if (rel != null)
            {
                expressions.Add(Constants.SplitStringToArrayFunctionSeparator);
                expressions.Add(new EntityExpression(new QualifiedName(new QualifiedName(entityExpression.PropertyRef.Parent.Alias), rel.Target.PropertyName), "AncestorDisplayNames" ));
            }
            this.didReplaceProperty = true;

            return MakeStringConcatExpression(expressions, true);
        }

        private SwqlExpression HandleUriProperty(EntityExpression entityExpression, EntityExpression clone)
        {
            // Without AutogenerateUri the reference is left as is and no replacement is reported.
            if (!clone.PropertyRef.Parent.Entity.AutogenerateUri)
            {
                return clone;
            }

            var keys = GetAllKeys(clone.PropertyRef.Parent.Entity);
            if (!keys.Any())
            {
                // an entity without keys gets no generated Uri
                return clone;
            }

            var rel = clone.PropertyRef.Parent.Entity.HostRelationship;
            var expressions = new List<object>();
            if (rel == null)
            {
                var systemIdentifier = GetSystemIdentifier(clone.PropertyRef.Parent.Entity.Identity);
                // The endpoint name comes from the current query execution context, so the
                // generated prefix depends on where the query runs.
                expressions.Add("swis://" + systemIdentifier + "/" + QueryExecutionContext.Current.EndpointName + "/" + GetParentIdentity(clone));
            }
            else
            {
                expressions.Add(
                    new EntityExpression(new QualifiedName(new QualifiedName(entityExpression.PropertyRef.Parent.Alias), rel.Target.PropertyName),"Uri"));
                expressions.Add("/" + rel.Source.PropertyName);
                // Keys that are foreign keys to the host are dropped, since the host's Uri already
                // carries them. If every key is dropped, the Uri ends with the property name
                // segment.
                keys = keys.Except(rel.Source.PrimaryKeyMappings.Select(pkm => pkm.ForeignKeyName));
            }

            bool first = true;
            foreach (var key in keys)
            {
                // The first key segment starts with "/" and later ones with ",", giving
                // "/A=…,B=…".
                expressions.Add((first ? "/" : ",") + key + "=");
                var keyExpression = new EntityExpression(
                    new QualifiedName(string.IsNullOrEmpty(entityExpression.QualifiedEntity.FullName) ? entityExpression.PropertyRef.Parent.Alias : entityExpression.QualifiedEntity.FullName),
                    key);
                expressions.Add(new FunctionCallExpression("EscapeSWISUriValue", keyExpression));
                first = false;
            }
            this.didReplaceProperty = true;

            return MakeStringConcatExpression(expressions, false);
        }

        private static string GetParentIdentity(EntityExpression clone)
        {
            var entityExpression = clone.PropertyRef.Parent;
            //If the parent that came from InstanceType set it to resulting 'Type'
            if (entityExpression.Entity.AutogenerateInstanceType)
            {
                return entityExpression.Entity.Identity;
            }

            //Not a real property we are not expanding
            //Check what is the default value for the instance type
            var instanceTypeProperty = entityExpression.Entity.GetProperty("InstanceType", true);
            if (!string.IsNullOrEmpty(instanceTypeProperty?.DefaultValue))
            {
                return instanceTypeProperty.DefaultValue;
            }

            return entityExpression.Entity.Identity;
        }

        /// <summary>
        /// Finds the entity mapping, or failing that a relationship mapping of the same name, and
        /// throws EntitySchemaException when neither exists. The provider named by the first
        /// fragment of the first partition supplies the identifier.
        /// </summary>
        private string GetSystemIdentifier(string entity)
        {
            IEntityTypeMapping mapping;
            if (!schema.GetEntityMapping(entity, out mapping))
            {
                IRelationshipMapping relationshipMapping;
                if (!schema.GetRelationshipMapping(entity, out relationshipMapping))
                {
                    throw new EntitySchemaException(string.Format("Entity '{0}' is not mapped.", entity));
                }
                mapping = relationshipMapping;
            }

            IDataProvider provider;
            catalog.TryGetDataProvider(mapping.Partitions[0].MappingFragments[0].StorageEntityType.ProviderName, out provider);

            return provider.ProviderInfo.SystemIdentifier;
        }

        /// <summary>
        /// Walks up the base types, so base keys come before the type's own keys. Union drops
        /// duplicates while keeping first-seen order, and this order fixes the key order in
        /// generated Uris. A null type ends the recursion with no keys.
        /// </summary>
        private static IEnumerable<string> GetAllKeys(EntityType type)
        {
            if (type == null)
            {
                return new string[0];
            }

            return GetAllKeys(type.BaseType).Union(type.Keys.Select(p => p.Name));
        }

        /// <summary>
        /// Folds left with Plus, so items e0, e1, e2 become (e0 + e1) + e2, with plain strings
        /// turned into string constants. The list must hold at least one item; every caller adds
        /// one first.
        /// </summary>
        private SwqlExpression MakeStringConcatExpression(IList<object> expressions, bool useSplitStringToArray)
        {
            var result = MakeStringExpression(expressions[0]);
            for (int i = 1; i < expressions.Count; i++)
            {
                result = new BinaryExpression(ExpressionKind.Plus, result, MakeStringExpression(expressions[i]));
            }

            if (useSplitStringToArray && !processingToArrayFunction)
            {
                // For split results an empty string is appended before the whole concatenation is
                // passed to SplitStringToArray.
                result = new BinaryExpression(ExpressionKind.Plus, result, ConstantExpression.Make(ValueType.String, string.Empty));
                result = new FunctionCallExpression("SplitStringToArray", result);
            }
            return result;
        }

        /// <summary>
        /// Strings become string constants; anything else must already be a SwqlExpression,
        /// otherwise the cast throws.
        /// </summary>
        private static SwqlExpression MakeStringExpression(object expression)
        {
            string sExpression = expression as string;
            if (sExpression != null)
            {
                return ConstantExpression.Make(ValueType.String, sExpression);                
            }
            return (SwqlExpression)expression;
        }
        #endregion
    }
}
