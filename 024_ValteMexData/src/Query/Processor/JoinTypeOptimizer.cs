/*
 * Rewrites join types while copying the parse tree. The WHERE clause is walked first to record,
 * per entity, whether the filter needs its values non-null (NoNulls) or null (NullsOnly). Then, in
 * FROM, JoinTypeAnalyzer walks the joins from last to first, turning a left join into an inner
 * join when its source entity is known only as NoNulls, and adding each inner join's ON conditions
 * to the same dictionary. Nested select statements are handled by a fresh optimizer with their own
 * sub-state, so their filters never mix with the outer query's.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using ValteMex.Data.Query.Swql;
using ValteMex.Data.SWQL;
using ValteMex.Data.SWQL.AST;

namespace ValteMex.Data.Query.Processor
{
	internal class JoinTypeOptimizer : ParseTreeDuplicator, IPreProcessorStep
	{
		/// <summary>
		/// As flags an entity can carry both bits (value 3), which the left-to-inner rule treats as
		/// not NoNulls because it tests for equality.
		/// </summary>
		[Flags]
		private enum NullFilters
		{
			NoNulls = 1,
			NullsOnly = 2,
		}

		private PreProcessorState state;
		/// <summary>
		/// Filled from WHERE, then extended in place by JoinTypeAnalyzer, which receives this same
		/// dictionary.
		/// </summary>
		private readonly Dictionary<EntityRef, NullFilters> nullFilters = new Dictionary<EntityRef, NullFilters>();
		/// <summary>
		/// True while the outermost statement is visited; any SelectStatement reached meanwhile is
		/// a nested query.
		/// </summary>
		private bool processingSelect;

		public void CheckPreConditions(SelectStatement processedStatement)
		{
		}

		public SelectStatement Process(SelectStatement statement, PreProcessorState preProcessorState)
		{
			if (statement == null)
				throw new ArgumentNullException(nameof(statement));
			if (preProcessorState == null)
				throw new ArgumentNullException(nameof(preProcessorState));

			state = preProcessorState;
			return (SelectStatement)statement.Accept(this);
		}

		public void CheckPostConditions(SelectStatement processedStatement)
		{
		}

		protected override IEnumerable<StatementPiece> GetProcessingOrder()
		{
			yield return StatementPiece.Where;
			yield return StatementPiece.From; // Has to be second because JoinTypeAnalyzer uses nullFilters.
		}

		internal override SwqlExpression Visit(SelectStatement statement)
		{
			if (processingSelect)
			{
				// Sub-states are looked up by the nested statement's tag.
				PreProcessorState subState = state.SubQueries[statement.Tag];
				var subOptimizer = new JoinTypeOptimizer();
				return subOptimizer.Process(statement, subState);
			}

			processingSelect = true;

			try
			{
				return base.Visit(statement);
			}
			finally
			{
				// Reset in finally so a later Process call on this instance treats its statement
				// as top-level again, even after an exception.
				processingSelect = false;
			}
		}

		internal override SwqlExpression Visit(WhereClause where)
		{
			// Runs before base.Visit, and GetProcessingOrder puts Where ahead of From, so the
			// dictionary is complete when FROM is optimized.
			AnalyzeNullFilters(where.Expression, nullFilters);
			return base.Visit(where);
		}

		internal override SwqlExpression Visit(FromClause from)
		{
			bool whatChanged = false;

			// Optimize join types.
			JoinType[] newJoinTypes = JoinTypeAnalyzer.ProposeNewJoinTypes(from.Joins, this.nullFilters);

			var newJoins = new List<JoinClause>(from.Joins.Count);
			for (int i = 0, join_count = from.Joins.Count; i < join_count; i++)
			{
				JoinClause oldJoin = from.Joins[i];
				var newJoin = (JoinClause)oldJoin.Accept(this);
				// The proposed type is applied after the child join has been visited, and a new
				// clause is built only when the type differs.
				if (newJoin.Type != newJoinTypes[i])
					newJoin = new JoinClause(newJoin.Source, newJoinTypes[i], newJoin.OnFragment, newJoin.Tag);

				newJoins.Add(newJoin);
				// Reference comparison: a join counts as changed if visiting returned a new object
				// or its type was replaced.
				whatChanged |= oldJoin != newJoin;
			}

			// Optimize sources (Schema/Schema_other_instance are connected using joins stored in nested statements).
			var newSources = new List<SourceExpression>();
			foreach (SourceExpression source in from.Sources)
			{
				var newSource = source.Accept(this) as SourceExpression;
				newSources.Add(newSource);
				whatChanged |= source != newSource;
			}

			// Returning the original clause keeps object identity when nothing changed, which lets
			// callers detect an unchanged tree.
			if (!whatChanged) return from;
			return new FromClause(newSources, newJoins);
		}

		private static void AnalyzeNullFilters(SwqlExpression expression, Dictionary<EntityRef, NullFilters> nullFiltersAccumulator, NullFilters inspectedNullFilters = 0)
		{
			var binaryExpression = expression as BinaryExpression;
			if (binaryExpression != null)
			{
				switch (binaryExpression.ExpressionKind)
				{
					// Only entities constrained in both branches survive, with their flags OR-ed;
					// e.g. A IS NULL OR A.x > 1 gives A = NullsOnly|NoNulls (kept as left join),
					// while A.x > 1 OR A.y < 2 gives A = NoNulls, and an entity in one branch only
					// is dropped.
					case ExpressionKind.Or:
						// We need to match NullOnly in one clause and NoNulls in others. So every result should be combined with NoNulls.
						var clauseLeft = new Dictionary<EntityRef, NullFilters>();
						AnalyzeNullFilters(binaryExpression.Left, clauseLeft, inspectedNullFilters);
						var clauseRight = new Dictionary<EntityRef, NullFilters>();
						AnalyzeNullFilters(binaryExpression.Right, clauseRight, inspectedNullFilters);
						AddNullFilters(nullFiltersAccumulator, IntersectNullFilters(clauseLeft, clauseRight));
						break;

					// Both sides write into the same accumulator with the current flag; at the top
					// level the flag is 0, so entities are recorded only under a comparison or
					// null test.
					case ExpressionKind.And:
					case ExpressionKind.Plus:
					case ExpressionKind.Minus:
					case ExpressionKind.Multiply:
					case ExpressionKind.Divide:
					case ExpressionKind.Modulo:
					case ExpressionKind.BitwiseAnd:
					case ExpressionKind.BitwiseOr:
						AnalyzeNullFilters(binaryExpression.Left, nullFiltersAccumulator, inspectedNullFilters);
						AnalyzeNullFilters(binaryExpression.Right, nullFiltersAccumulator, inspectedNullFilters);
						break;

					case ExpressionKind.GreaterThan:
					case ExpressionKind.GreaterThanEqual:
					case ExpressionKind.LessThan:
					case ExpressionKind.LessThanEqual:
					case ExpressionKind.Equal:
					case ExpressionKind.NotEqual:
					case ExpressionKind.Like:
					case ExpressionKind.NotLike:
					case ExpressionKind.In:
					case ExpressionKind.NotIn:
					case ExpressionKind.IsA:
						// `NoNulls` will be merged with NullOnly always because we want NOT NULL and IS NULL to result in cross join.
						inspectedNullFilters = NullFilters.NoNulls;
						goto case ExpressionKind.And;

					case ExpressionKind.UnaryMinus:
					case ExpressionKind.UnaryPlus:
					// Unary plus and minus and unlisted binary kinds contribute nothing.
					default:
						break;
				}
				return;
			}

			var unaryExpression = expression as UnaryExpression;
			if (unaryExpression != null)
			{
				switch (unaryExpression.Operator)
				{
					case UnaryOperator.IsNull:
						inspectedNullFilters = NullFilters.NullsOnly;
						break;
					case UnaryOperator.IsNotNull:
						inspectedNullFilters = NullFilters.NoNulls;
						break;
					// Sign and bitwise-not pass the current flag through unchanged.
					case UnaryOperator.Positive:
					case UnaryOperator.Negative:
					case UnaryOperator.BitwizeNot:
						break;
					// Any other operator stops the walk, so nothing beneath it is recorded.
					default:
						return;
				}
				AnalyzeNullFilters(unaryExpression.Expression, nullFiltersAccumulator, inspectedNullFilters);
				return;
			}

			var entity = expression as EntityExpression;
			if (entity != null)
			{
				if (inspectedNullFilters != 0)
				{
					EntityRef key = entity.PropertyRef.Parent;
					// Keyed on the property's parent entity; flags are OR-ed, so an entity both
					// tested IS NULL and compared ends with both bits.
					nullFiltersAccumulator[key] = nullFiltersAccumulator.TryGetValue(key, out NullFilters value) ? value | inspectedNullFilters : inspectedNullFilters;
				}
				return;
			}
		}

		/// <summary>
		/// Lazily yields keys present in both inputs, OR-ing their flags.
		/// </summary>
		private static IEnumerable<KeyValuePair<EntityRef, NullFilters>> IntersectNullFilters(Dictionary<EntityRef, NullFilters> nullFilters1, IEnumerable<KeyValuePair<EntityRef, NullFilters>> nullFilters2)
		{
			foreach (KeyValuePair<EntityRef, NullFilters> item in nullFilters2)
			{
				if (nullFilters1.TryGetValue(item.Key, out NullFilters filter1))
					yield return new KeyValuePair<EntityRef, NullFilters>(item.Key, filter1 | item.Value);
			}
		}

		/// <summary>
		/// Merges by OR-ing into any existing entry, so bits are only ever added.
		/// </summary>
		private static void AddNullFilters(Dictionary<EntityRef, NullFilters> nullFilters, IEnumerable<KeyValuePair<EntityRef, NullFilters>> newNullFilters)
		{
			foreach (KeyValuePair<EntityRef, NullFilters> item in newNullFilters)
			{
				if (!nullFilters.TryGetValue(item.Key, out NullFilters filters))
					filters = 0;

				nullFilters[item.Key] = filters | item.Value;
			}
		}

		private class JoinTypeAnalyzer
		{
			private readonly ReadOnlyCollection<JoinClause> joins;
			private readonly JoinType[] newJoinTypes;
			private readonly Dictionary<EntityRef, NullFilters> nullFilters;

			private JoinTypeAnalyzer(ReadOnlyCollection<JoinClause> joins, JoinType[] newJoinTypes, Dictionary<EntityRef, NullFilters> nullFilters)
			{
				this.joins = joins;
				this.newJoinTypes = newJoinTypes;
				this.nullFilters = nullFilters;
			}

			public static JoinType[] ProposeNewJoinTypes(ReadOnlyCollection<JoinClause> joins, Dictionary<EntityRef, NullFilters> nullFilters)
			{
				// Starts from a copy of the current join types, so unchanged joins keep their
				// type.
				var analyzer = new JoinTypeAnalyzer(joins, joins.Select(j => j.Type).ToArray(), nullFilters);
				analyzer.OptimizeJoinTypes(joins.Count);
				return analyzer.newJoinTypes;
			}

			private void OptimizeJoinTypes(int joinCount)
			{
				// Iterating from the last join backwards means conditions from later inner joins'
				// ON fragments are known before earlier left joins are judged.
				while (joinCount-- > 0)
				{
					JoinClause join = joins[joinCount];
					switch (this.newJoinTypes[joinCount])
					{
						case JoinType.Inner:
							var onNullFilters = new Dictionary<EntityRef, NullFilters>();
							AnalyzeNullFilters(join.OnFragment, onNullFilters);
							AddNullFilters(this.nullFilters, onNullFilters);
							break;
						case JoinType.Left:
							EntityRef sourceRef = join.Source.EntityRef;
							// Only an exact NoNulls entry converts the join; an entity with both
							// bits stays a left join.
							if (this.nullFilters.Where(x => x.Value == NullFilters.NoNulls).Any(x => x.Key == sourceRef))
							{
								this.newJoinTypes[joinCount] = JoinType.Inner;
								// The converted join then contributes its own ON conditions like
								// any inner join.
								goto case JoinType.Inner;
							}
							break;
						case JoinType.Right:
							// Right joins are left unchanged and add no filters.
							break;
					}
				}
			}
		}
	}
}
