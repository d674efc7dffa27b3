/*
 * Resolves the value-to-label mapping used to display an enumerated report field. GetEnumerated
 * first looks up the field's application type name in the injected repository; a registered type
 * must be declared Enumerated and returns whatever the repository's enum lookup gives, which can
 * be null. An unregistered or empty type name falls back to the field's own Values array wrapped
 * in EnumValues, and a field with neither throws NotSupportedException.
 */
using ValteMex.Reporting.Models.Data;
using ValteMex.Reporting.Models.Selection;
using System;
using System.Linq;

namespace ValteMex.Orion.Core.Reporting
{
	public class ApplicationTypeHelper
	{
		private readonly IApplicationTypeRepository displayTypeRepository;

		/// <summary>
		/// See <see cref="ApplicationTypeHelper"/>.
		/// </summary>
		public ApplicationTypeHelper(IApplicationTypeRepository displayTypeRepository)
		{
			if (displayTypeRepository == null)
				throw new ArgumentNullException(nameof(displayTypeRepository));
			this.displayTypeRepository = displayTypeRepository;
		}

		/// <summary>
		/// Get enumerated object from field
		/// </summary>
		public IEnumApplicationType GetEnumerated(Field field)
		{
			if (field == null)
				throw new ArgumentNullException(nameof(field));
			if (field.DataTypeInfo == null)
				throw new ArgumentNullException(nameof(field.DataTypeInfo));

			var dataType = field.DataTypeInfo;
			if (displayTypeRepository.TryGetDefinition(dataType.ApplicationType, out var appTypeDef))
			{
				if (appTypeDef.DeclarationType != DataDeclarationType.Enumerated)
					throw new ArgumentException($"Type mismatch for field {field} with type {appTypeDef.DeclarationType}", nameof(field));
				var appType = displayTypeRepository.GetEnumAppType(appTypeDef.Name);
				return appType;
			}

			// Example: Values {"Up","Down"} gives an EnumValues that maps each string to itself,
			// matched case-insensitively.
			if (dataType.Values != null && dataType.Values.Length > 0)
			{
				return new EnumValues(dataType.Values);
			}

			throw new NotSupportedException("Field doesn't support Enumerable " + field);
		}
	}
}
