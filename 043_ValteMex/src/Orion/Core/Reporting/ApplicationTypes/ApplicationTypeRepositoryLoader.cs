/*
 * Reads application type definitions from XML files and registers each one with a repository. The
 * public Initialize asks the provider for "*.xml" files under "applicationTypes", and the internal
 * overload streams each file's applicationType elements through CreateApplicationType before
 * calling Register. The defaults, allowed-presenter and disallowed-presenter settings are filled
 * only when their child elements exist; otherwise those properties keep whatever ApplicationType
 * starts with. Files are opened lazily as the foreach pulls items, so a file that fails to load
 * stops the run after earlier types are already registered.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using ValteMex.Logging;
using ValteMex.Orion.Core.Common;
using ValteMex.Orion.Core.Reporting.Presenters.Text;
using ValteMex.Reporting.Models.Data;
using ValteMex.Reporting.Models.Presentation;

namespace ValteMex.Orion.Core.Reporting.ApplicationTypes
{
	/// <summary>
	/// FileBasedApplicationTypeRepository container initializer  
	/// </summary>
	internal static class ApplicationTypeRepositoryLoader
	{
		private static readonly Log log = new Log();

		public static void Initialize(UniqueFilesProvider schemaFoldersProvider, IApplicationTypeRepository instance)
		{
			if (schemaFoldersProvider == null)
			    throw new ArgumentNullException(nameof(schemaFoldersProvider));

			Initialize(instance, schemaFoldersProvider.GetFiles("applicationTypes", "*.xml"));
		}

		internal static void Initialize(IApplicationTypeRepository instance, IEnumerable<string> files)
		{
			if (files == null)
				throw new ArgumentNullException(nameof(files));

			var applicationTypes = files
				.SelectMany(ProcessFile)
				.Where(x => x != null);

			foreach (var applicationType in applicationTypes)
				instance.Register(applicationType);
		}

		private static IEnumerable<ApplicationType> ProcessFile(string file)
		{
			log.DebugFormat("Processing file {0}", file);

			var root = XDocument.Load(file).Root;

			foreach (var element in root.Elements("applicationType"))
			{
				yield return CreateApplicationType(element);
			}
		}

		private static ApplicationType CreateApplicationType(XElement element)
		{
			if (element == null)
				throw new ArgumentNullException(nameof(element));

			// A missing declarationType falls back to the name of the enum's default value, which
			// Enum.Parse turns back into that value. An unknown name makes Enum.Parse throw, which
			// ends the whole load.
			var declTypeName = element.GetAttributeValue("declarationType", default(DataDeclarationType).ToString());
			var declType = (DataDeclarationType)Enum.Parse(typeof(DataDeclarationType), declTypeName);
			var item = new ApplicationType
			{
				Name = element.GetAttributeValue("id"),
				EnumTransformerId = element.GetElementValue("enumTransformer"),
				DeclarationType = declType
			};
			if (element.Element("defaults") is XElement defaultsEl)
			{
				item.DefaultTranformId = defaultsEl.GetElementValue("transformer");

				// Generic query/presenters for lookups
				item.DefaultPresenters = defaultsEl.Elements("presenter")
					.Select(CreatePresenterRef)
					.Where(x => x != null)
					.ToArray();

				// Data unit
				item.DefaultDataUnitId = DataUnitPresenter.LocateDataUnitKey(item.DefaultPresenters);
			}

			if (element.Element("allowedPresenters") is XElement allowedPresentersEl)
			{
				// Presenters with no id attribute, or with an empty id, are left out.
				// Whitespace-only ids are kept here, while CreatePresenterRef drops them.
				item.AllowedPresentersId =
					allowedPresentersEl.Elements("presenter")
						.Select(presenterEl => presenterEl.Attribute("id"))
						.Where(x => x != null)
						.Select(attribute => attribute.Value)
						.Where(value => !string.IsNullOrEmpty(value))
						.ToArray();
			}

			if (element.Element("disallowedPresenters") is XElement disallowedPresentersEl)
			{
				item.DisallowedPresentersId =
					disallowedPresentersEl.Elements("presenter")
						.Select(presenterEl => presenterEl.Attribute("id"))
						.Where(x => x != null)
						.Select(attribute => attribute.Value)
						.Where(value => !string.IsNullOrEmpty(value))
						.ToArray();
			}

			return item;
		}

		/// <summary>
		/// Returns null for a presenter whose id is missing or blank. Every other attribute becomes
		/// a ContextValue pair taken by local name, so &lt;presenter id="P" unit="ms"/&gt; yields
		/// PresenterId "P" and one value, unit=ms. The id comparison ignores case, so an "ID"
		/// attribute is also kept out of Values.
		/// </summary>
		private static PresenterRef CreatePresenterRef(XElement elm)
		{
			var attribute = elm.Attribute("id");
			if (attribute == null)
				return null;
			var result = new PresenterRef
			{
				PresenterId = attribute.Value
			};
			if (string.IsNullOrWhiteSpace(result.PresenterId))
				return null;
			result.Values = elm.Attributes()
				.Where(x => !"id".Equals(x.Name.LocalName, StringComparison.OrdinalIgnoreCase))
				.Select(x => new ContextValue
				{
					Name = x.Name.LocalName,
					Value = x.Value
				})
				.ToArray();
			return result;
		}
	}
}
