/*
 * Models a FROM clause: plain sources and join clauses kept in insertion order, plus a
 * case-insensitive map from every alias to its source that keeps aliases unique across both kinds.
 * The constructors add items through AddSource and AddJoin, and each registers the alias first, so
 * a duplicate throws SWQLSyntaxException before the item is stored. Lookups by alias read that
 * map, while lookups by entity type scan only the entity-backed sources. WriteTo renders the plain
 * sources separated by commas and then each join on its own line.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using ValteMex.Data.Entity;

namespace ValteMex.Data.SWQL.AST
{
	internal class FromClause : SwqlExpression, IFromClause
	{
		private readonly List<JoinClause> _joins;
		private readonly List<SourceExpression> _sources;
		/// <summary>
		/// The read-only views are created once over the lists and reflect every later addition.
		/// </summary>
		private readonly ReadOnlyCollection<JoinClause> _roJoins;
		private readonly ReadOnlyCollection<SourceExpression> _roSources;
		private readonly IDictionary<string, SourceExpression> _aliasMap;
		private IDictionary<string, SourceExpression> AliasMap
		{
			get { return _aliasMap; }
		}

		/// <summary>
		/// Counts plain sources and join sources together, since both are registered in the map.
		/// </summary>
		internal int TotalAliases => _aliasMap == null ? 0 : _aliasMap.Count;

		public ReadOnlyCollection<JoinClause> Joins
		{
			get { return _roJoins; }
		}

		IEnumerable<IJoinClause> IFromClause.Joins => Joins;

		public ReadOnlyCollection<SourceExpression> Sources
		{
			get { return _roSources; }
		}

		IEnumerable<ISourceExpression> IFromClause.Sources => Sources;

		/// <summary>
		/// Yields only sources whose expression is an entity reference, taking the plain sources
		/// first and then each join's source.
		/// </summary>
		private IEnumerable<SourceExpression> Tables
		{
			get
			{
				foreach (var expression in Sources)
				{
					if (expression.Expression.ExpressionKind == ExpressionKind.Entity)
					{
						yield return expression;
					}
				}
				foreach (var joinClause in Joins)
				{
					if (joinClause.Source.Expression.ExpressionKind == ExpressionKind.Entity)
					{
						yield return joinClause.Source;
					}
				}
			}
		}

		internal FromClause()
			: base(ExpressionKind.From)
		{
			_sources = new List<SourceExpression>();
			_roSources = _sources.AsReadOnly();
			_joins = new List<JoinClause>();
			_roJoins = _joins.AsReadOnly();
			_aliasMap = new Dictionary<string, SourceExpression>(StringComparer.OrdinalIgnoreCase);
		}

		public FromClause(IEnumerable<SourceExpression> sources)
			: this()
		{
			if (sources == null)
				throw new ArgumentNullException("sources");
			foreach (var expression in sources)
			{
				AddSource(expression);
			}
		}

		public FromClause(IEnumerable<SourceExpression> sources, IEnumerable<JoinClause> joins)
			: this(sources)
		{
			if (joins == null)
				throw new ArgumentNullException("joins");
			foreach (var joinClause in joins)
			{
				AddJoin(joinClause);
			}
		}

		public bool IsAliasDefined(string aliasOrName)
		{
			return AliasMap.ContainsKey(aliasOrName);
		}

		public IEnumerable<string> GetAliasesForType(string entityType)
		{
			// Compares each entity's full name with entityType, ignoring case; two sources of type
			// A.B with aliases x and y yield x and then y, and the result is evaluated lazily on
			// enumeration.
			return Tables.Select(identifier => new { identifier, table = identifier.Expression as EntityExpression })
					.Where(a => entityType.Equals(a.table.FullName, StringComparison.OrdinalIgnoreCase))
					.Select(a => a.identifier.Alias);
		}

		private void AddSource(SwqlExpression expression)
		{
			// A Join-kind item passed as a source goes to the join list, and any kind other than
			// Join or Source is rejected.
			switch (expression.ExpressionKind)
			{
				case ExpressionKind.Join:
					AddJoin(expression as JoinClause);
					break;
				case ExpressionKind.Source:
					AddTable(expression as SourceExpression);
					break;
				default:
					throw new EntityQueryException("Invalid source type: " + expression);
			}
		}

		private void AddTable(SourceExpression source)
		{
			AddToAliasMap(source);
			_sources.Add(source);
		}

		private void AddJoin(JoinClause joinClause)
		{
			AddToAliasMap(joinClause.Source);
			_joins.Add(joinClause);
		}

		private void AddToAliasMap(SourceExpression source)
		{
			// The check runs before the map and the list are updated, so a duplicate alias leaves
			// both unchanged.
			CheckIfDefined(source.Alias);
			AliasMap[source.Alias] = source;
		}

		private void CheckIfDefined(string alias)
		{
			if (IsAliasDefined(alias))
			{
				throw new SWQLSyntaxException(string.Format("Alias or identifier '{0}' is already defined", alias));
			}
		}

		public bool GetEntityForAlias(string alias, out string entityType)
		{
			// Returns false for an unknown alias or for a source that is not an entity, and
			// entityType stays empty in both cases.
			entityType = string.Empty;
			var sourceExpression = GetSourceForAlias(alias);
			if (sourceExpression == null)
			{
				return false;
			}
			var expression = sourceExpression.Expression;
			if (expression.ExpressionKind == ExpressionKind.Entity)
			{
				entityType = ((EntityExpression)expression).FullName;
			}
			return !string.IsNullOrEmpty(entityType);
		}

		ISourceExpression IFromClause.GetSourceForAlias(string alias)
		{
			return GetSourceForAlias(alias);
		}

		public SourceExpression GetSourceForAlias(string alias)
		{
			// An unknown alias gives null rather than an exception.
			if (!IsAliasDefined(alias))
			{
				return null;
			}
			return AliasMap[alias];
		}

		public override void WriteTo(TextWriter writer)
		{
			// With no registered alias there are no sources or joins, so nothing is written, not
			// even FROM.
			if (_aliasMap.Count == 0)
			{
				return;
			}
			writer.Write("FROM ");
			var needsComma = false;
			foreach (var expression in _sources)
			{
				if (needsComma) writer.Write(", ");
				expression.WriteTo(writer);
				needsComma = true;
			}
			foreach (var joinClause in Joins)
			{
				writer.WriteLine();
				joinClause.WriteTo(writer);
			}
		}

		public override bool Equals(object obj)
		{
			if (obj == null)
				return false;
			var other = obj as FromClause;
			if (other == null)
			{
				return false;
			}
			// Joins and sources must each match pairwise and in order; the alias map is not
			// compared.
			var match = base.Equals(other) && _joins.Count == other._joins.Count && _sources.Count == other._sources.Count;
			if (match)
			{
				for (var i = 0; i < _joins.Count && match; i++)
				{
					match = match && _joins[i].Equals(other._joins[i]);
				}
				for (var i = 0; i < _sources.Count && match; i++)
				{
					match = match && _sources[i].Equals(other._sources[i]);
				}
			}
			return match;
		}

		public override int GetHashCode()
		{
			var hash = 0;
			if (_joins != null)
			{
				foreach (JoinClause joinClause in _joins)
				{
					hash = (hash * 397) ^ (joinClause != null ? joinClause.GetHashCode() : 0);
				}
			}
			if (_sources != null)
			{
				foreach (SourceExpression sourceExpression in _sources)
				{
					hash = (hash * 397) ^ (sourceExpression != null ? sourceExpression.GetHashCode() : 0);
				}
			}
			hash = (hash * 397) ^ (_aliasMap != null ? _aliasMap.GetHashCode() : 0);
			return hash;
		}

		[DebuggerNonUserCode]
		public override void Accept(ISwqlExpressionVisitor visitor)
		{
			if (visitor == null) throw new ArgumentNullException("visitor");
			visitor.Visit(this);
		}

		[DebuggerNonUserCode]
		public override T Accept<T>(ISwqlExpressionVisitorOfT<T> visitor)
		{
			if (visitor == null) throw new ArgumentNullException("visitor");
			return visitor.Visit(this);
		}
	}
}
