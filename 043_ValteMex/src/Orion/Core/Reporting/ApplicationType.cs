using ValteMex.Reporting.Models.Data;
using ValteMex.Reporting.Models.Presentation;
using System.Linq;

namespace ValteMex.Orion.Core.Reporting
{
	/// <summary>
	/// Represents a definition of a property value render/display format. This can be display/numeric data representing
	/// physical quantity or can be enumerables describing values.
	/// </summary>
	public class ApplicationType
	{
		/// <summary>
		/// Unique name of the format
		/// </summary>
		public string Name { get; internal set; }

		/// <summary>
		/// Represents type of values this type maps to
		/// </summary>
		public DataDeclarationType DeclarationType { get; internal set; }

		/// <summary>
		/// Id of the transformer that supplies enum labels. An enum type without a resolvable
		/// transformer is not registered.
		/// </summary>
		public string EnumTransformerId { get; internal set; }

		/// <summary>
		/// Represents transform used to transform the value from native value 
		/// </summary>
		public string DefaultTranformId { get; internal set; }

		/// <summary>
		/// Represents data unit of the property value
		/// </summary>
		public string DefaultDataUnitId { get; internal set; }

		/// <summary>
		/// Represents default render representations of a property value
		/// </summary>
		public PresenterRef[] DefaultPresenters { get; internal set; }

		/// <summary>
		/// Collection of id's of presenters this type is able to be rendered by.
		/// The rule is that <see cref="AllowedPresentersId"/> has priority over <see cref="DisallowedPresentersId"/>.
		/// </summary>
		public string[] AllowedPresentersId { get; internal set; }

		/// <summary>
		/// Collection of id's of presenters this type is unable to be rendered by.
		/// The rule is that <see cref="AllowedPresentersId"/> has priority over <see cref="DisallowedPresentersId"/>.
		/// </summary>
		public string[] DisallowedPresentersId { get; internal set; }
	}
}
