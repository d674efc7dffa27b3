using System;
using System.Xml;
using System.Security.Cryptography;

using Microsoft.Web.Services3.Xml;

namespace Microsoft.Web.Services3.Security {
    /// <summary>
    /// Represents a WS-Security nonce element.  This element represents a non-repeating value that a service provider 
    /// uses to protect itself from replay attacks.  Typically this value is a large random number.
    /// </summary>
    /// <example>
    /// A nonce would normally be created at the client, added to a message and then
    /// transmitted across a network.
    ///
    /// <code>
    /// // create a new nonce containing 64 random bytes 
    /// Nonce nonce = new Nonce( 64 );
    /// 
    /// // create a message and sign with a UsernameToken
    /// SoapEnvelope request = new SoapEnvelope();
    /// 
    /// UsernameToken token = new UsernameToken( username, password, PasswordOption.SendHashed );
    /// // contruct the UsernameToken from the nonce
    /// token.Nonce = nonce.Value;
    /// token.Created = DateTime.UtcNow;
    ///
    /// request.Security.Tokens.Add( token );
    /// 
    /// request.Security.Elements.Add( new MessageSignature( token ) );
    /// </code>
    ///
    /// At the recipient the nonce can be extracted and processed from the token to help prevent replay attacks.
    /// 
    /// <code>
    /// public IInputMessage Invoke( IInvokerProxy proxy )
    /// {       
    ///     SoapEnvelope request = proxy.CurrentInputMessage as SoapEnvelope;
    ///     SoapEnvelope response = new SoapEnvelope();
    /// 
    ///     UsernameToken token = request.Security.Tokens[0] as UsernameToken;
    /// 
    ///     NonceCache.Process( token.Nonce );
    /// 
    ///     return response;
    /// }
    /// </code>
    /// </example> 
    public class Nonce : IXmlElement
    {
        /// <summary>
        /// One cryptographic generator is shared by all instances and created once, when the type
        /// is first used.
        /// </summary>
        private static readonly RandomNumberGenerator Generator = new RNGCryptoServiceProvider();

        private byte[] _nonce;
        private string _value;

        /// <summary>
        /// Creates an instance of a nonce from an XmlElement.
        /// </summary>
        /// <param name="element">
        /// The XmlElement to initialize this nonce instance with.
        /// </param>
        /// <seealso cref="LoadXml"/>
        /// <seealso cref="GetXml(XmlDocument)"/>
        public Nonce( XmlElement element )
        {
            LoadXml( element );
        }

        /// <summary>
        /// Creates an instance of a nonce containing the specified number of random bytes.
        /// </summary>
        /// <param name="size">The length of the nonce in bytes.</param>
        /// <seealso cref="LoadXml"/>
        /// <seealso cref="GetXml(XmlDocument)"/>
        public Nonce( int size ) 
        {
            // A size of zero gives an empty nonce and an empty Value. A negative size throws
            // OverflowException from the array allocation.
            _nonce = new byte[size];
            Generator.GetBytes( _nonce );
        }

        /// <summary>
        /// Gets the value of the nonce as a Base64 encoded string.
        /// </summary>
        public string Value 
        {
            get
            {
                // Base64 is computed once and cached, so _nonce must not change afterwards. For
                // example, 16 bytes give 24 characters and 64 bytes give 88.
                if ( _value == null )
                {
                    _value = Convert.ToBase64String( _nonce );
                }
                return _value;
            }
        }

        /// <summary>
        /// Gets if available, the raw nonce bytes.
        /// </summary>
        /// <returns>
        /// The nonce bytes
        /// </returns>
        public byte[] GetValueBytes() 
        {
            // Hands out a copy so callers cannot change the bytes behind the cached Value.
            return _nonce.Clone() as byte[];
        }

        /// <summary>
        /// Initializes this nonce instance with the specified XmlElement.
        /// </summary>
        /// <param name="element">
        /// The XmlElement to initialize this nonce instance with. This element may represent
        /// either a WS-Security nonce or one element from inside a WS-SecureConversation bootstrap.
        /// </param>
        /// <seealso cref="GetXml(XmlDocument)"/>
        public void LoadXml( XmlElement element )
        {
            if ( element == null ) 
            {
                throw new ArgumentNullException( "element" );
            }
            // Both the WS-Security and the WS-SecureConversation namespaces are accepted, so a
            // nonce from either kind of message can be loaded.
            if ( element.LocalName != XmlNames.WSSE_Nonce || 
                ( element.NamespaceURI != "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-secext-1.0.xsd" && 
                  element.NamespaceURI != "http://schemas.xmlsoap.org/ws/2005/02/sc" ) ) 
            {
                throw new ArgumentException( SR.GetString("WSE002", XmlNames.WSSE_Nonce, element.LocalName, element.NamespaceURI ));
            }

            // The text is kept verbatim as Value. Convert throws FormatException when it is not
            // valid Base64.
            _value = element.InnerXml;
            _nonce = Convert.FromBase64String( _value );
        }

        /// <summary>
        /// Builds an XmlElement representing this nonce.
        /// </summary>
        /// <param name="document">The document that will be the owner document for the created XmlElement.</param>
        /// <returns>An XmlElement representing this nonce.</returns>
        /// <seealso cref="LoadXml"/>
        public XmlElement GetXml( XmlDocument document ) 
        {
            if ( document == null ) 
            {
                throw new ArgumentNullException( "document" );
            }

            // Always writes the WS-Security namespace, whichever namespace the nonce was loaded
            // from.
            XmlElement element = document.CreateElement( XmlNames.WSSE_Prefix, XmlNames.WSSE_Nonce, "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-secext-1.0.xsd" );
            element.InnerText = this.Value;
            return element;
        }

        /// <summary>
        /// Builds an XmlElement representing this nonce.
        /// </summary>
        /// <param name="document">The document that will be the owner document for the created XmlElement.</param>
        /// <param name="useSCNamespace">If true an XmlElement representing a WS-SecureConversation nonce will
        /// be returned. If false an XmlElement representing a WS-Security nonce will be returned.</param>
        /// <returns>An XmlElement representing this nonce.</returns>
        /// <seealso cref="LoadXml"/>
        public XmlElement GetXml( XmlDocument document, bool useSCNamespace ) 
        {
            if ( document == null ) 
            {
                throw new ArgumentNullException( "document" );
            }

            XmlElement element = null;
            // Only the namespace and prefix differ between the two forms; the Base64 text is the
            // same.
            if ( useSCNamespace ) 
            {
                element = document.CreateElement( XmlNames.WSSC_PREFIX, XmlNames.WSSE_Nonce, "http://schemas.xmlsoap.org/ws/2005/02/sc" );
            }
            else
            {
                element = document.CreateElement( XmlNames.WSSE_Prefix, XmlNames.WSSE_Nonce, "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-secext-1.0.xsd" );
            }
            element.InnerText = this.Value;
            return element;
        }
    }
}
