/*
 * A property reference to a storage column that keeps a link to the conceptual property it stands
 * for. Its type and output name are read from that conceptual property; its identity combines the
 * parent's alias with its own. Setting OutputName or reading or writing Storage throws.
 */
using System;
using ValteMex.Data.Entity.SchemaModel;
using ValteMex.Data.Utility;

namespace ValteMex.Data.SWQL.AST
{
	internal class StoragePropertyRef : PropertyRef
	{
		private readonly PropertyRef conceptualProperty;

		public StoragePropertyRef(EntityRef parent, PropertyRef conceptualProperty, IProperty storageProperty, string fullName, string alias)
			: base(parent, storageProperty, fullName, PropertyRefKind.StorageColumn)
		{
			if (conceptualProperty == null)
			{
				throw new ArgumentNullException("conceptualProperty");
			}
			this.conceptualProperty = conceptualProperty;
			// The alias is set after the base constructor runs because the base constructor shown
			// here takes no alias.
			base.Alias = alias;
		}

		public override TypeInformation ConceptualPropertyType {
			get { return this.conceptualProperty.ConceptualPropertyType; }
		}

		public override string Identity
		{
			// Concatenating with "" turns a null part into empty text: parent alias "E0" and alias
			// "C1" give "E0.C1".
			get { return "" + Parent.Alias + "." + Alias; }
		}

		public override string OutputName
		{
			get { return conceptualProperty.OutputName; }
			set { throw new InvalidOperationException("Not supposed to be accessed on a StoragePropertyRef instance."); }
		}

		public override PropertyRef Storage
		{
			get { throw new InvalidOperationException("Not supposed to be accessed on a StoragePropertyRef instance."); }
			set { throw new InvalidOperationException("Not supposed to be accessed on a StoragePropertyRef instance."); }
		}

		internal PropertyRef ConceptualProperty { get { return conceptualProperty; } }
	}
}
