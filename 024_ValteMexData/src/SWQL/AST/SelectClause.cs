/*
 * Models a SELECT clause: an optional TOP expression, a DISTINCT flag and an ordered list of
 * column expressions. The column list is filled only inside the constructors, so the node does not
 * change after construction; AddColumn and AddColumns return new clauses instead. That fixed list
 * lets the read-only view and the scan for aggregate columns be computed once on first use and
 * cached. Lookup by alias, text output, equality and hashing all walk the columns in order.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using ValteMex.Data.SWQL;
using ValteMex.Data.Utility;

namespace ValteMex.Data.SWQL.AST
{
    internal class SelectClause : SwqlExpression, ISelectClause
    {
        #region Fields

        private readonly List<ColumnExpression> _items;
        private ReadOnlyCollection<ColumnExpression> _roItems;
        private readonly bool _distinct;
        private readonly TopExpression _topExpression;
        /// <summary>
        /// Null until AggregateDefined first runs; afterward it caches whether any column is an
        /// aggregate.
        /// </summary>
        private bool? _aggregateDefined;
        /// <summary>
        /// Maps column position to its aggregate expression; filled by the same first scan.
        /// </summary>
        private Dictionary<int, AggregateExpression> _aggregates;

        public TopExpression Top => _topExpression;

        ITopExpression ISelectClause.Top => Top;

        #endregion

        public bool TopDefined => _topExpression != null;

        internal bool AggregateDefined
        {
            get
            {
                // The scan runs only once; for three columns where the first and third are
                // aggregates it records positions 0 and 2 and the property returns true.
                if (!_aggregateDefined.HasValue)
                {
                    _aggregates = new Dictionary<int, AggregateExpression>();
                    _aggregateDefined = false;
                    for (int i = 0; i < _items.Count; i++)
                    {
                        ColumnExpression prop = _items[i];
                        if (prop.Expression.ExpressionKind == ExpressionKind.Aggregate)
                        {
                            AggregateExpression aggExp = prop.Expression as AggregateExpression;
                            _aggregates[i] = aggExp;
                            _aggregateDefined = true;
                        }
                    }
                }

                return _aggregateDefined.Value;
            }
        }

        /// <summary>
        /// Returns null, not an empty dictionary, when no column is an aggregate, and triggers the
        /// scan if it has not yet run.
        /// </summary>
        internal Dictionary<int, AggregateExpression> Aggregates => AggregateDefined ? _aggregates : null;

        public bool Distinct => _distinct;

        public ReadOnlyCollection<ColumnExpression> Columns
        {
            get
            {
                // Created once and reused; it is a view over _items, not a copy.
                if (_roItems == null)
                {
                    _roItems = _items.AsReadOnly();
                }
                return _roItems;
            }
        }

        IEnumerable<IColumnExpression> ISelectClause.Columns => Columns;

        internal SelectClause() : base(ExpressionKind.SelectClause)
        {
            // Every other constructor chains here, so _items is always created before columns are
            // added.
            _items = new List<ColumnExpression>();
        }

        public SelectClause(IEnumerable<ColumnExpression> columns) : this()
        {
            // Takes the columns in the order given; a null sequence makes AddRange throw.
            _items.AddRange(columns);
        }

        public SelectClause(Boolean distinct, IEnumerable<ColumnExpression> columns) : this(columns)
        {
            this._distinct = distinct;
        }

        public SelectClause(TopExpression top, Boolean distinct, IEnumerable<ColumnExpression> columns) : this(distinct, columns)
        {
            _topExpression = top;
        }

        public int IndexOf(string name)
        {
            int i = 0;
            foreach (var item in _items)
            {
                // Alias comparison ignores case and the first matching column wins, so with
                // aliases Name and NAME, IndexOf("name") returns 0.
                if (item.Alias.Equals(name, StringComparison.OrdinalIgnoreCase))
                {
                    return i;
                }
                i++;
            }
            // no columns with such alias
            return -1;
        }

        /// <summary>
        /// Adapts the concrete lookup to the interface's out parameter type.
        /// </summary>
        bool ISelectClause.GetItemWithAlias(string name, out IColumnExpression item)
        {
            ColumnExpression resultItem;
            var result = this.GetItemWithAlias(name, out resultItem);
            item = resultItem;
            return result;
        }

        public bool GetItemWithAlias(string name, out ColumnExpression item)
        {
            item = null;

            if (_items == null)
            {
                return false;
            }

            int idx = IndexOf(name);
            if (idx >= 0)
            {
                // item stays null when no alias matches, which makes the method return false.
                item = _items[idx];
            }
            return item != null;
        }

        internal SelectClause AddColumn(ColumnExpression item)
        {
            // Builds a new clause with the same TOP and DISTINCT and the extra column at the end;
            // this clause is left unchanged.
            return new SelectClause(Top, Distinct, Columns.Concat(new[] { item }));
        }

        internal SelectClause AddColumns(IEnumerable<ColumnExpression> columns)
        {
            // Works like AddColumn for a sequence, appending the columns in order.
            return new SelectClause(Top, Distinct, Columns.Concat(columns));
        }


        #region Visitor methods

        public override void WriteTo(TextWriter writer)
        {
            // With DISTINCT and columns written as a and b this gives "SELECT DISTINCT a, b", with
            // the TOP text between DISTINCT and the columns when present; with no columns only the
            // keywords are written.
            writer.Write("SELECT");
            if (Distinct) writer.Write(" DISTINCT");
            if (TopDefined)
            {
                writer.Write(" ");
                Top.WriteTo(writer);
            }
            bool first = true;
            foreach (ColumnExpression col in _items)
            {
                if (first)
                {
                    writer.Write(" ");
                    first = false;
                }
                else
                {
                    writer.Write(", ");
                }
                col.WriteTo(writer);
            }
        }

        #endregion

        #region Equals and GetHashCode implementation

        public override bool Equals(Object obj)
        {
            if (obj == null)
            {
                return false;
            }
            else
            {
                var expression = obj as SelectClause;

                if (expression == null)
                {
                    return false;
                }

                var result =  base.Equals(expression)
                             && _distinct == expression._distinct
                             && (_topExpression != null ? (expression._topExpression != null && _topExpression.Equals(expression._topExpression)) :
                                                          (null == expression._topExpression))
                             && _items.Count == expression._items.Count;

                if (result)
                {
                    for (int i = 0; i < _items.Count; i++)
                    {
                        // Compares columns pairwise in order and stops at the first difference.
                        result = result && _items[i].Equals(expression._items[i]);

                        if (!result)
                        {
                            break;
                        }
                    }
                }

                return result;
            }
        }

        public override Int32 GetHashCode()
        {
            int hashCode = 0;

            if (this.Columns != null)
            {
                foreach (ColumnExpression col in this.Columns)
                {
                    hashCode = (hashCode*397) ^ (col != null ? col.GetHashCode() : 0);
                }
            }

            // Mixes in DISTINCT and then TOP after the columns, so clauses that differ only in
            // those usually hash differently.
            hashCode = (hashCode * 397) ^ _distinct.GetHashCode();
            hashCode = (hashCode * 397) ^ (_topExpression != null ? _topExpression.GetHashCode() : 0);
            return hashCode;
        }

        #endregion

        [System.Diagnostics.DebuggerNonUserCode()]
        public override void Accept(ISwqlExpressionVisitor visitor)
        {
            // Dispatches to the visitor's SelectClause overload; a null visitor throws.
            if (visitor == null)
                throw new System.ArgumentNullException(nameof(visitor));
            visitor.Visit(this);
        }
        [System.Diagnostics.DebuggerNonUserCode()]
        public override T Accept<T>(ISwqlExpressionVisitorOfT<T> visitor)
        {
            if (visitor == null)
                throw new System.ArgumentNullException(nameof(visitor));
            return visitor.Visit(this);
        }
    }
}
