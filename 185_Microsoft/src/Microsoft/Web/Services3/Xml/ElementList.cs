using System;
using System.Collections;
using System.Xml;

namespace Microsoft.Web.Services3.Xml {
	/// <summary>
	/// <para>
	/// Represents a collection of <see cref="System.Xml.XmlElement"/>.
	/// </para>
	/// </summary>
	public class ElementList : ICollection, IEnumerable
	{
		/// <summary>
		/// <para>
		/// Initializes a new instance of the <see cref="ElementList"/> class.
		/// </para>
		/// </summary>
		public ElementList() {}
		private ArrayList _innerList = new ArrayList();
		private XmlDocument _document;	// This is the owner document for all elements contained in the ElementList.

		/// <summary>
		/// <para>
		/// Gets the element at this specified index of the <see cref="ElementList"/>.
		/// </para>
		/// <para>
		/// This property sets an element to a new value.
		/// </para>
		/// </summary>
		/// <param name="index">
		/// <para>A 32-bit integer.</para>
		/// </param>
		/// <returns>
		/// <para>An <see cref="Object"/>.</para>
		/// </returns>
		public XmlElement this[int index]
		{
			get { return _innerList[index] as XmlElement; }
			set { _innerList[index] = value; }
		}

		/// <summary>
		/// <para>
		/// Adds an object to this <see cref="ElementList"/> instance.
		/// </para>
		/// </summary>
		/// <param name="element">
		/// <para>An <see cref="Object"/> to add to this instance.</para>
		/// </param>
		/// <returns>
		/// <para>A 32-bit signed integer.</para>
		/// </returns>
		public int Add(XmlElement element)
		{
			if (element == null)
				throw new ArgumentNullException("element");

			if (_document == null)
				_document = new XmlDocument();

			// A deep import into the list's own document, so later edits to the caller's element
			// are not seen in the list.
			return _innerList.Add(_document.ImportNode(element, true) as XmlElement);
		}

		/// <summary>
		/// <para>
		/// Removes all objects from this <see cref="ElementList"/> instance.
		/// </para>
		/// </summary>
		public void Clear()
		{
			_innerList.Clear();
		}

		/// <summary>
		/// <para>
		/// Copies the elements of this <see cref="ElementList"/> to a
		/// one-dimensional array, starting at a particular index. 
		/// </para>
		/// </summary>
		/// <param name="array">
		/// <para>The array into which the objects are copied.</para>
		/// </param>
		/// <param name="index">
		/// <para>The index of the target array where copying begins.</para>
		/// </param>
		void ICollection.CopyTo(Array array, int index)
		{
			_innerList.CopyTo(array, index);
		}

		/// <summary>
		/// <para>
		/// Copies the elements of this <see cref="ElementList" /> to a
		/// one-dimensional array, starting at a particular index. 
		/// </para>
		/// </summary>
		/// <param name="array">
		/// <para>The array into which the objects are copied.</para>
		/// </param>
		/// <param name="index">
		/// <para>The index of the target array where copying begins.</para>
		/// </param>
		public void CopyTo(XmlElement[] array, int index)
		{		
			if (array == null)
				throw new ArgumentNullException("array");

			((ICollection)this).CopyTo(array, index);
		}
		
		/// <summary>
		/// <para>
		/// Determines whether an element is in an instance of <see cref="ElementList" />.
		/// The method compares both the ElementNames and Values
		/// </para>
		/// </summary>
		/// <param name="element">
		/// <para>The <see cref="XmlElement" /> contained in the <see cref="ElementList" />.</para>
		/// </param>
		/// <returns>
		/// <para>
		/// <see langword="true" /> if <see cref="XmlElement" /> is found
		/// in the collection; otherwise, <see langword="false" />.
		/// </para>
		/// </returns>
		public bool Contains(XmlElement element)
		{
			if (element == null)
				throw new ArgumentNullException("element");

			// Uses value comparison, the same as IndexOf, so an equal element from another
			// document is found.
			return (IndexOf(element) == -1) ? false : true;
		}

		/// <summary>
		/// <para>
		/// Gets the number of contained elements.
		/// </para>
		/// <para>
		/// The number of elemts in the <see cref="!:ElementList" />.
		/// </para>
		/// </summary>
		public int Count
		{
			get { return _innerList.Count; }
		}

		public override bool Equals(object obj)
		{
			if (obj == null || !(obj is ElementList))
				return false;						
			ElementList other = obj as ElementList;
			

			if (Count != other.Count)
				return false;

			for(int i=0;i<Count;i++)
			{
				// Compares in order; the same elements in another order are not equal.
				if (Utility.CompareXmlElement(this[i],other[i]) != 0)
				{
					return false;
				}
			}

			return true;
		}
		/// <summary>
		/// <para>
		/// Returns a enumerator that can iterate through the <see cref="ElementList"/>.
		/// </para>
		/// </summary>
		/// <returns>
		/// <para>An <see cref="IEnumerator"/> for the entire <see cref="ElementList"/>.</para>
		/// </returns>
		public IEnumerator GetEnumerator()
		{
			return _innerList.GetEnumerator();
		}

		/// <summary>
		/// Sums name, namespace and text hashes per element, unchecked, so overflow wraps around.
		/// Equal lists have equal sums as long as CompareXmlElement treats these fields as equal.
		/// </summary>
		public override int GetHashCode()
		{
			int retVal = 0;
			for(int i=0;i<Count;i++)
			{
				retVal+=this[i].LocalName.GetHashCode();
				retVal+=this[i].NamespaceURI.GetHashCode();
				retVal+=this[i].InnerText.GetHashCode();
			}

			return retVal;
		}

		/// <summary>
		/// <para>
		/// Returns the zero-based index of the first occurrence of a value in the <see cref="ElementList"/>.
		/// </para>
		/// </summary>
		/// <param name="element">
		/// <para>The <see cref="XmlElement"/> contained in the <see cref="ElementList"/>.</para>
		/// </param>
		/// <returns>
		/// <para>
		/// A 32-bit signed integer respesenting the zero-based index of the first occurrence
		/// of the value parameter, if found; otherwise, -1.
		/// </para>
		/// </returns>
		public int IndexOf(XmlElement element)
		{
			if (element == null)
				throw new ArgumentNullException("element");

			for (int i = 0; i < _innerList.Count; i++)
			{
				XmlElement item = _innerList[i] as XmlElement;
				int pos = Utility.CompareXmlElement(item, element);
		
				if (pos == 0 )
					return i;
			}

			return -1;
		}

		/// <summary>
		/// <para>
		/// Gets a value indicating whether the <see cref="ElementList"/> has a fixed size.
		/// </para>
		/// <para>
		/// <see langword="true" /> if the <see cref="ElementList"/> has a fixed size;
		/// otherwise, <see langword="false" />.
		/// </para>
		/// </summary>
		public bool IsFixedSize
		{
			get { return _innerList.IsFixedSize; }
		}

		/// <summary>
		/// <para>
		/// Gets a value indicating whether the <see cref="ElementList"/> is read-only.
		/// </para>
		/// <para>
		/// <see langword="true" /> if the <see cref="ElementList"/> is flagged as read-only;
		/// otherwise, <see langword="false" />.
		/// </para>
		/// </summary>
		public bool IsReadOnly
		{
			get { return _innerList.IsReadOnly; }
		}

		/// <summary>
		/// <para>
		/// Gets a value indicating whether access to the <see cref="ElementList"/>
		/// is synchronized (thread-safe).
		/// </para>
		/// <para>
		/// <see langword="true" /> if access
		/// to the <see cref="ElementList"/>
		/// is synchronized (thread-safe); otherwise, <see langword="false" />.
		/// </para>
		/// </summary>
		public bool IsSynchronized
		{
			get { return _innerList.IsSynchronized; }
		}

		/// <summary>
		/// <para>
		/// Removes the first occurrence of an element from an instance of the <see cref="ElementList"/>.
		/// </para>
		/// </summary>
		/// <param name="element">
		/// <para>The <see cref="XmlElement"/> contained in the <see cref="ElementList"/>.</para>
		/// </param>
		public void Remove(XmlElement element)
		{
			// A null element is ignored instead of raising an exception, unlike IndexOf.
			if (null == element)
				return;

			int pos = IndexOf(element);
			if (pos != -1)
				_innerList.RemoveAt(pos);
		}

		/// <summary>
		/// <para>
		/// Removes the element at the specified index of an instance of the <see cref="ElementList"/>.
		/// </para>
		/// </summary>
		/// <param name="index">
		/// <para>The zero-based index of the element to remove.</para>
		/// </param>
		public void RemoveAt(int index)
		{
			_innerList.RemoveAt(index);
		}

		/// <summary>
		/// <para>
		/// Gets an object that can be used to synchronize access to the
		/// <see cref="ElementList"/>.
		/// </para>
		/// </summary>
		public object SyncRoot
		{
			get { return _innerList.SyncRoot; }
		}
	}
}
