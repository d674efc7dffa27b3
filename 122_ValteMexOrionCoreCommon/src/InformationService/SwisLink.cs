using System.Collections.Generic;

namespace ValteMex.Orion.Core.Common.InformationService
{
	/// <summary>
	/// Describes one link between two entities. SourceKeyNames and TargetKeyNames are expected to
	/// pair the keys of the two ends, and both they and the cardinalities can be null.
	/// </summary>
	public class SwisLink
	{
		/// <summary>
		/// Gets or sets the name of this link in GUI.
		/// </summary>
		/// <value>
		/// The name in GUI.
		/// </value>
		public string Name { get; set; }

		/// <summary>
		/// Gets or sets the SWIS link name.
		/// </summary>
		/// <value>
		/// The link name.
		/// </value>
		public string LinkName { get; set; }

		/// <summary>
		/// Gets or sets the display name of this link.
		/// </summary>
		/// <value>
		/// The display name.
		/// </value>
		public string DisplayName { get; set; }

		/// <summary>
		/// Gets or sets the source cardinality.
		/// </summary>
		/// <value>
		/// The source cardinality.
		/// </value>
		public SwisCardinality SourceCardinality { get; set; }

		/// <summary>
		/// Gets or sets the target cardinality.
		/// </summary>
		/// <value>
		/// The target cardinality.
		/// </value>
		public SwisCardinality TargetCardinality { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether this entity is child to target.
		/// </summary>
		/// <value>
		///   <c>true</c> if this instance is child; otherwise, <c>false</c>.
		/// </value>
		public bool IsChild { get; set; }

		/// <summary>
		/// Gets or sets the name of the target entity.
		/// </summary>
		/// <value>
		/// The name of the target entity.
		/// </value>
		public string TargetEntityName { get; set; }

		/// <summary>
		/// Gets or sets the name of the source entity.
		/// </summary>
		/// <value>
		/// The name of the source entity.
		/// </value>
		public string SourceEntityName { get; set; }

		/// <summary>
		/// Gets or sets the keys of Source entity.
		/// </summary>
		/// <value>
		/// The source keys.
		/// </value>
		public string[] SourceKeyNames { get; set; }

		/// <summary>
		/// Gets or sets the keys of Target entity.
		/// </summary>
		/// <value>
		/// The target keys.
		/// </value>
		public string[] TargetKeyNames { get; set; }

		/// <summary>
		/// Gets or sets the base type of the SWIS relation behind this link.
		/// </summary>
		public SwisRelationType RelationType { get; set; }

		/// <summary>
		/// Gets or sets the metadata of the SWIS relation behind this link.
		/// </summary>
		public Dictionary<string, string> Metadata { get; set; }
	}
}
