using System;
using System.Xml;

using Microsoft.Web.Services3.Xml;

namespace Microsoft.Web.Services3.Security {
    
    /// <summary>
    /// Represents a WS-SecureConversation properties element.  This element is included in the body of a 
    /// WS-SecureConversation RequestSecurityToken or RequestSecurityTokenResponse element.
    /// </summary>
    /// <remarks>
    /// This component is used in conjunction with the WS-Trust and WS-SecureConversation classes.  The 
    /// properties element is included in a WS-SecureConversation bootstrap message.  It is not used independently
    /// any except in this context.
    /// </remarks>
    /// <seealso cref="SecurityContextTokenService"/>
    /// <seealso cref="RequestSecurityToken"/>
    /// <seealso cref="RequestSecurityTokenResponse"/>
    public class Properties : IXmlElement
    {
        private Nonce _nonce;
        /// <summary>
        /// An empty string means the child is omitted from the XML. The setters reject null so the
        /// Length checks never see null.
        /// </summary>
        private string _name = String.Empty;
        private string _label = String.Empty;

        /// <summary>
        /// Default constructor.
        /// </summary>
        public Properties()
        {
        }

        /// <summary>
        /// Creates an instance of a properties element from an XmlElement. This is used for when a 
        /// WS-SecureConversation bootstrap message is received from a remote endpoint.
        /// </summary>
        /// <param name="element">
        /// The XmlElement to initialize this properties instance with.
        /// </param>
        /// <seealso cref="LoadXml"/>
        /// <seealso cref="GetXml( XmlDocument )"/>
        public Properties( XmlElement element )
        {
            LoadXml( element );
        }

        /// <summary>
        /// Builds an XmlElement representing this elements.
        /// </summary>
        /// <param name="document">The document that will be the owner document for the created XmlElement.</param>
        /// <returns>An XmlElement representing this element.</returns>
        /// <seealso cref="LoadXml"/>
        public XmlElement GetXml( XmlDocument document )
        {
            if ( document == null )
            {
                throw new ArgumentNullException( "document" );
            }
            XmlElement properties = document.CreateElement( XmlNames.WSSC_PREFIX, XmlNames.WSSC_Properties, "http://schemas.xmlsoap.org/ws/2005/02/sc" );
            XmlElement child = null;
            // Children are written in the order Name, Label, Nonce, and only the ones that are
            // set.
            if ( _name.Length != 0 )
            {
                child = document.CreateElement( XmlNames.WSSC_PREFIX, XmlNames.WSSC_Name, "http://schemas.xmlsoap.org/ws/2005/02/sc" );
                child.InnerText = _name;
                properties.AppendChild( child );
            }
            if ( _label.Length != 0 )
            {
                child = document.CreateElement( XmlNames.WSSC_PREFIX, XmlNames.WSSC_Label, "http://schemas.xmlsoap.org/ws/2005/02/sc" );
                child.InnerText = _label;
                properties.AppendChild( child );
            }
            if (_nonce != null) 
            {
                // The one-argument overload writes the nonce in the WS-Security namespace.
                properties.AppendChild(_nonce.GetXml(document));
            }
            return properties;
        }

        /// <summary>
        /// Gets and sets the label for this properties element. 
        /// </summary>
        public string Label
        {
            get
            {
                return _label;
            }
            set
            {
                if ( value == null )
                {
                    throw new ArgumentNullException( "Label" );
                }
                _label = value;
            }
        }

        /// <summary>
        /// Initializes this properties instance with the specified XmlElement
        /// </summary>
        /// <param name="element">The XmlElement to initialize this properties instance with.</param>
        /// <seealso cref="GetXml( XmlDocument )"/>
        public void LoadXml( XmlElement element )
        {
            if ( element == null )
            {
                throw new ArgumentNullException( "element" );
            }
            if ( element.LocalName != XmlNames.WSSC_Properties ||
                 element.NamespaceURI != "http://schemas.xmlsoap.org/ws/2005/02/sc" )
            {
                throw new ArgumentException( SR.GetString( "WSE002", XmlNames.WSSC_Properties, element.LocalName, element.NamespaceURI ) );
            }

            // Reset first so values from an earlier load do not survive when the element lacks
            // those children.
            _name = String.Empty;
            _label = String.Empty;
            _nonce = null;

            if ( element.HasChildNodes )
            {
                foreach ( XmlNode child in element.ChildNodes )
                {
                    XmlElement childElement = child as XmlElement;
                    if ( childElement != null )
                    {
                        // A Nonce child is recognised only in the WS-Security namespace. One in
                        // the SecureConversation namespace is ignored, although Nonce itself would
                        // accept it.
                        if ( childElement.NamespaceURI == "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-secext-1.0.xsd" ) 
                        {
                            switch (childElement.LocalName) 
                            {
                            case XmlNames.WSSE_Nonce:
                                _nonce = new Nonce( childElement );
                                break;
                            }
                        }

                        if ( childElement.NamespaceURI == "http://schemas.xmlsoap.org/ws/2005/02/sc" )
                        {
                            switch ( childElement.LocalName )
                            {
                                case XmlNames.WSSC_Name:
                                    // When a child repeats, the last one wins. Unknown children in
                                    // either namespace are ignored.
                                    _name = Utility.GetNodeText( childElement, true );
                                    break;
                                case XmlNames.WSSC_Label:
                                    _label = Utility.GetNodeText( childElement, true );
                                    break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets and sets the Name for this properties element.
        /// </summary>
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                if ( value == null )
                {
                    throw new ArgumentNullException( "Name" );
                }
                _name = value;
            }
        }

        /// <summary>
        /// Gets and sets the Nonce for this request properties element.
        /// </summary>
        public Nonce Nonce 
        {
            get 
            {
                return _nonce;
            }
            set 
            {
                _nonce = value;
            }
        }
    }
}
