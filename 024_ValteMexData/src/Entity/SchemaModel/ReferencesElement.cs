/*
 * Holds the "reference" children of a "references" XML element as an ordered list. Parsing appends
 * each child in document order, resolving and serializing visit them in that order, and
 * enumeration yields them the same way. The start element is written with no attributes.
 */
namespace ValteMex.Data.Entity.SchemaModel {
	using System.Xml;
	using System.Collections.Generic;


	public class ReferencesElement : SchemaElement, IEnumerable<ReferenceElement> {

		private List<ReferenceElement> references = new List<ReferenceElement>();

		public ReferencesElement(SchemaElement parent) : base(parent) {}

		public override string XmlElementName {
			get {
				return XmlNames.References;
			}
		}

		/// <summary>
		/// Index access goes straight to the list, so an index outside 0 to Count-1 throws.
		/// </summary>
		public ReferenceElement this[int index] { get { return references[index]; } }
		public int Count { get { return references.Count; } }

		protected override bool HandleElement(ParserContext parserContext) {
			if (base.HandleElement(parserContext)) {
				return true;
			}

			// Only "reference" elements not taken by the base class are parsed; any other node is
			// left to the caller.
			if (CanHandleElement(parserContext.Reader, XmlNames.Reference)) {
				HandleReferenceElement(parserContext);
				return true;
			}

			return false;
		}

		private void HandleReferenceElement(ParserContext parserContext) {

			ReferenceElement reference = new ReferenceElement(this);
			reference.Parse(parserContext);

			references.Add(reference);
		}

		internal override void Resolve(ResolveContext context) {
			references.ForEach(reference => reference.Resolve(context));
		}


		protected override void SerializeContent(XmlWriter writer) {

			references.ForEach(reference => reference.Serialize(writer) );
		}	

		/// <summary>
		/// Overridden to be empty, so no attributes are written on the start element.
		/// </summary>
		protected override void SerializeStartElementAttributes(XmlWriter writer) {}

		#region IEnumerable<ReferenceElement> Members

		/// <summary>
		/// Yields references in parse order; an empty list yields nothing.
		/// </summary>
		public IEnumerator<ReferenceElement> GetEnumerator() {
			if (Count > 0) {
				foreach (ReferenceElement reference in references) {
					yield return reference;
				}
			}
		}

		#endregion

		#region IEnumerable Members

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
			return this.GetEnumerator();
		}

		#endregion

		private static class XmlNames {
			public const string References = @"references";
			public const string Reference = @"reference";
		}
	}
}
