using System;

using Microsoft.Web.Services3.Design;
using Microsoft.Web.Services3.Xml;

namespace Microsoft.Web.Services3.Security 
{
    /// <summary>
    /// Base class for WS-Trust RequestSecurityToken and RequestSecurityTokenResponse elements.
    /// </summary>
    /// <seealso cref="RequestSecurityToken"/>
    /// <seealso cref="RequestSecurityTokenResponse"/>
    public abstract class SecurityTokenMessage : OpenElement
    {
        /// <summary>
        /// All fields default to null and the setters accept null and do no validation. Derived
        /// request and response classes decide what is required.
        /// </summary>
        private string _tokenType;
        private AppliesTo _appliesTo;
        /// <summary>
        /// Stored as a Uri, so a string context has to be parsed into a Uri before it is set.
        /// </summary>
        private Uri _context;
        private Entropy _entropy;
        private LifeTime _lifeTime;

        /// <summary>
        /// Initialize an instance of a SecurityTokenMessage by default.
        /// </summary>
        protected SecurityTokenMessage() 
        {
        }

        /// <summary>
        /// Gets or sets the list of scopes for which the returned token applies.
        /// </summary>
        public AppliesTo AppliesTo
        {
            get 
            {
                return _appliesTo; 
            }
            set 
            {
                _appliesTo = value;
            }
        }

        /// <summary>
        /// Gets or sets a URI that identifies the context of a trust request.
        /// </summary>
        public Uri Context 
        {
            get 
            {
                return _context; 
            }
            set 
            {
                _context = value;
            }
        }

        /// <summary>
        /// Gets or sets the entropy from the wst:RequestEntropy or wst:RequestedProofToken.
        /// </summary>
        public Entropy Entropy 
        {
            get 
            {
                return _entropy; 
            }
            set 
            {
                _entropy = value;
            }
        }

        /// <summary>
        /// Requested or Actual duration for the requested(issued) security token.
        /// </summary>
        public LifeTime LifeTime 
        {
            get 
            {
                return _lifeTime; 
            }
            set 
            {
                _lifeTime = value;
            }
        }

        /// <summary>
        /// Gets or sets the type of token request.  This URI specifies the type of the token that the server is 
        /// to include in the RequestSecurityTokenResponse.
        /// </summary>
        public string TokenType
        {
            get 
            {
                return _tokenType; 
            }
            set 
            {
                // Any string is accepted. The value is meant to be a URI that names the token type
                // to issue.
                _tokenType = value;
            }
        }
    }
}
