/*
 * Models a schema element named "reference" that carries one "schema" attribute, which
 * HandleAttribute captures while parsing and SerializeStartElementAttributes writes back.
 */
using System;
using System.Xml;

namespace ValteMex.Data.Entity.SchemaModel
{
	
	public class ReferenceElement : SchemaElement
	{
		private string schema;

		public ReferenceElement(SchemaElement parent)
			: base(parent)
		{
		}


		public override string XmlElementName
		{
			get { return "reference"; }
		}

		public string Schema
		{
			get { return schema; }
		}

		protected override bool HandleAttribute(ParserContext parserContext)
		{
			// The name match is ordinal, so only the exact lowercase "schema" is taken; every
			// other attribute goes to the base handler.
			if (parserContext.Reader.LocalName.Equals(AttributeName.Schema, StringComparison.Ordinal))
			{
				schema = parserContext.Reader.Value;
				return true;
			}

			return base.HandleAttribute(parserContext);
		}

		protected override void SerializeStartElementAttributes(XmlWriter writer)
		{
			writer.WriteAttributeString("schema", schema);
		}

		class AttributeName
		{
			public const string Schema = "schema";

			public AttributeName() { }
		}
	}
}
