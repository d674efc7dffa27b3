/*
 * Represents one output column of a query: an aliased expression that can also carry the
 * PropertyRef it maps to and an XmlPath. Copy constructors rebuild a column with one part replaced
 * (the result type, the property reference or the inner expression) while keeping the alias and
 * processing state. When no alias was given, Alias derives a name from a constant or entity
 * expression, and PropertyRef falls back to the entity's own reference.
 */
using System;
using System.Diagnostics;
using ValteMex.Data.Entity.SchemaModel;
using ValteMex.Data.Utility;

namespace ValteMex.Data.SWQL.AST
{
    internal class ColumnExpression : AliasedExpression, IColumnExpression
    {
        private readonly PropertyRef propertyRef;
        private readonly XmlPath xmlPath;

        public ColumnExpression(SwqlExpression expression, 
            string alias = "", 
            PropertyRef propertyRef = null, 
            XmlPath xmlPath = null, 
            TypeInformation type = new TypeInformation(), 
            ProcessingState state = null)
            : base(expression, alias, ExpressionKind.Column, type, state)
        {
            this.propertyRef = propertyRef;
            this.xmlPath = xmlPath;
        }

        /// <summary>
        /// Only a defined alias is copied. Reading column.Alias in the other case would return a
        /// derived name and turn it into a real alias on the copy; the other copy constructors
        /// follow the same rule.
        /// </summary>
        public ColumnExpression(ColumnExpression column, TypeInformation type)
            : base(column.Expression, column.AliasDefined ? column.Alias : null, ExpressionKind.Column, type, column.ProcessingState)
        {
            propertyRef = column.propertyRef;
            xmlPath = column.xmlPath;
        }

        /// <summary>
        /// This copy takes the new property reference but carries no XmlPath.
        /// </summary>
        public ColumnExpression(ColumnExpression column, PropertyRef propertyRef)
            : base(column.Expression, column.AliasDefined ? column.Alias : null, ExpressionKind.Column,
                   column.ResultType, column.ProcessingState)
        {
            this.propertyRef = propertyRef;
        }

        public ColumnExpression(ColumnExpression column, SwqlExpression expression)
            : base(expression, column.AliasDefined ? column.Alias : null, ExpressionKind.Column,
                   column.ResultType, column.ProcessingState)
        {
            propertyRef = column.propertyRef;
            xmlPath = column.xmlPath;
        }

        /// <summary>
        /// Derives a name when no alias is set. A constant yields its raw value. An entity reached
        /// through a navigation property yields its full name with the first segment dropped and
        /// the rest joined with no separator, so A.B.C gives BC. Any other entity yields its
        /// Member, and every other expression yields an empty string.
        /// </summary>
        public override string Alias
        {
            get
            {
                if (AliasDefined)
                    return base.Alias;

                if (Expression.ExpressionKind == ExpressionKind.Constant)
                    return ((ConstantExpression) Expression).Value;

                if (Expression.ExpressionKind == ExpressionKind.Entity)
                {
                    var entityRef = (EntityExpression) Expression;
                    if (entityRef.NavigationPropertyRef != null)
                    {
                        var parts = entityRef.FullName.Split('.');
                        return string.Join("", parts, 1, parts.Length - 1);
                    }
                    else
                    {
                        return entityRef.Member;
                    }
                }
                
                return string.Empty;
            }
        }

        IPropertyReference IColumnExpression.PropertyRef
        {
            get { return PropertyRef; }
        }

        /// <summary>
        /// The stored reference wins. Otherwise an entity expression supplies its own reference,
        /// and any other expression gives null.
        /// </summary>
        internal PropertyRef PropertyRef
        {
            get
            {
                if (propertyRef != null)
                    return propertyRef;

                if (Expression.ExpressionKind == ExpressionKind.Entity)
                    return ((EntityExpression) Expression).PropertyRef;

                return propertyRef;
            }
        }

        public XmlPath XmlPath { get { return xmlPath; } }

        public override bool Equals(object obj)
        {
            if (obj == null) {
                return false;
            }

            ColumnExpression other = obj as ColumnExpression;
            if (other == null) {
                return false;
            }

            // PropertyRef is compared by reference identity, so two columns that point at equal
            // but distinct reference objects are not equal.
            bool result = base.Equals(other) && ReferenceEquals(this.PropertyRef, other.PropertyRef);
            if (result)
            {
                // For XmlPath, two nulls count as equal, and a null against a non-null counts as
                // different in either direction.
                if (this.XmlPath == null)
                {
                    result = other.XmlPath == null;
                }
                else if (this.XmlPath != null && other.XmlPath != null)
                {
                    result = this.XmlPath.Equals(other.XmlPath);
                }
                else if (this.XmlPath != null && other.XmlPath == null)
                {
                    result = false;
                }
            }
            return result;
        }

        public override int GetHashCode()
        {
            return ((base.GetHashCode() * 397) ^ (this.PropertyRef != null ? this.PropertyRef.GetHashCode() : 0)) * 397 ^ (this.XmlPath != null ? this.XmlPath.GetHashCode() : 0);
        }

        [DebuggerNonUserCode]
        public override void Accept(ISwqlExpressionVisitor visitor)
        {
            if (visitor == null)
                throw new ArgumentNullException("visitor");
            visitor.Visit((IColumnExpression)this);
        }

        [DebuggerNonUserCode]
        public override T Accept<T>(ISwqlExpressionVisitorOfT<T> visitor)
        {
            if (visitor == null)
                throw new ArgumentNullException("visitor");
            return visitor.Visit((IColumnExpression)this);
        }
    }
}
