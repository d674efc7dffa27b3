using System;
using System.Xml;

using Microsoft.Web.Services3.Security.Tokens;
using Microsoft.Web.Services3.Xml;

namespace Microsoft.Web.Services3.Security {
    /// <summary>
    /// Represents WS-Trust Requested Security Token element that can be included in a WS-Trust RequestSecurityTokenResponse.
    /// This class contains a security token that was issued through the WS-Trust process for subsequent access by the client.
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
    /// // Extracting the requested security token from the response
    /// RequestedSecurityToken requested = rstr.RequestedSecurityToken;
    /// 
    /// // Extracting the security token from the envelope
    /// SecurityToken token = requested.SecurityToken;
    /// </code>
    /// </example>
    public class RequestedSecurityToken : IXmlElement
    {
        /// <summary>
        /// The token that is wrapped. It is null until it is set, loaded, or passed to the
        /// constructor.
        /// </summary>
        private SecurityToken _securityToken;
        /// <summary>
        /// When set, GetXml emits the token signed by this token instead of its plain XML.
        /// </summary>
        private SecurityToken _signingToken;

        /// <summary>
        /// Allows RequestedSecurityToken instances to be constructed from SecurityTokens using assignment.
        /// </summary>
        /// <example>
        /// <code>
        /// SoapEnvelope response = new SoapEnvelope();
        /// response.Security.Tokens.Add( requestDispatcher.IssuerToken );
        ///
        /// RequestedSecurityToken requestedSecurityToken = requestDispatcher.IssuerToken;
        /// RequestSecurityTokenResponse rstr = new RequestSecurityTokenResponse();
        /// 
        /// rstr.TokenType = requestDispatcher.IssuerToken.TokenType;
        /// rstr.RequestedSecurityToken = requestedSecurityToken;
        /// </code>
        /// </example>
        public static implicit operator RequestedSecurityToken( SecurityToken token ) 
        {
            // A null token gives a wrapper whose SecurityToken is null, not a null wrapper.
            return new RequestedSecurityToken( token );
        }

        /// <summary>
        /// Allows RequestedSecurityToken instances to be dereferenced to SecurityTokens by assignment.
        /// </summary>
        /// <example>
        /// Using the GetIssuerToken helper method in an endpoint:
        /// <code>
        /// // read the security token used in the request
        /// SecurityToken requestToken = proxy.GetIssuerToken( request );
        /// 
        /// SoapEnvelope response = new SoapEnvelope();
        /// 
        /// // Add a wsu:Timestamp to the response envelope below the wsse:Security element with 
        /// // a created date of now and an expiration date of now + 5 minutes
        /// Timestamp timestamp = new Timestamp( TimeSpan.FromMinutes( 5 ) );
        /// response.Context.Add( timestamp );
        /// 
        /// // create a security token within a scope of a wsse:Security Element
        /// response.Security.Tokens.Add( requestDispatcher.IssuerToken );
        /// 
        /// // create an instance of the requested security token from a SecurityToken instance.
        /// // and set the resulting element to the ReuestedSecurityToken property.
        /// RequestedSecurityToken requestedSecurityToken = requestDispatcher.IssuerToken;
        /// RequestSecurityTokenResponse rstr = new RequestSecurityTokenResponse();
        /// rstr.TokenType = requestDispatcher.IssuerToken.TokenType;
        /// rstr.RequestedSecurityToken = requestedSecurityToken;
        /// rstr.Context = req.Context;
        /// 
        /// // build the ProofToken
        /// rstr.RequestedProofToken = new RequestedProofToken( requestDispatcher.Key, requestDispatcher.IssuerToken );
        ///
        /// // sign the new security token with the server's X509 certificate and include the certificate int
        /// // security header
        /// rstr.KeyInfoToken = requestDispatcher.ClientCertificateToken;
        /// 
        /// // sign the service response with the issuer's token
        /// response.Security.Elements.Add( new MessageSignature( requestDispatcher.IssuerToken ) );
        /// 
        /// // return the issued token response as the body of the response
        /// response.SetBodyObject( rstr );
        /// 
        /// // Return a SoapEnvelope containing the x509 cert and a signed security token response
        /// return response;
        /// </code>  
        /// </example>
        public static implicit operator SecurityToken( RequestedSecurityToken requestedSecurityToken ) 
        {
            // A null wrapper converts to a null token instead of throwing.
            if ( null == requestedSecurityToken ) 
            {
                return null;
            }
            return requestedSecurityToken.SecurityToken;
        }

        /// <summary>
        /// Creates an instance of a RequestedSecurityToken by default.
        /// </summary>
        public RequestedSecurityToken() 
        {
        }

        /// <summary>
        /// Creates an instance of a RequestedSecurityToken from a SecurityToken instance.
        /// </summary>
        /// <param name="securityToken">
        /// The SecurityToken to wrap with a RequestedSecurityToken instance.
        /// </param>
        /// <example>
        /// Using the GetIssuerToken helper method in an endpoint:
        /// <code>
        /// // read the security token used in the request
        /// SecurityToken requestToken = proxy.GetIssuerToken( request );
        /// 
        /// SoapEnvelope response = new SoapEnvelope();
        /// 
        /// // Add a wsu:Timestamp to the response envelope below the wsse:Security element with 
        /// // a created date of now and an expiration date of now + 5 minutes
        /// Timestamp timestamp = new Timestamp( TimeSpan.FromMinutes( 5 ) );
        /// response.Context.Add( timestamp );
        /// 
        /// // create a security token within a scope of a wsse:Security Element
        /// response.Security.Tokens.Add( requestDispatcher.IssuerToken );
        /// 
        /// // create an instance of the requested security token from a SecurityToken instance.
        /// // and set the resulting element to the ReuestedSecurityToken property.
        /// RequestedSecurityToken requestedSecurityToken = new RequestedSecurityToken( requestDispatcher.IssuerToken );
        /// RequestSecurityTokenResponse rstr = new RequestSecurityTokenResponse();
        /// rstr.TokenType = requestDispatcher.IssuerToken.TokenType;
        /// rstr.RequestedSecurityToken = requestedSecurityToken;
        /// rstr.Context = req.Context;
        /// 
        /// // sign the service response with the issuer's token
        /// response.Security.Elements.Add( new MessageSignature( requestDispatcher.IssuerToken ) );
        /// 
        /// // return the issued token response as the body of the response
        /// response.SetBodyObject( rstr );
        /// 
        /// // Return a SoapEnvelope containing a signed security token response
        /// return response;
        /// </code>  
        /// </example>
        public RequestedSecurityToken( SecurityToken securityToken ) 
        {
            _securityToken = securityToken;
        }

        /// <summary>
        /// Creates an instance of a RequestedSecurityToken from an XmlElement.
        /// </summary>
        /// <param name="element">
        /// An XmlElement representing the RequestedSecurityToken element.
        /// </param>
        /// <seealso cref="LoadXml"/>
        public RequestedSecurityToken( XmlElement element ) 
        {
            LoadXml( element );
        }

        /// <summary>
        /// A helper method to check the whether a SecurityToken is present in a SecurityTokenResponse.
        /// This method throws an Exception if no token is present.
        /// </summary>
        /// <exception cref="SecurityFormatException">        
        /// Throws the exception exception only when the SecurityToken is null indicating that no valid
        /// token was found in this element.
        /// </exception>
        private void CheckValid() 
        {
            // The only validity rule is that a token exists; its contents are not checked here.
            if ( _securityToken == null ) 
            {
                throw new SecurityFormatException( SR.GetString("WSE715" ));
            }
        }

        /// <summary>
        /// Builds an XmlElement representing this RequestedSecurityToken.
        /// </summary>
        /// <param name="document">The document that will be the owner document for the created XmlElement.</param>
        /// <returns>An XmlElement representing this RequestedSecurityToken.</returns>
        /// <seealso cref="LoadXml"/>
        public XmlElement GetXml( XmlDocument document ) 
        {
            if ( document == null ) 
            {
                throw new ArgumentNullException( "document" );
            }

            XmlElement requestedSecurityToken = document.CreateElement( XmlNames.WST_Prefix, XmlNames.WST_RequestedSecurityToken, "http://schemas.xmlsoap.org/ws/2005/02/trust" ) as XmlElement;

            // With no token the element is written empty.
            if ( _securityToken != null ) 
            {
                XmlElement element = null;
                // The signed form is built in its own document, so it has to be imported before it
                // can be appended here.
                if ( _signingToken != null ) 
                {
                    // signed token attachment
                    element = document.ImportNode( _securityToken.GetSignedTokenXml( _signingToken ), true ) as XmlElement;
                } 
                else 
                {
                    element = _securityToken.GetXml( document );
                }
                requestedSecurityToken.AppendChild( element );
            }

            return requestedSecurityToken;
        }

        /// <summary>
        /// Initializes this RequestedSecurityToken instance with the specified XmlElement
        /// </summary>
        /// <param name="element">
        /// An XmlElement to initialize this RequestedSecurityToken instance with.
        /// </param>
        /// <exception cref="SecurityFormatException">        
        /// If any SecurityTokenReferences are found in this element and exception will be thrown because
        /// a valid token can not be constructed with just a reference.  A reference must be combined with
        /// the security token that it references.
        /// </exception>
        /// <seealso cref="GetXml"/>
        public void LoadXml( XmlElement element ) 
        {
            if ( element == null ) 
            {
                throw new ArgumentNullException( "element" );
            }

            if ( element.LocalName != XmlNames.WST_RequestedSecurityToken ||
                 element.NamespaceURI != "http://schemas.xmlsoap.org/ws/2005/02/trust" )
            {
                throw new ArgumentException( SR.GetString("WSE002", XmlNames.WST_RequestedSecurityToken, element.LocalName, element.NamespaceURI));
            }

            // Exactly one child element is required. Whitespace text nodes and comments kept by the
            // parser do not count toward this.
            if ( element.SelectNodes( "*" ).Count != 1 )
            {
                throw new ArgumentException(SR.GetString("WSE2254"));
            }
            
            if ( element.HasChildNodes ) 
            {
                foreach ( XmlNode child in element.ChildNodes ) 
                {
                    XmlElement childElement = child as XmlElement;
                    if ( childElement != null ) 
                    {
                        // Elements are dispatched by local name only, in any namespace.
                        switch ( childElement.LocalName ) 
                        {
                        // A reference alone cannot produce a token, because it needs the token it
                        // points to.
                        case XmlNames.WSSE_SecurityTokenReference:
                            {
                                throw new SecurityFormatException(SR.GetString("WSE716"));
                            }
                        default:
                            {
                                // SecurityTokenManager picks the token type from the element; the
                                // single child becomes the token.
                                _securityToken = SecurityTokenManager.GetTokenFromXml( childElement );
                                break;
                            }
                        }
                    }
                }
            }
            // If no token was built from the child element, loading fails here.
            CheckValid();
        }

        /// <summary>
        /// Gets and sets the SecurityToken constructed from this RequestedSecurityToken element.
        /// </summary>
        public SecurityToken SecurityToken 
        {
            get 
            {
                return _securityToken;
            }
            set 
            {
                _securityToken = value;
            }
        }

        /// <summary>
        /// Gets and sets an optional token that will be used to sign the security token instead of the default signing token.
        /// For binary tokens this may cause a token wrapping scheme to be used where the original token is wrapped in a signature
        /// element that provides a digital signature across the contents of the original token element.
        /// </summary>
        public SecurityToken SigningToken 
        {
            get 
            {
                return _signingToken;
            }
            set 
            {
                _signingToken = value;
            }
        }
    }
}
