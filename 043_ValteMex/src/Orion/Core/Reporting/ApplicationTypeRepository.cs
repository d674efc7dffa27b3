using ValteMex.Reporting;
using ValteMex.Reporting.Models.Data;
using System;
using System.Collections.Generic;

namespace ValteMex.Orion.Core.Reporting
{
	/// <summary>
	/// Repository for searching and obtainning IApplicationType instances.
	/// </summary>
	public sealed class ApplicationTypeRepository : IApplicationTypeRepository
	{
		/// <summary>
		/// Source of the transformers named by EnumTransformerId, looked up both on registration
		/// and on lookup.
		/// </summary>
		private readonly IDataTransformRepository tranforms;

		private bool isReadOnly;

		/// <summary>
		/// Set true when you do not want any other code to update this repository.
		/// </summary>
		public bool IsReadOnly
		{
			get { return isReadOnly; }
			set
			{
				// Read-only can be switched on but never off again; setting it to false after true
				// throws.
				if (isReadOnly && !value)
					throw new InvalidOperationException("Repository is read only.");
				isReadOnly = value;
			}
		}

		// registration
		private readonly Dictionary<string, ApplicationType> types = new Dictionary<string, ApplicationType>(
			StringComparer.OrdinalIgnoreCase);

		/// <summary>
		/// Constructor
		/// </summary>
		public ApplicationTypeRepository(IDataTransformRepository transformRepro)
		{
			if (transformRepro == null)
				throw new ArgumentNullException(nameof(transformRepro));
			tranforms = transformRepro;
		}

		/// <summary>
		/// If found, returns true and set output item argument.
		/// </summary>
		public bool TryGetDefinition(string applicationType, out ApplicationType item)
		{
			item = null;
			if (string.IsNullOrEmpty(applicationType))
				return false;
			// Names compare case-insensitively, so "Status" and "STATUS" find the same entry.
			return types.TryGetValue(applicationType, out item);
		}

		/// <summary>
		/// Finds registered enum-based application type.
		/// </summary>
		public IEnumApplicationType GetEnumAppType(string applicationType)
		{
			ApplicationType appType = null;
			//1. search registered application types
			if (!TryGetDefinition(applicationType, out appType))
				throw new KeyNotFoundException("ApplicationType not found: " + applicationType);
			//only enum type has valid transform
			if (appType.DeclarationType != DataDeclarationType.Enumerated)
				return null;

			// Registration already checks the transformer, but it is checked again here because
			// the transform repository may change after registration.
			if (string.IsNullOrWhiteSpace(appType.EnumTransformerId))
				return null;
			var tran = tranforms.GetRef(appType.EnumTransformerId); //and enum type may or may not have transformer
			if (tran == null)
				return null; //no transform is used in this case
			// This is null if the provider does not implement IEnumApplicationType.
			return tran.TransformProvider as IEnumApplicationType;          
		}

		/// <summary>
		/// Access to added types.
		/// </summary>
		public IEnumerable<ApplicationType> Items
		{
			get { return types.Values; }
		}

		/// <summary>
		/// Register application type.
		/// </summary>
		public void Register(ApplicationType item)
		{
			if (isReadOnly)
				throw new InvalidOperationException("Repository is read only.");
			// Invalid items are dropped silently and return normally. Only IsValid logs the
			// reason.
			if (!IsValid(item))
				return; //dismiss incorrect item
			// A later registration under the same name, in any case, replaces the earlier one.
			if (types.ContainsKey(item.Name))
				types[item.Name] = item; //rewrite
			else
				types.Add(item.Name, item);
		}

		/// <summary>
		/// Checks whether provided application type description is valid.
		/// Enumerated types are tested on presence and validity of related transform.
		/// The registration code uses this method and dismisses/logs registrations that do not quality for transform.
		/// </summary>
		public bool IsValid(ApplicationType item)
		{
			//When declaration type is enum - we must make sure there is a transform and it supports IEnumApplicationType 
			if (item.DeclarationType == DataDeclarationType.Enumerated)
			{
				// Non-enum types are always valid. Enum types need a resolvable transformer whose
				// provider implements IEnumApplicationType.
				DataTransformer tran = null;
				if (!string.IsNullOrWhiteSpace(item.EnumTransformerId))
					tran = tranforms.GetRef(item.EnumTransformerId); //and enum type may or may not have transformer
				if (tran == null)
				{
					log.ErrorFormat(
						"Skipping application type '{0}' due to absent enum transformer id '{1}'", item.Name, item.EnumTransformerId ?? string.Empty);
					return false;
				}
				if (!(tran.TransformProvider is IEnumApplicationType))
				{
					log.ErrorFormat(
						"Skipping application type '{0}' due to enum transformer not offering interface IEnumApplicationType.",
						item.Name, item.EnumTransformerId ?? string.Empty);
					return false;
				}
				return true;
			}

			return true;
		}

		private static readonly ValteMex.Logging.Log log = new ValteMex.Logging.Log();
	}
}
