/*
 * Wraps a conceptual PropertyRef and reads its parent, full name, type, output name and schema
 * property from it, while keeping its own settable alias. The second constructor builds a fixed
 * identity from the wrapped parent's alias and the given alias; the first leaves identity to the
 * base. Setting OutputName or reading or writing Storage throws.
 */
using System;
using ValteMex.Data.Entity.SchemaModel;
using ValteMex.Data.Utility;

namespace ValteMex.Data.SWQL.AST
{
	internal class StoragePropertyRefWrapper : PropertyRef
	{
		private readonly PropertyRef conceptualPropertyRef;
		private string alias;
		private readonly string identity;

		public StoragePropertyRefWrapper(PropertyRef conceptualPropertyRef)
			: base(conceptualPropertyRef.Kind)
		{
			this.conceptualPropertyRef = conceptualPropertyRef;
		}

		public StoragePropertyRefWrapper(PropertyRef conceptualPropertyRef, string alias)
			: base(conceptualPropertyRef.Kind)
		{
			this.conceptualPropertyRef = conceptualPropertyRef;
			// Computed once, so later changes to the parent's alias or to Alias do not change it;
			// parent alias "T1" and alias "Name" give "T1.Name". With either constructor the alias
			// field starts unset; the alias argument here only feeds this identity.
			this.identity = $"{this.conceptualPropertyRef.Parent.Alias}.{alias}";
		}

		public override string Alias
		{
			get { return alias; }
			set { alias = value; }
		}

		public override EntityRef Parent
		{
			get { return conceptualPropertyRef.Parent; }
			// Setting Parent changes the wrapped reference itself, so every holder of that
			// PropertyRef sees the new parent.
			internal set { conceptualPropertyRef.Parent = value; }
		}

		public override string FullName { get { return conceptualPropertyRef.FullName; } }

		public override TypeInformation ConceptualPropertyType
		{
			get { return conceptualPropertyRef.ConceptualPropertyType; }
		}

		public override string OutputName
		{
			get { return this.conceptualPropertyRef.OutputName; }
			set { throw new InvalidOperationException("Not supposed to be accessed on a StoragePropertyRefWrapper instance."); }
		}

		public override string Identity
		{
			get
			{
				// The identity is null only when the first constructor was used, and then the base
				// Identity is used.
				if (this.identity != null)
				{
					return this.identity;
				}
				return base.Identity;
			}
		}

		public override PropertyRef Storage
		{
			get { throw new InvalidOperationException("Not supposed to be accessed on a StoragePropertyRefWrapper instance."); }
			set { throw new InvalidOperationException("Not supposed to be accessed on a StoragePropertyRefWrapper instance."); }
		}

		public override IProperty Property
		{
			get { return this.conceptualPropertyRef.Property; }
		}

		internal PropertyRef ConceptualPropertyRef { get { return this.conceptualPropertyRef;}}
	}
}
