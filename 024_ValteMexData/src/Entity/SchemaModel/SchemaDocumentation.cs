/*
 * Reads an XML documentation file into case-insensitive lookups of summary text per entity type,
 * with nested lookups per property and per verb, and per argument within each verb. ReadSchemaDoc
 * checks the root element and hands each entity element to ReadEntityTypeDoc, which in turn hands
 * each verb element to ReadVerbDoc. Every lookup is keyed by the element's ref attribute.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Linq;
using ValteMex.Data.Utility;

namespace ValteMex.Data.Entity.SchemaModel
{
	public class SchemaDocumentation
	{
		public Dictionary<string, EntityTypeDocumentation> EntityTypeDocumentation { get; } = new Dictionary<string, EntityTypeDocumentation>(StringComparer.OrdinalIgnoreCase);
	}

	public class EntityTypeDocumentation
	{
		public EntityTypeDocumentation(Documentation documentation)
		{
			Documentation = documentation;
		}

		public Documentation Documentation { get; }

		public Dictionary<string, Documentation> PropertyDocumentation { get; } = new Dictionary<string, Documentation>(StringComparer.OrdinalIgnoreCase);
		public Dictionary<string, VerbDocumentation> VerbDocumentation { get; } = new Dictionary<string, VerbDocumentation>(StringComparer.OrdinalIgnoreCase);
	}

	public class VerbDocumentation
	{
		public VerbDocumentation(Documentation documentation)
		{
			Documentation = documentation;
		}

		public Documentation Documentation { get; }

		public Dictionary<string, Documentation> ArgumentDocumentation { get; set; } = new Dictionary<string, Documentation>(StringComparer.OrdinalIgnoreCase);
	}

	public class SchemaDocumentationReader
	{
		public static SchemaDocumentation ReadSchemaDoc(Stream schemaDocStream)
		{
			SchemaDocumentation schemaDocumentation = new SchemaDocumentation();

			using (XmlReader reader = XmlReader.Create(schemaDocStream))
			{
				XElement root = XDocument.Load(reader).Root;

				root.Verify("docs");

				if (root == null)
					return schemaDocumentation;

				foreach (XElement entity in root.Elements("entity"))
				{
					string entityName = entity.Attribute("ref", null);
					// Entity refs are not checked for empty here, unlike property and verb refs. A
					// repeated ref replaces the earlier entry, and refs that differ only in case
					// share one entry.
					schemaDocumentation.EntityTypeDocumentation[entityName] = ReadEntityTypeDoc(entity);
				}
			}

			return schemaDocumentation;
		}

		private static EntityTypeDocumentation ReadEntityTypeDoc(XElement elt)
		{
			// An entity without a summary child gets empty documentation text.
			EntityTypeDocumentation entityTypeDoc = new EntityTypeDocumentation(new Documentation(elt.Element("summary")?.Value ?? string.Empty));
			foreach (XElement property in elt.Elements("property"))
			{
				string propertyName = property.Attribute("ref", null);
				if (!string.IsNullOrEmpty(propertyName))
				{
					// The text is XElement.Value, which joins the text of the element and all of
					// its descendants.
					entityTypeDoc.PropertyDocumentation[propertyName] = new Documentation(property.Value);
				}
			}

			foreach (XElement verb in elt.Elements("verb"))
			{
				string verbName = verb.Attribute("ref", null);
				if (!string.IsNullOrEmpty(verbName))
				{
					entityTypeDoc.VerbDocumentation[verbName] = ReadVerbDoc(verb);
				}
			}
			return entityTypeDoc;
		}

		private static VerbDocumentation ReadVerbDoc(XElement verb)
		{
			// Without a summary child, the verb's text falls back to verb.Value, which joins all
			// descendant text, including the param text. For example, <verb ref="Run">Starts
			// it<param ref="x">the id</param></verb> gives "Starts itthe id".
			VerbDocumentation verbDocumentation = new VerbDocumentation(new Documentation(verb.Element("summary")?.Value ?? verb.Value));
			foreach (XElement arg in verb.Elements("param"))
			{
				string argumentName = arg.Attribute("ref", null);
				// Params without a ref are skipped; for a repeated ref, the last one read is kept.
				if (!string.IsNullOrEmpty(argumentName))
				{
					verbDocumentation.ArgumentDocumentation[argumentName] = new Documentation(arg.Value);
				}
			}
			return verbDocumentation;
		}
	}
}
