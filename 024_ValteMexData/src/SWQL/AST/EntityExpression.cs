/*
 * Represents a reference to a member inside a SWQL expression tree, optionally qualified by an
 * entity name, with optional links to the resolved property and navigation property. The main
 * constructor accepts either a full qualified name, which it splits into prefix and name, or a
 * separate entity and member pair. A missing entity is stored as QualifiedName.Empty rather than
 * null, and EntityDefined, FullName and WriteTo depend on that. The copy constructor keeps both
 * names but lets the caller replace the links, the result type or the processing state, falling
 * back to the original's values for each.
 */
using System;
using System.Diagnostics;
using System.IO;
using ValteMex.Data.Utility;

namespace ValteMex.Data.SWQL.AST
{
	internal class EntityExpression : SwqlExpression, IEntityExpression
	{
		private readonly IQualifiedName _entity;
		private readonly string _member;
		private readonly PropertyRef propertyRef;
		private readonly NavigationPropertyRef navigationPropertyRef;
		public EntityExpression(IQualifiedName qualifiedName, string member = null, TypeInformation type = default(TypeInformation), ProcessingState state = null, PropertyRef propertyRef = null, NavigationPropertyRef navigationPropertyRef = null)
			: base(ExpressionKind.Entity, type, state)
		{
			// Either a fully-qualified name with member left null, or an entity name and member name pair
			if (string.IsNullOrEmpty(member))
			{
				// In the path form the full name must be non-empty; its Prefix becomes the entity,
				// or Empty when there is none, and its Name becomes the member.
				ExceptionHelper.CheckNotEmptyNull("qualifiedName", qualifiedName.FullName);
				_entity = qualifiedName.Prefix ?? QualifiedName.Empty;
				_member = qualifiedName.Name;
				if (string.IsNullOrEmpty(_member))
				{
					throw new ArgumentException("Unable to extract property from path.", "path");
				}
			}
			else
			{
				_entity = qualifiedName ?? QualifiedName.Empty;
				// Only the member passed separately goes through StringTable.Get; the path branch
				// takes Name as it is.
				_member = StringTable.Get(member);
			}
			this.propertyRef = propertyRef;
			this.navigationPropertyRef = navigationPropertyRef;
		}

		/// <summary>
		/// A default type keeps the original's result type, and a null state keeps the original's
		/// processing state.
		/// </summary>
		public EntityExpression(EntityExpression other, ProcessingState state = null, PropertyRef newPropertyRef = null, NavigationPropertyRef newNavPropertyRef = null, TypeInformation type = default(TypeInformation))
			: base(ExpressionKind.Entity, type == default(TypeInformation) ? other.ResultType : type, state ?? other.ProcessingState)
		{
			_entity = other._entity ?? QualifiedName.Empty;
			_member = other._member;
			propertyRef = newPropertyRef ?? other.propertyRef;
			navigationPropertyRef = newNavPropertyRef ?? other.navigationPropertyRef;
		}

		public IQualifiedName QualifiedEntity
		{
			get { return _entity; }
		}

		public string Entity
		{
			get { return QualifiedEntity.FullName; }
		}

		public bool EntityDefined
		{
			// True whenever the entity is not QualifiedName.Empty; no constructor stores null
			// here.
			get { return !_entity.Equals(QualifiedName.Empty); }
		}

		public string Member
		{
			get { return _member; }
		}

		public string FullName
		{
			get
			{
				// With entity A.B and member C this returns A.B.C, and with no entity it returns
				// just C.
				if (EntityDefined)
				{
					return QualifiedEntity.FullName + "." + _member;
				}
				else
				{
					return _member;
				}
			}
		}

		IPropertyReference IEntityExpression.PropertyReference => this.propertyRef;
		public PropertyRef PropertyRef => this.propertyRef;
		public NavigationPropertyRef NavigationPropertyRef => this.navigationPropertyRef;

		public override void WriteTo(TextWriter writer)
		{
			if (EntityDefined)
			{
				// Each part is written in square brackets, as [entity].[member], and the entity is
				// formatted through its ToString.
				writer.Write("[{0}].", QualifiedEntity);
			}
			writer.Write("[" + Member + "]");
		}

		internal override bool ReferencesEntity(string path)
		{
			// Only the entity part is matched, ignoring case, and the member plays no part.
			return string.Compare(QualifiedEntity.FullName, path, StringComparison.OrdinalIgnoreCase) == 0;
		}

		public override bool Equals(object obj)
		{
			if (obj == null) return false;
			var other = obj as EntityExpression;
			if (other == null)
			{
				return false;
			}
			if (other.QualifiedEntity == null)
			{
				return false;
			}
			// Member names are compared case-sensitively, and the two links are compared with ==.
			return base.Equals(other)
				&& QualifiedEntity.Equals(other.QualifiedEntity)
				&& _member.Equals(other._member)
				&& this.propertyRef == other.propertyRef
				&& this.navigationPropertyRef == other.navigationPropertyRef;
		}

		public override int GetHashCode()
		{
			// Mixes the entity, the member and both links, each step multiplying by 397 and
			// xor-ing in the next hash, with null counting as 0.
			return (((_entity != null ? _entity.GetHashCode() : 0)*397 ^ (_member != null ? _member.GetHashCode() : 0))
				* 397 ^ (this.propertyRef != null ? this.propertyRef.GetHashCode() : 0))
				* 397 ^ (this.navigationPropertyRef != null ? this.navigationPropertyRef.GetHashCode() : 0);
		}

		[DebuggerNonUserCode]
		public override void Accept(ISwqlExpressionVisitor visitor)
		{
			// Double dispatch: the visitor's own EntityExpression overload handles this node.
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
