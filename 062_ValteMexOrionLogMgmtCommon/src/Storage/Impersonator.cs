namespace ValteMex.Orion.LogMgmt.Common.Storage
{
    using System;
    using System.Net;
    using System.Security.Principal;

    /// <summary>
    /// Wrapper around impersonation context based on impersonation token.
    /// </summary>
    class Impersonator : IDisposable
    {
        /// <summary>
        /// Null only if Impersonate threw, in which case the constructor did not finish.
        /// </summary>
        private readonly WindowsImpersonationContext context;
        private readonly ImpersonateToken token;
        /// <summary>
        /// True only when this instance created the token itself; a passed-in token stays owned by
        /// the caller.
        /// </summary>
        private readonly bool disposeToken;

        /// <summary>
        /// Perform impersonation for the scope of this object's lifetime.
        /// </summary>
        /// <param name="creds"></param>
        public Impersonator(NetworkCredential creds)
            :this(new ImpersonateToken(creds))
        {
            this.disposeToken = true;
        }


        /// <summary>
        /// Perform impersonation for the scope of this object's lifetime.
        /// </summary>
        /// <param name="token"></param>
        public Impersonator(ImpersonateToken token)
        {
            this.token = token;
            // Impersonation starts here and lasts until Dispose calls Undo.
            context = WindowsIdentity.Impersonate(token.Handle);
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!disposing)
            {
                return;
            }

            // The owned token is closed before the impersonation is undone.
            if(this.disposeToken)
            {
                this.token?.Dispose();
            }

            if (this.context != null)
            {
                this.context.Undo();
                this.context.Dispose();
            }
        }
    }
}
