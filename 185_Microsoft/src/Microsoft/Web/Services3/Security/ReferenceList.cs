using System;
using System.Xml;
using System.Collections;

using Microsoft.Web.Services3.Xml;

namespace Microsoft.Web.Services3.Security 
{
    /// <summary>
    /// Represents an xenc:ReferenceList element that identifies one or more XmlElements that have
    /// been encrypted using the same encryption key or one or more EncryptedKey elements that have been encrypted 
    /// using the same key.  Each xenc:ReferenceList element contains one or more xenc:DataReference elements 
    /// that identify encrypted XmlElements to be decrypted with one key or one or more xenc:KeyReference elements that 
    /// identify EncryptedKey elements to be decrypted with one key. 
    /// </summary>
    /// <remarks>
    /// This class is used in conjunction with an <see cref="EncryptedKey"/> helper to construct a WS-Security
    /// wait list of encryption elements that have been encrypted with the key contained in the EncryptedKey.  It contains
    /// xenc:DataReferences pointing to xenc:EncryptedData elements.  Once an EncryptedKey has been decrypted that
    /// key can be used to decrypt any EncryptedData elements in the wait list of the EncryptedKey.
    /// </remarks>
    public class ReferenceList : IXmlElement 
    {
        /// <summary>
        /// Ids are stored without the leading '#', which lets Contains match an id with or without
        /// it.
        /// </summary>
        private ArrayList _refList = new ArrayList();

        /// <summary>
        /// Creates an instance of a reference list by default.
        /// </summary>
        public ReferenceList() 
        {
        }

        /// <summary>
        /// Creates an instance of a reference list from an XmlElement.
        /// </summary>
        /// <param name="element">
        /// An XmlElement that contains the serialized SecurityTokenReferenceList to be loaded.
        /// </param>
        /// <seealso cref="LoadXml"/>
        public ReferenceList( XmlElement element ) 
        {
            LoadXml( element );
        }

        /// <summary>
        /// Add an identifier to this reference list to identify an encrypted element.
        /// </summary>
        /// <param name="reference">
        /// The reference to add.  This reference may or may not begin with a "#"
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// This method throws an ArgumentNullException if the supplied reference is null
        /// or zero length.
        /// </exception>
        public void Add( string reference ) 
        {
            // An empty string is rejected too, also with ArgumentNullException.
            if ( reference == null || reference.Length == 0 ) 
            {
                throw new ArgumentNullException( "reference" );
            }

            if ( reference.StartsWith("#", StringComparison.Ordinal) ) 
            {
                // Only one '#' is removed, so "##a" is stored as "#a".
                _refList.Add( reference.Substring( 1 ) );  // removing the leading #
            }
            else 
            {
                _refList.Add( reference );
            }
        }

        /// <summary>
        /// Add an identifier to this reference list at the beginning to identify an encrypted element.
        /// </summary>
        /// <param name="reference">
        /// The reference to add first.  This reference may or may not begin with a "#"
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// This method throws an ArgumentNullException if the supplied reference is null
        /// or zero length.
        /// </exception>
        public void Prepend( string reference ) 
        {
            // Same rules as Add, but the id goes to the front, so GetXml writes it first.
            if ( reference == null || reference.Length == 0 ) 
            {
                throw new ArgumentNullException( "reference" );
            }

            if ( reference.StartsWith("#", StringComparison.Ordinal) ) 
            {
                _refList.Insert( 0, reference.Substring( 1 ) );  // removing the leading #
            }
            else 
            {
                _refList.Insert( 0, reference );
            }
        }

        internal void Clear() 
        {
            _refList.Clear();
        }

        /// <summary>
        /// Checks to see if the reference id passed in is contained in the ReferenceList.
        /// </summary>
        /// <param name="reference">
        /// The reference id to see if it exists in the ReferenceList object. This reference 
        /// may or may not begin with a "#"
        /// </param>
        /// <returns>
        /// True if it exists, otherwise false.
        /// </returns>
        /// <exception cref="ArgumentNullException">
        /// This method throws an ArgumentNullException if the supplied reference is null.
        /// </exception>
        public bool Contains( string reference) 
        {
            // An empty string is not rejected here. It is never found, because Add refuses empty
            // ids.
            if (reference == null) 
            {
                throw new ArgumentNullException("reference");
            }

            if (reference.StartsWith("#", StringComparison.Ordinal)) 
            {
                return _refList.Contains( reference.Substring( 1 ));  // removing the leading #
            }
            else 
            {
                return _refList.Contains( reference );
            }
        }

        /// <summary>
        /// Gets the number of references in the reference list.
        /// </summary>
        public int Count 
        {
            get 
            {
                return _refList.Count;
            }
        }

        /// <summary>
        /// Returns an IEnumerator to allow iteration through each Uri element in the reference list.
        /// </summary>
        /// <returns>An IEnumerator instance.</returns>
        public IEnumerator GetEnumerator() 
        {
            return _refList.GetEnumerator();
        }

        /// <summary>
        /// Builds an XmlElement representing the ReferenceList.
        /// </summary>
        /// <param name="document">The document that will be the owner document for the created XmlElement.</param>
        /// <returns>An XmlElement representing this ReferenceList.</returns>
        /// <seealso cref="LoadXml"/>
        public XmlElement GetXml( XmlDocument document ) 
        {
            if ( document == null ) 
            {
                throw new ArgumentNullException( "document" );
            }

            XmlElement referenceList = document.CreateElement( XmlNames.XENC_Prefix, XmlNames.XENC_ReferenceList, "http://www.w3.org/2001/04/xmlenc#" );
            
            foreach ( string item in _refList ) 
            {
                // Every entry is written as a DataReference, never as a KeyReference.
                XmlElement dataRef = document.CreateElement( XmlNames.XENC_Prefix, XmlNames.XENC_DataReference, "http://www.w3.org/2001/04/xmlenc#" );

                // Stored ids normally lack '#'. One that still starts with '#' (added as "##x") is
                // written unchanged instead of gaining another.
                if ( item.StartsWith( "#", StringComparison.Ordinal ) ) 
                {
                    dataRef.SetAttribute( XmlNames.XENC_URI, item );
                }
                else 
                {
                    dataRef.SetAttribute( XmlNames.XENC_URI, "#" + item );
                }
                referenceList.AppendChild( dataRef );
            }
            return referenceList;
        }

        /// <summary>
        /// Initializes this reference list instance with the contents of an XmlElement.
        /// </summary>
        /// <param name="element">
        /// An XmlElement to load the ReferenceList instance from.
        /// </param>
        /// <seealso cref="GetXml"/>
        public void LoadXml( XmlElement element ) 
        {
            if ( element == null ) 
            {
                throw new ArgumentNullException( "element" );
            }

            if ( element.LocalName != XmlNames.XENC_ReferenceList ||
                 element.NamespaceURI != "http://www.w3.org/2001/04/xmlenc#" )
            {
                throw new ArgumentException( SR.GetString("WSE002", XmlNames.XENC_ReferenceList, element.LocalName, element.NamespaceURI));
            }

            // Loaded ids are appended to any already present; the list is not cleared first. Only
            // DataReference elements are read, and KeyReference children are skipped.
            foreach ( XmlNode node in element.ChildNodes ) 
            {
                if ( node.LocalName == XmlNames.XENC_DataReference && node.NamespaceURI == "http://www.w3.org/2001/04/xmlenc#" ) 
                {
                    // The name and namespace test matches only elements, since text nodes have a
                    // local name of "#text".
                    string uri = ((XmlElement)node).GetAttribute( XmlNames.XENC_URI );
                    // References with an empty or missing URI are skipped, so loading XML never
                    // triggers the exception in Add.
                    if ( uri.Length != 0 ) 
                    {
                        Add( uri );
                    }
                }
            }
        }
    }
}
