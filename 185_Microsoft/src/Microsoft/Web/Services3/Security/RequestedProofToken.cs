using System;
using System.Xml;

using Microsoft.Web.Services3.Security.Tokens;
using Microsoft.Web.Services3.Xml;

namespace Microsoft.Web.Services3.Security {
    /// <summary>
    /// Represents an WS-Trust Requested ProofToken element that can be included in a WS-Trust RequestSecurityTokenResponse.
    /// This class contains the key material issued through the WS-Trust process that can be used to validate 
    /// messages sent by this client.
    /// </summary>
    /// <example>
    /// This element is normally received from a web service that is issuing a security token.
    /// <code>
    /// // Creating a request security token
    /// RequestSecurityToken rst = new RequestSecurityToken();
    /// 
    /// UsernameToken utoken = new UsernameToken( _username, _password, PasswordOption.SendPlainText );
    /// rst.Token = utoken;
    /// 
    /// rst.Context = "LogonToken";
    /// rst.TokenType = Token.WseSecurityContext09;
    /// 
    /// SoapEnvelope request = new SoapEnvelope();
    /// request.SetBodyObject( rst );
    /// 
    /// SoapClient client = new SoapClient( _service );
    /// // Invoking the service
    /// SoapEnvelope response = client.RequestResponse( "RequestSecurityToken", request );
    /// 
    /// // Extracting the security token response
    /// RequestSecurityTokenResponse rstr = response.GetBodyObject( typeof( RequestSecurityTokenResponse ) )  as RequestSecurityTokenResponse;
    /// 
    /// // Extracting the proof token from the response
    /// RequestedProofToken proof = rstr.RequestedProofToken;
    /// 
    /// // Extracting the key from the security token response
    /// byte[] keyBytes = proof.KeyBytes;
    /// 
    /// // Verifying the response as a shared signature created from the credentials.
    /// string decodedKey = Encoding.UTF8.GetString( keyBytes );
    /// </code>
    /// </example>
    public class RequestedProofToken : OpenElementElement, IXmlElement
    {
        /// <summary>
        /// Each constructor sets at most one of the key and the secret. Where both are present, the
        /// encrypted key wins in GetXml and KeyBytes.
        /// </summary>
        private EncryptedKey _encryptedKey;
        private BinarySecret _secret;
        private string _computedKeyAlgorithm;

        /// <summary>
        /// Default constructor.
        /// </summary>
        public RequestedProofToken() 
        {
        }

        /// <summary>
        /// Constructor taking the raw proof token bytes.
        /// </summary>
        /// <param name="secret">The raw proof token bytes.</param>
        public RequestedProofToken( byte[] secret ) 
        {
            // An empty array is rejected with ArgumentNullException as well as null.
            if ( secret == null || secret.Length == 0 ) 
            {
                throw new ArgumentNullException( "secret" );
            }
            _secret = new BinarySecret( secret );
        }

        /// <summary>
        /// Constructor taking the raw proof token bytes.
        /// </summary>
        /// <param name="key">The proof token key data.</param>
        /// <param name="encryptingToken">A security token used to encrypt the proof token.</param>
        /// <exception cref="ArgumentNullException">
        /// This method throws an ArgumentNullException if the supplied key or the supplied encrypting token
        /// are null.
        /// </exception>
        /// See <see cref="EncryptedKey"/>
        /// See <see cref="BinarySecret"/>
        public RequestedProofToken( byte[] key, SecurityToken encryptingToken ) 
        {
            if ( key == null || key.Length == 0 ) 
            {
                throw new ArgumentNullException( "key" );
            }
            if ( encryptingToken == null ) 
            {
                throw new ArgumentNullException( "encryptingToken" );
            }
            // The key is wrapped for encryptingToken, so only the holder of that token can recover
            // it.
            _encryptedKey = new EncryptedKey( encryptingToken, key );
        }

        /// <summary>
        /// Creates an instance of a RequestedProofToken from an XmlElement.
        /// </summary>
        /// <param name="element">
        /// An XmlElement representing the RequestedProofToken element.
        /// </param>
        /// <seealso cref="LoadXml"/>
        public RequestedProofToken( XmlElement element ) 
        {
            LoadXml( element );
        }

        /// <summary>
        /// Gets the <see cref="BinarySecret"/> contained in this element.  If the underlying proof
        /// token was encrypted this property will be null and the EncryptedKey property will contain the data.
        /// </summary>
        public BinarySecret BinarySecret 
        {
            get 
            {
                return _secret;
            }
        }

        /// <summary>
        /// Gets the <see cref="EncryptedKey"/> containing the encrypted proof token.
        /// </summary>
        public EncryptedKey EncryptedKey
        {
            get
            {
                return _encryptedKey;
            }
        }

        /// <summary>
        /// Builds an XmlElement representing this requested proof token.
        /// </summary>
        /// <param name="document">The document that will be the owner document for the created XmlElement.</param>
        /// <returns>An XmlElement representing this proof token.</returns>
        /// <seealso cref="LoadXml"/>
        public override XmlElement GetXml( XmlDocument document ) 
        {
            if ( document == null ) 
            {
                throw new ArgumentNullException( "document" );
            }

            XmlElement proofElement = document.CreateElement( XmlNames.WST_Prefix, XmlNames.WST_RequestedProofToken, "http://schemas.xmlsoap.org/ws/2005/02/trust" );

            // The encrypted key takes precedence, so a secret is written only when no encrypted
            // key exists.
            if ( _encryptedKey != null ) 
            {
                IMutableSecurityToken mutableSecurityToken = _encryptedKey.SecurityToken as IMutableSecurityToken;
                // Mutate runs only while KeyInfo has not been built yet, so an already prepared
                // key is left as it is.
                if ( mutableSecurityToken != null && _encryptedKey.KeyInfo == null )
                {
                    mutableSecurityToken.Mutate(); // mutate if necessary
                }

                proofElement.AppendChild( _encryptedKey.GetXml( document ) );
            }
            else if ( _secret != null ) 
            {
                proofElement.AppendChild( _secret.GetXml( document ) );
            }
            // ComputedKey follows the key child and is written only when the algorithm is
            // non-empty.
            if ( _computedKeyAlgorithm != null && _computedKeyAlgorithm.Length > 0 ) 
            {
                XmlElement child = document.CreateElement( XmlNames.WST_Prefix, XmlNames.WST_ComputedKey, "http://schemas.xmlsoap.org/ws/2005/02/trust");
                child.InnerText = _computedKeyAlgorithm;
                proofElement.AppendChild( child );
            }

            // Unrecognised children kept by LoadXml are appended last, so a load and rewrite keeps
            // them.
            GetXmlElements( document, proofElement );

            return proofElement;
        }

        /// <summary>
        /// Gets the raw proof token data.  This data is used as a key for a shared signature or a shared encryption key.
        /// </summary>
        public byte[] KeyBytes 
        {
            get 
            {
                if ( _encryptedKey != null ) 
                {
                    return _encryptedKey.KeyBytes;
                }
                else if ( _secret != null ) 
                {
                    return _secret.Value;
                }
                // Null when the element holds neither an encrypted key nor a binary secret.
                return null;
            }
        }

        /// <summary>
        /// Initializes this proof token instance with the specified XmlElement
        /// </summary>
        /// <param name="element">
        /// An XmlElement initialize this proof token instance with.
        /// </param>
        /// <seealso cref="GetXml"/>
        public override void LoadXml( XmlElement element ) 
        {
            if ( element == null ) 
            {
                throw new ArgumentNullException( "element" );
            }

            if ( element.LocalName != XmlNames.WST_RequestedProofToken ||
                 element.NamespaceURI != "http://schemas.xmlsoap.org/ws/2005/02/trust" )
            {
                throw new ArgumentException( SR.GetString("WSE002", XmlNames.WST_RequestedProofToken, element.LocalName, element.NamespaceURI));
            }

            // Clears the key, the secret and the unknown children so a reload does not mix in
            // earlier content.
            _encryptedKey = null;
            _secret = null;
            AnyElements.Clear();

            if ( element.HasChildNodes ) 
            {
                foreach ( XmlNode child in element.ChildNodes ) 
                {
                    XmlElement childElement = child as XmlElement;
                    if ( childElement != null ) 
                    {
                        if ( childElement.NamespaceURI == "http://www.w3.org/2001/04/xmlenc#" ) 
                        {
                            switch ( childElement.LocalName ) 
                            {
                            case XmlNames.XENC_EncryptedKey:
                                _encryptedKey = new EncryptedKey( childElement );
                                // The key is decrypted during loading, so the decrypting key must
                                // already be available. A failure propagates out of LoadXml and
                                // the constructor.
                                _encryptedKey.Decrypt();
                                break;
                            default:
                                AnyElements.Add( childElement );
                                break;
                            }
                        }
                        else if ( childElement.NamespaceURI == "http://schemas.xmlsoap.org/ws/2005/02/trust" ) 
                        {
                            switch ( childElement.LocalName ) 
                            {
                            case XmlNames.WST_BinarySecret:
                                _secret = new BinarySecret( childElement );
                                break;
                            case XmlNames.WST_ComputedKey:
                                _computedKeyAlgorithm = childElement.InnerText;
                                break;
                            default:
                                AnyElements.Add( childElement );
                                break;
                            }
                        }
                        else 
                        {
                            // Children in any other namespace are kept rather than rejected.
                            AnyElements.Add( childElement );
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets and sets the optional key algorithm of the token.
        /// </summary>
        /// <value>Default is null.</value>
        public string ComputedKeyAlgorithm 
        {
            get 
            {
                return _computedKeyAlgorithm;
            }
            set 
            {
                _computedKeyAlgorithm = value;
            }
        }
    }
}
