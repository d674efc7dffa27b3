/*
 * Wraps a required Security instance; the constructor rejects null and nothing else assigns the
 * field, so the Security property never returns null.
 */
using System;
using System.Security;

namespace Microsoft.Web.Services3.Security
{
    /// <remarks>Intended for internal use only.</remarks>
    internal class RequestSecurity {
        private Security security;
        public Security Security {
            get {
                return security;
            }
        }

        public RequestSecurity( Security security ) {
            if ( security == null ) {
                throw new ArgumentNullException( "security" );
            }
            this.security = security;
        }
    }
}
