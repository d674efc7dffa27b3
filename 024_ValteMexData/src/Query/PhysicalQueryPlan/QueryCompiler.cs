/*
 * Compiles a logical query plan tree into a tree of physical operators. Each Visit overload builds
 * the physical operator for one logical op and uses VisitNode to compile the children it needs.
 * Some patterns are fused or rewritten rather than mapped one to one. A selection directly over a
 * scan may be pushed into the provider. A projection over a grouping becomes a hash aggregation.
 * Joins become indexed operators when their condition breaks down into equality keys, and
 * nested-loop operators otherwise, with the side picked by storage weight. Instance state shared
 * across visits is the last seen selection condition and the selector-ordinal flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.Data.Query.Expressions;
using ValteMex.Data.Query.LogicalQueryPlan;
using ValteMex.Data.Query.Processor;
using ValteMex.Data.SWQL;
using ValteMex.Data.SWQL.AST;
using ValteMex.Data.Utility;
using ValteMex.Logging;
using BinaryExpression = ValteMex.Data.SWQL.AST.BinaryExpression;
using TypeHelper = ValteMex.Data.Utility.TypeHelper;
using FunctionProviderFinder = ValteMex.Data.Query.LogicalQueryPlan.FunctionProviderFinder;

namespace ValteMex.Data.Query.PhysicalQueryPlan
{
	/// <summary>
	/// A single instance carries mutable state through one tree walk. Subqueries get a fresh
	/// instance instead of reusing this one.
	/// </summary>
	internal sealed class QueryCompiler : OpVisitorOfT<OpBase>
	{
		private static readonly Log log = new Log();

		private readonly IDataProviderCatalog providerCatalog;

		private readonly IQueryStatisticsService statsService;

		/// <summary>
		/// Set to true by Compile and copied into each subquery compiler. Cleared for the rest of
		/// this instance once any projection is compiled.
		/// </summary>
		private bool applySelectorOrdinals;

		/// <summary>
		/// Written by Visit(SelectionOp) before its child is compiled and never reset. As a result,
		/// scans compiled later under a join can push down the part of it that belongs to their
		/// entity.
		/// </summary>
		private SwqlExpression selectionOpCondition;

		private readonly ExpressionFactory expressionFactory;

		/// <summary>
		/// Only the catalog is argument-checked; statsService is passed through to every operator
		/// as given.
		/// </summary>
		private QueryCompiler(IDataProviderCatalog providerCatalog, IQueryStatisticsService statsService, bool applySelectorOrdinals)
		{
			ArgumentCheck.NotNull(providerCatalog, "providerCatalog");
			this.providerCatalog = providerCatalog;
			this.statsService = statsService;
			this.applySelectorOrdinals = applySelectorOrdinals;
			this.expressionFactory = new ExpressionFactory(providerCatalog);
		}

		/// <summary>
		/// Entry point. The root node is compiled with a new compiler whose selector-ordinal flag
		/// starts true.
		/// </summary>
		internal static PhysicalQueryPlan Compile(QueryPlan queryPlan, IDataProviderCatalog providerCatalog, IQueryStatisticsService statsService)
		{
			ArgumentCheck.NotNull(queryPlan, "queryPlan");
			ArgumentCheck.NotNull(providerCatalog, "providerCatalog");
			QueryCompiler compiler = new QueryCompiler(providerCatalog, statsService, applySelectorOrdinals: true);
			return new PhysicalQueryPlan(compiler.VisitNode(queryPlan.Root));
		}

		/// <summary>
		/// Compiling the subquery with its own instance keeps this compiler's selection condition
		/// from being applied to scans inside the subquery. The current ordinal flag is inherited.
		/// Only the first child is compiled.
		/// </summary>
		internal override OpBase Visit(SubqueryOp op, Node node)
		{
			QueryCompiler subqueryCompiler = new QueryCompiler(providerCatalog, statsService, applySelectorOrdinals);
			return subqueryCompiler.VisitNode(node.Children[0]);
		}

		/// <summary>
		/// When the child is a scan whose provider supports filters, and every function in the
		/// condition can pass through, the scan node is not compiled separately. The condition goes
		/// into a FilteredProviderScanOp instead. Otherwise a FilterOp wraps the compiled child.
		/// </summary>
		internal override OpBase Visit(SelectionOp op, Node node)
		{
			// Stored before the child is visited so that scans beneath a join further down can see
			// it.
			selectionOpCondition = op.Condition;
			Expression condition = expressionFactory.MakeExpression(op.Condition);
			if (node.Children[0].Op is LogicalQueryPlan.ScanOp scanOp)
			{
				EntityRef entityRef = scanOp.EntityRef;
				if (providerCatalog.TryGetDataProvider(entityRef.Table.ProviderName, out var provider) && provider.EntitySupportsFilters(entityRef) && IsPassthrough(provider, op.Condition))
				{
					return new FilteredProviderScanOp(entityRef, condition, provider, statsService);
				}
			}
			return new FilterOp(VisitNode(node.Children[0]), condition, statsService);
		}

		/// <summary>
		/// Returns true only if every function name found in the expression is registered for this
		/// provider and supports passthrough. An expression with no functions yields true. The
		/// catalog must also implement IFunctionRegistry for the cast to succeed.
		/// </summary>
		private bool IsPassthrough(IDataProvider provider, SwqlExpression expression)
		{
			foreach (string node in FunctionProviderFinder.FindFunctions(providerCatalog, expression))
			{
				if (((IFunctionRegistry)providerCatalog).GetFunction(provider, node, out var function) && function.SupportsPassthrough)
				{
					continue;
				}
				return false;
			}
			return true;
		}

		/// <summary>
		/// Children are compiled in their plan order. Output field ordinals are numbered from zero
		/// in the order of op.Outputs.
		/// </summary>
		internal override OpBase Visit(LogicalQueryPlan.UnionOp op, Node node)
		{
			List<OpBase> list = new List<OpBase>(node.Children.Count);
			foreach (Node child in node.Children)
			{
				list.Add(VisitNode(child));
			}
			int ordinal = 0;
			// The counter is captured by the lambda and advanced once per output when ToList runs.
			// With outputs Name and Id this gives ordinals 0 and 1.
			List<FieldMetadata> outputFields = op.Outputs.Select(delegate(VarRef v)
			{
				var result = new FieldMetadata(ordinal++, v.FullName, v.TypeInformation);
				return result;
			}).ToList();
			return new UnionOp(list, outputFields, statsService, QueryEngineSettings.Instance);
		}

		/// <summary>
		/// Three shapes are folded into a HashAggregationOp: Projection over GroupBy, Projection
		/// over Sort over GroupBy, and Projection over RowWindow over Sort over GroupBy. In those
		/// shapes the GroupBy, Sort and RowWindow nodes are not visited themselves. Any other child
		/// becomes a plain ProjectOp.
		/// </summary>
		internal override OpBase Visit(ProjectionOp op, Node node)
		{
			List<Selector> list = new List<Selector>(op.Outputs.Count);
			foreach (VarRef output in op.Outputs)
			{
				Selector selector = SelectorFactory.MakeSelector(output, providerCatalog);
				list.Add(selector);
			}

			// Cleared before the child is compiled, so subquery compilers created beneath this
			// projection inherit false.
			applySelectorOrdinals = false;
			if (node.Children[0].Op is GroupByOp groupByOp)
			{
				// Compiles the GroupBy's input, skipping the GroupBy node, whose grouping sets are
				// read directly.
				OpBase input = VisitNode(node.Children[0].Children[0]);
				return MakeGroupingOp(input, list.ToArray(), groupByOp.GroupingSets, null);
			}
			if (node.Children[0].Op is SortOp sortOp && node.Children[0].Children[0].Op is GroupByOp groupByOp2)
			{
				// The sort keys are handed to the aggregation, so no QuicksortOp is built for the
				// Sort node.
				OpBase sortedInput = VisitNode(node.Children[0].Children[0].Children[0]);
				return MakeGroupingOp(sortedInput, list.ToArray(), groupByOp2.GroupingSets, ConvertSortKeys(sortOp, expressionFactory));
			}
			if (node.Children[0].Op is LogicalQueryPlan.RowWindowOp rowWindowOp
				&& node.Children[0].Children[0].Op is SortOp sortOp2
				&& node.Children[0].Children[0].Children[0].Op is GroupByOp groupByOp3)
			{
				// The row window is applied after the aggregation, which already carries the sort
				// keys.
				OpBase rootOp = VisitNode(node.Children[0].Children[0].Children[0].Children[0]);
				OpBase groupingOp = MakeGroupingOp(rootOp, list.ToArray(), groupByOp3.GroupingSets, ConvertSortKeys(sortOp2, expressionFactory));
				return new RowWindowOp(groupingOp, expressionFactory.MakeExpression(rowWindowOp.FromRowNumber), expressionFactory.MakeExpression(rowWindowOp.ToRowNumber), rowWindowOp.WithTotalRows, statsService);
			}
			return new ProjectOp(VisitNode(node.Children[0]), list.ToArray(), statsService);
		}

		/// <summary>
		/// Converts each grouping set into a list of physical expressions. sortKeys is null when
		/// the projection had no sort between it and the GroupBy.
		/// </summary>
		private OpBase MakeGroupingOp(OpBase op, Selector[] selectors, IEnumerable<IEnumerable<SwqlExpression>> groupingSets, List<SortKey> sortKeys)
		{
			return new HashAggregationOp(op, selectors, groupingSets.Select((IEnumerable<SwqlExpression> groupingSet) => groupingSet.Select(expressionFactory.MakeExpression).ToList()).ToList(), sortKeys, statsService);
		}

		/// <summary>
		/// Children are ordered by descending output weight and placed into a right-nested chain of
		/// binary cross products. Children A, B, C give root(A, nested(B, C)); two children give
		/// root(A, B). A single child gives a root holding only that child.
		/// </summary>
		internal override OpBase Visit(ProductOp op, Node node)
		{
			CrossProductOp crossProductOp = new CrossProductOp(statsService);
			CrossProductOp currentOp = crossProductOp;
			Node[] children = new Node[node.Children.Count];
			node.Children.CopyTo(children, 0);
			// The comparison is negated so that heavier outputs sort first.
			Array.Sort(children, (Node node1, Node node2) => -StorageWeightResolver.Instance.CompareOutputWeights(node1, node2));
			for (int i = 0; i < children.Length; i++)
			{
				if (i == children.Length - 1)
				{
					currentOp.Children.Add(VisitNode(children[i]));
				}
				else
				{
					// A nested product is opened only when the current one already holds one
					// child, which keeps each op at most two children.
					if (currentOp.Children.Count == 1)
					{
						CrossProductOp nestedOp = new CrossProductOp(statsService);
						currentOp.Children.Add(nestedOp);
						currentOp = nestedOp;
					}
					currentOp.Children.Add(VisitNode(children[i]));
				}
			}

			return crossProductOp;
		}

		internal override OpBase Visit(QueryPlan exp, Node node)
		{
			return VisitNode(node.Children[0]);
		}

		/// <summary>
		/// Throws QueryExecutionException if the entity's provider is unknown. Under an inner, left
		/// outer or right outer join, it tries to build a provider-side filter from conditions that
		/// apply to this entity alone. Otherwise it returns a plain provider scan.
		/// </summary>
		internal override OpBase Visit(LogicalQueryPlan.ScanOp rel, Node node)
		{
			if (!providerCatalog.TryGetDataProvider(rel.EntityRef.Table.ProviderName, out var provider))
			{
				throw new QueryExecutionException(string.Format("Unknown provider {0} for entity {1}", rel.EntityRef.Table.ProviderName, rel.EntityRef.Table.Identity));
			}
			if (node.Parent != null && node.Parent.Op is LogicalQueryPlan.JoinOp joinOp && !(joinOp is LogicalQueryPlan.FullOuterJoinOp))
			{
				EntityRef entityRef = rel.EntityRef;
				BinaryExpression binaryExpression = null;
				// The stored selection condition is not used on the null-supplying side of an
				// outer join. That is the right input of a left join and the left input of a right
				// join, because filtering there before the join would yield null-extended rows
				// instead of removing them. A non-binary selection condition is ignored because
				// the cast yields null.
				if ((!(joinOp is LogicalQueryPlan.LeftOuterJoinOp) || node != node.Parent.Children[1])
					&& (!(joinOp is LogicalQueryPlan.RightOuterJoinOp) || node != node.Parent.Children[0])
					&& selectionOpCondition != null)
				{
					binaryExpression = selectionOpCondition as BinaryExpression;
				}
				// The join condition is not used on the preserved side of an outer join, since
				// every preserved row must reach the join. Under an inner join both conditions
				// apply.
				if ((!(joinOp is LogicalQueryPlan.LeftOuterJoinOp) || node != node.Parent.Children[0])
					&& (!(joinOp is LogicalQueryPlan.RightOuterJoinOp) || node != node.Parent.Children[1]))
				{
					if (joinOp.Condition is BinaryExpression joinCondition)
					{
						// When both conditions apply, they are combined with And.
						binaryExpression = ((binaryExpression != null) ? new BinaryExpression(ExpressionKind.And, binaryExpression, joinCondition, false, default(TypeInformation)) : joinCondition);
					}
				}
				if (binaryExpression != null)
				{
					// Only the part of the combined condition that refers to this entity's alias
					// alone is considered. It is pushed only if it passes the passthrough check
					// and the provider supports filters for this entity.
					BinaryExpression exclusiveCondition = GetExclusiveCondition(binaryExpression, entityRef);
					if (exclusiveCondition != null && IsPassthrough(provider, exclusiveCondition))
					{
						Expression expression = expressionFactory.MakeExpression(exclusiveCondition);
						if (provider.EntitySupportsFilters(entityRef))
						{
							return new FilteredProviderScanOp(entityRef, expression, provider, statsService);
						}
					}
				}
			}
			return new ProviderScanOp(rel.EntityRef, provider, statsService);
		}

		internal override OpBase Visit(PassThroughScanOp rel, Node node)
		{
			return new ProviderPassThroughScanOp(rel.SelectStatement, rel.Provider, rel.ReferencedProperties, statsService);
		}

		/// <summary>
		/// Every join overload compiles both children first and compares the weights of the logical
		/// nodes, which assumes exactly two children. Key types and getters are collected; if the
		/// whole condition reduces to equality keys, an indexed operator is used. Otherwise a
		/// nested-loop operator evaluates the full condition.
		/// </summary>
		internal override OpBase Visit(InnerJoinOp op, Node node)
		{
			List<OpBase> inputs = new List<OpBase>(node.Children.Count);
			inputs.AddRange(node.Children.Select(VisitNode));
			bool leftInputSmaller = StorageWeightResolver.Instance.CompareOutputWeights(node.Children[0], node.Children[1]) < 0;
			List<TypeInformation> keyPairTypes = new List<TypeInformation>();
			List<Func<IToople, object>[]> keyValueGetterPairs = new List<Func<IToople, object>[]>();
			if (TryGetOptimizibleJoinKeyPairs(op.Condition, inputs, keyPairTypes, keyValueGetterPairs))
			{
				log.DebugFormat("Using IndexedInnerJoinOp for {0}", op.Condition);
				return MakeOptimizedInnerJoinOp(inputs, leftInputSmaller, keyPairTypes, keyValueGetterPairs, op.Condition);
			}
			log.DebugFormat("Using NestedLoopInnerJoinOp for {0}", op.Condition);
			Expression condition = expressionFactory.MakeExpression(op.Condition);
			if (leftInputSmaller)
			{
				return new LeftNestedLoopInnerJoinOp(inputs, condition, statsService);
			}
			return new RightNestedLoopInnerJoinOp(inputs, condition, statsService);
		}

		/// <summary>
		/// Same selection as the inner join, producing left-outer-join operators.
		/// </summary>
		internal override OpBase Visit(LogicalQueryPlan.LeftOuterJoinOp joinOp, Node node)
		{
			List<OpBase> inputs = new List<OpBase>(node.Children.Count);
			inputs.AddRange(node.Children.Select(VisitNode));
			bool leftInputSmaller = StorageWeightResolver.Instance.CompareOutputWeights(node.Children[0], node.Children[1]) < 0;
			List<TypeInformation> keyPairTypes = new List<TypeInformation>();
			List<Func<IToople, object>[]> keyValueGetterPairs = new List<Func<IToople, object>[]>();
			if (TryGetOptimizibleJoinKeyPairs(joinOp.Condition, inputs, keyPairTypes, keyValueGetterPairs))
			{
				log.DebugFormat("Using IndexedOuterJoinOp for {0}", joinOp.Condition);
				return MakeOptimizedLeftJoinOp(inputs, leftInputSmaller, keyPairTypes, keyValueGetterPairs, joinOp.Condition);
			}
			log.DebugFormat("Using NestedLoopLeftOuterJoinOp for {0}", joinOp.Condition);
			Expression condition = expressionFactory.MakeExpression(joinOp.Condition);
			if (leftInputSmaller)
			{
				return new LeftNestedLoopLeftOuterJoinOp(inputs, condition, statsService);
			}
			return new RightNestedLoopLeftOuterJoinOp(inputs, condition, statsService);
		}

		/// <summary>
		/// Same selection as the inner join, producing full-outer-join operators.
		/// </summary>
		internal override OpBase Visit(LogicalQueryPlan.FullOuterJoinOp joinOp, Node node)
		{
			List<OpBase> inputs = new List<OpBase>(node.Children.Count);
			inputs.AddRange(node.Children.Select(VisitNode));
			bool leftInputSmaller = StorageWeightResolver.Instance.CompareOutputWeights(node.Children[0], node.Children[1]) < 0;
			List<TypeInformation> keyPairTypes = new List<TypeInformation>();
			List<Func<IToople, object>[]> keyValueGetterPairs = new List<Func<IToople, object>[]>();
			if (TryGetOptimizibleJoinKeyPairs(joinOp.Condition, inputs, keyPairTypes, keyValueGetterPairs))
			{
				log.DebugFormat("Using IndexedFullOuterJoinOp for {0}", joinOp.Condition);
				return MakeOptimizedOuterJoinOp(inputs, leftInputSmaller, keyPairTypes, keyValueGetterPairs, joinOp.Condition);
			}
			log.DebugFormat("Using NestedLoopFullOuterJoinOp for {0}", joinOp.Condition);
			Expression condition = expressionFactory.MakeExpression(joinOp.Condition);
			if (leftInputSmaller)
			{
				return new LeftNestedLoopFullOuterJoinOp(inputs, condition, statsService);
			}
			return new RightNestedLoopFullOuterJoinOp(inputs, condition, statsService);
		}

		/// <summary>
		/// Recurses through And nodes, and every conjunct must be an Equal for the result to be
		/// true. Other kinds, such as Or or comparisons, return false. On false the lists may be
		/// partly filled, but callers build fresh lists per join and drop them.
		/// </summary>
		private bool TryGetOptimizibleJoinKeyPairs(SwqlExpression joinCondition, IList<OpBase> inputs, ICollection<TypeInformation> keyPairTypes, ICollection<Func<IToople, object>[]> keyValueGetterPairs)
		{
			switch (joinCondition.ExpressionKind)
			{
				case ExpressionKind.And:
					{
						BinaryExpression binaryExpression = (BinaryExpression)joinCondition;
						return TryGetOptimizibleJoinKeyPairs(binaryExpression.Left, inputs, keyPairTypes, keyValueGetterPairs) && TryGetOptimizibleJoinKeyPairs(binaryExpression.Right, inputs, keyPairTypes, keyValueGetterPairs);
					}
				case ExpressionKind.Equal:
					{
						BinaryExpression binaryExpression = (BinaryExpression)joinCondition;
						// Each side must refer to at most one entity, and the two sides must not
						// refer to the same parent.
						if (!IsExpressionApplicableForIndexedJoin(binaryExpression.Left, out PropertyRef leftPropertyRef) || !IsExpressionApplicableForIndexedJoin(binaryExpression.Right, out PropertyRef rightPropertyRef) || (leftPropertyRef != null && rightPropertyRef != null && leftPropertyRef.Parent == rightPropertyRef.Parent))
						{
							return false;
						}
						bool keepOrder;
						// The pair is oriented so that the first getter comes from the side whose
						// property appears among the first input's field names, compared
						// case-insensitively. If the left side has no property, the right side is
						// checked against the second input. If neither side has one, the order is
						// kept.
						if (leftPropertyRef != null)
						{
							keepOrder = inputs[0].ToopleMetadata.Fields.Any((FieldMetadata f) => string.Equals(f.Name, leftPropertyRef.Identity, StringComparison.OrdinalIgnoreCase));
						}
						else
						{
							if (rightPropertyRef == null)
							{
								keepOrder = true;
							}
							else
							{
								keepOrder = inputs[1].ToopleMetadata.Fields.Any((FieldMetadata f) => string.Equals(f.Name, rightPropertyRef.Identity, StringComparison.OrdinalIgnoreCase));
							}
						}
						SwqlExpression leftOperand;
						SwqlExpression rightOperand;
						if (keepOrder)
						{
							leftOperand = binaryExpression.Left;
							rightOperand = binaryExpression.Right;
						}
						else
						{
							leftOperand = binaryExpression.Right;
							rightOperand = binaryExpression.Left;
						}
						Expression leftExpression = expressionFactory.MakeExpression(leftOperand);
						Expression rightExpression = expressionFactory.MakeExpression(rightOperand);
						// Each key is compared in a common type. A side whose type already matches
						// is evaluated directly; the other is converted per row with
						// TypeHelper.ChangeType.
						TypeInformation compatibleType = TypeHelper.GetCompatibleType(leftExpression.Type, rightExpression.Type);
						keyPairTypes.Add(compatibleType);
						keyValueGetterPairs.Add(new Func<IToople, object>[2]
						{
							(compatibleType == leftExpression.Type) ? new Func<IToople, object>(leftExpression.Evaluate) : ((Func<IToople, object>)((IToople t) => TypeHelper.ChangeType(leftExpression.Evaluate(t), compatibleType))),
							(compatibleType == rightExpression.Type) ? new Func<IToople, object>(rightExpression.Evaluate) : ((Func<IToople, object>)((IToople t) => TypeHelper.ChangeType(rightExpression.Evaluate(t), compatibleType)))
						});
						return true;
					}
				default:
					return false;
			}
		}

		private bool IsExpressionApplicableForIndexedJoin(SwqlExpression expression, out PropertyRef representativePropertyRef)
		{
			return SingleEntityPropertyRefFinder.FindSingleEntityPropertyRef(expression, out representativePropertyRef);
		}

		/// <summary>
		/// The left variant is chosen when the left input's weight is lower.
		/// </summary>
		private OpBase MakeOptimizedInnerJoinOp(IList<OpBase> inputs, bool leftInputSmaller, IList<TypeInformation> keyPairTypes,
			IList<Func<IToople, object>[]> keyValueGetterPairs, SwqlExpression binaryCondition)
		{
			if (leftInputSmaller)
			{
				return new LeftIndexedInnerJoinOp(inputs, expressionFactory.MakeExpression(binaryCondition), keyPairTypes, keyValueGetterPairs, statsService);
			}
			return new RightIndexedInnerJoinOp(inputs, expressionFactory.MakeExpression(binaryCondition), keyPairTypes, keyValueGetterPairs, statsService);
		}

		private OpBase MakeOptimizedLeftJoinOp(IList<OpBase> inputs, bool leftInputSmaller, IList<TypeInformation> keyPairTypes, IList<Func<IToople, object>[]> keyValueGetterPairs, SwqlExpression joinCondition)
		{
			if (leftInputSmaller)
			{
				return new LeftIndexedLeftOuterJoinOp(inputs, expressionFactory.MakeExpression(joinCondition), keyPairTypes, keyValueGetterPairs, statsService);
			}
			// This variant is given only the key types and getters, not the condition expression.
			return new RightIndexedLeftOuterJoinOp(inputs, keyPairTypes, keyValueGetterPairs, statsService);
		}

		private OpBase MakeOptimizedOuterJoinOp(IList<OpBase> inputs, bool leftInputSmaller, IList<TypeInformation> keyPairTypes, IList<Func<IToople, object>[]> keyValueGetterPairs, SwqlExpression joinCondition)
		{
			if (leftInputSmaller)
			{
				return new LeftIndexedFullOuterJoinOp(inputs, expressionFactory.MakeExpression(joinCondition), keyPairTypes, keyValueGetterPairs, statsService);
			}
			// As with the left outer join, the right variant receives no condition expression.
			return new RightIndexedFullOuterJoinOp(inputs, keyPairTypes, keyValueGetterPairs, statsService);
		}

		internal override OpBase Visit(SortOp sortOp, Node node)
		{
			return new QuicksortOp(VisitNode(node.Children[0]), ConvertSortKeys(sortOp, expressionFactory), statsService);
		}

		/// <summary>
		/// Static and takes the factory as a parameter, which keeps each key's ascending flag
		/// alongside its converted expression.
		/// </summary>
		private static List<SortKey> ConvertSortKeys(SortOp sortOp, ExpressionFactory expressionFactory)
		{
			return sortOp.SortKeys.Select((LogicalQueryPlan.SortKey logKey) => new SortKey(expressionFactory.MakeExpression(logKey.Expression), logKey.Ascending)).ToList();
		}

		/// <summary>
		/// The percentage is compiled as an expression over the compiled child.
		/// </summary>
		internal override OpBase Visit(RowPercentageOp percentageOp, Node node)
		{
			return new RowPercentScanOp(VisitNode(node.Children[0]), expressionFactory.MakeExpression(percentageOp.Percentage), statsService);
		}

		/// <summary>
		/// A row window that is not part of the projection-over-grouping shape is compiled as a
		/// standalone operator over its child.
		/// </summary>
		internal override OpBase Visit(LogicalQueryPlan.RowWindowOp rowWindowOp, Node node)
		{
			return new RowWindowOp(VisitNode(node.Children[0]), expressionFactory.MakeExpression(rowWindowOp.FromRowNumber), expressionFactory.MakeExpression(rowWindowOp.ToRowNumber), rowWindowOp.WithTotalRows, statsService);
		}

		internal override OpBase Visit(LogicalQueryPlan.DistinctOp countOp, Node node)
		{
			return new DeduplicationOp(VisitNode(node.Children[0]), statsService);
		}

		/// <summary>
		/// Each schema entry becomes a six-value row in the order index, name, alias, type,
		/// dataType, entity. The columns come from the property references of the outputs.
		/// </summary>
		internal override OpBase Visit(QuerySchemaEnumerationOp querySchemaEnumerationOp, Node node)
		{
			return new StaticDataOp(querySchemaEnumerationOp.Outputs.Select((VarRef varref) => varref.PropertyRef),
				querySchemaEnumerationOp.SchemaInfos.Select((LogicalQueryPlan.QuerySchemaEnumerationOp.SchemaInfo info) => new object[6] { info.index, info.name, info.alias, info.type, info.dataType, info.entity }).ToArray(),
				statsService);
		}

		/// <summary>
		/// An entity expression belongs to the alias when its qualified entity's full name equals
		/// it. An unqualified expression is compared as an empty name. Returns null when the
		/// exclusive part is not a BinaryExpression.
		/// </summary>
		internal static BinaryExpression GetExclusiveCondition(BinaryExpression expression, EntityRef entity)
		{
			var exclusiveExpression = ExclusiveExpressionFinder.GetExclusiveExpression(null, expression, entity.Alias, (EntityExpression expr) => (expr.QualifiedEntity == null ? string.Empty : expr.QualifiedEntity.FullName) == entity.Alias, null, false);
			return exclusiveExpression.Exclusive as BinaryExpression;
		}

		/// <summary>
		/// Walks an expression and records the entity of the first property reference it meets. If
		/// a later property reference names a different entity, the walk is flagged as referencing
		/// many sources. Zero or one entity gives true, and when no property is found the
		/// representative stays null.
		/// </summary>
		private class SingleEntityPropertyRefFinder : DefaultSwqlExpressionVisitor
		{
			private bool manySourcesReferenced;

			private string sourceAlias;

			private PropertyRef representativePropertyRef;

			public static bool FindSingleEntityPropertyRef(SwqlExpression expression, out PropertyRef representativePropertyRef)
			{
				SingleEntityPropertyRefFinder finder = new SingleEntityPropertyRefFinder();
				expression.Accept(finder);
				representativePropertyRef = finder.representativePropertyRef;
				return !finder.manySourcesReferenced;
			}

			internal override void Visit(EntityExpression entityExpression)
			{
				// Once several entities are seen, the result is fixed, so later references are
				// ignored.
				if (manySourcesReferenced)
				{
					return;
				}
				PropertyRef propertyRef = entityExpression.PropertyRef;
				// Entity expressions without a property reference do not count toward the source.
				if (propertyRef == null)
				{
					return;
				}
				if (sourceAlias == null)
				{
					sourceAlias = entityExpression.Entity;
					representativePropertyRef = propertyRef;
					return;
				}
				// The entity names are compared with an ordinal, case-sensitive comparison.
				if (!sourceAlias.Equals(entityExpression.Entity))
				{
					sourceAlias = null;
					representativePropertyRef = null;
					manySourcesReferenced = true;
				}
			}
		}
	}
}
