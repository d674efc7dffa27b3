/*
 * Keeps an ordered list of XML attributes, each added one deep-copied into a private XmlDocument
 * that the list creates on its first Add, so stored items are separate from the caller's document.
 * Contains, IndexOf and Remove match by value through Utility.CompareXmlAttribute. Equals and
 * GetHashCode instead compare local name, namespace URI and inner text position by position. The
 * remaining ICollection members pass through to the inner ArrayList.
 */
using System;
using System.Collections;
using System.Xml;

namespace Microsoft.Web.Services3.Xml {
	/// <summary>
	/// Represents a collection of <see cref="System.Xml.XmlAttribute"/>.
	/// </summary>
	public class AttributeList : ICollection, IEnumerable {
		/// <summary>
		/// <para>Initializes a new instance of the <see cref="AttributeList"/> class.</para>
		/// </summary>
		public AttributeList() {}

		private ArrayList _innerList = new ArrayList();

		/// <summary>
		/// Created on the first Add and then kept as owner of every copy that Add imports; Clear
		/// leaves it in place.
		/// </summary>
		private XmlDocument _document;

		public XmlAttribute this[int index] {
			get { return _innerList[index] as XmlAttribute; }
			// The setter stores the given node as is, without the import that Add performs, so
			// that item keeps its own owner document.
			set { _innerList[index] = value; }
		}

		public int Add(XmlAttribute element) {
			if (element == null)
				throw new ArgumentNullException("element");

			if (null == _document)
				_document = new XmlDocument();

			// The returned index is the copy's position; later changes to the argument do not
			// reach the stored copy.
			return _innerList.Add(_document.ImportNode(element, true) as XmlAttribute);
		}

		public void Clear() {
			_innerList.Clear();
		}

		void ICollection.CopyTo(Array array, int index) {
			_innerList.CopyTo(array, index);
		}

		public void CopyTo(XmlAttribute[] array, int index) {
			if (array == null)
				throw new ArgumentNullException("array");

			((ICollection)this).CopyTo(array, index);
		}
		
		public bool Contains(XmlAttribute element) {
			if (element == null)
				throw new ArgumentNullException("element");

			int pos = -1;

			for (int i = 0; i < _innerList.Count; i++)
			{
				XmlAttribute item = _innerList[i] as XmlAttribute;
				// Matching is by value through CompareXmlAttribute, not by reference, as in IndexOf
				// and Remove.
				pos = Utility.CompareXmlAttribute(item, element);
		
				if (pos == 0)
					return true;
			}

			return false;
		}

		public int Count {
			get { return _innerList.Count; }
		}

		public override bool Equals(object obj) {
			if (obj == null || !(obj is AttributeList))
				return false;
			AttributeList other = obj as AttributeList;
			if (Count != other.Count)
				return false;
			for (int i=0; i<Count; i++)
			{
				// Order matters and prefixes are ignored, so two lists holding the same attributes
				// in a different order are unequal.
				if (this[i].LocalName != other[i].LocalName ||
					this[i].NamespaceURI != other[i].NamespaceURI ||
					this[i].InnerText != other[i].InnerText)
					return false;
			}
			return true;
		}

		public override int GetHashCode() {
			int retVal = 0;
			for (int i = 0; i < Count; i++)
			{
				// Hashing the same three values that Equals compares keeps equal lists at equal
				// hash codes; reordering does not change the sum.
				retVal += this[i].LocalName.GetHashCode();
				retVal += this[i].NamespaceURI.GetHashCode();
				retVal += this[i].InnerText.GetHashCode();
			}
			return retVal;
		}
		
		public IEnumerator GetEnumerator() {
			return _innerList.GetEnumerator();
		}

		public int IndexOf(XmlAttribute element) {
			if (element == null)
				throw new ArgumentNullException("element");

			for (int i = 0; i < _innerList.Count; i++)
			{
				if (Utility.CompareXmlAttribute(_innerList[i] as XmlAttribute, element) == 0)
					return i;
			}

			return -1;
		}

		public bool IsFixedSize {
			get { return _innerList.IsFixedSize; }
		}

		public bool IsReadOnly {
			get { return _innerList.IsReadOnly; }
		}

		public bool IsSynchronized {
			get { return _innerList.IsSynchronized; }
		}

		public void Remove(XmlAttribute element) {
			// A null argument searches by reference for a null entry, which only the indexer
			// setter can place; otherwise the first value match is removed.
			int index = element == null ? _innerList.IndexOf(element) : IndexOf(element);
			if (index >= 0)
				_innerList.RemoveAt(index);
		}

		public void RemoveAt(int index) {
			_innerList.RemoveAt(index);
		}

		public object SyncRoot {
			get { return _innerList.SyncRoot; }
		}
	}
}
