/*
 * Parses the root "informationModel" XML element, which has no parent, turning each "entity" and
 * "relationship" child into a schema type. Each parsed type is registered in the shared parser
 * context and also kept in a local list in document order. Resolving walks the schema's entity
 * list first and then its relationship list. Serializing writes the locally kept types back in the
 * order they were parsed.
 */
namespace ValteMex.Data.Entity.SchemaModel{
	using System;
	using System.Xml;
	using System.Collections.Generic;

	public class InformationModelElement : SchemaElement {

		private List<SchemaType> schemaTypes = new List<SchemaType>();


		public InformationModelElement () : base (null) {}


		public override string XmlElementName {
			get {
				return "informationModel";
			}
		}

		public List<SchemaType> SchemaTypes { get { return schemaTypes; } }

		/// <summary>
		/// Gives the base class the first chance at each node; a false result leaves the node
		/// unhandled for the caller.
		/// </summary>
		protected override bool HandleElement(ParserContext parserContext) {
			if (base.HandleElement(parserContext)) {
				return true;
			}

			if (IsEntity(parserContext.Reader)) {
				HandleEntityElement(parserContext);
				return true;
			}

			if (IsRelationship(parserContext.Reader)) {
				HandleRelationshipElement(parserContext);
				return true;
			}

			return false;
		}

		private bool IsEntity(XmlReader reader) {
			// Matches only element nodes whose local name is exactly "entity" under ordinal,
			// case-sensitive comparison, so "Entity" is not accepted.
			return reader.LocalName.Equals("entity", StringComparison.Ordinal) && reader.NodeType == XmlNodeType.Element;
		}

		private bool IsRelationship(XmlReader reader) {
			return reader.LocalName.Equals("relationship", StringComparison.Ordinal) && reader.NodeType == XmlNodeType.Element;
		}

		private void HandleEntityElement(ParserContext parserContext) {
			EntityType entity = new EntityType(this);
			entity.Parse(parserContext);
			// A duplicate full name only records an error; the entity is still added to the
			// context and to the local list, so parsing goes on and both copies are kept.
			if (parserContext.Entities.Contains(entity.FullName)) {
				parserContext.AddError(ErrorCode.AlreadyDefined, SchemaErrorSeverity.Error, string.Format("Entity {0} already defined", entity.FullName));
			}

			parserContext.Entities.Add(entity);
			schemaTypes.Add(entity);
		}

		private void HandleRelationshipElement(ParserContext parserContext) {
			Relationship relationship = new Relationship(this);
			relationship.Parse(parserContext);
			// Like entities, a duplicate relationship records an error but is still added to both
			// lists.
			if (parserContext.Relationships.Contains(relationship.FullName)) {
				parserContext.AddError(ErrorCode.AlreadyDefined, SchemaErrorSeverity.Error, string.Format("Relationship {0} already defined", relationship.FullName));
			}

			parserContext.Relationships.Add(relationship);
			schemaTypes.Add(relationship);
		}

		/// <summary>
		/// Resolves from the schema's lists rather than the local list, and does all entities
		/// before any relationship.
		/// </summary>
		internal override void Resolve(ResolveContext context) {
			context.Schema.Entities.ForEach(entity => entity.Resolve(context));
			context.Schema.Relationships.ForEach(relationship => relationship.Resolve(context));
		}

		protected override void SerializeContent(XmlWriter writer) {
			schemaTypes.ForEach(type => type.Serialize(writer));
		}
	}
}
