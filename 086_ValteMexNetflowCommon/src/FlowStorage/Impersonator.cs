/*
 * Starts impersonation in the constructor and undoes it on Dispose. It closes the token only when
 * it created that token from credentials itself.
 */
using System;
using System.Net;
using System.Security.Principal;

namespace ValteMex.Netflow.Common.FlowStorage
{
	internal class Impersonator : IDisposable
	{
		private readonly WindowsImpersonationContext context;

		private readonly ImpersonateToken token;
		private readonly bool disposeToken;

		public Impersonator(NetworkCredential creds)
			: this(new ImpersonateToken(creds))
		{
			// This runs after the chained constructor has already started impersonating.
			disposeToken = true;
		}

		public Impersonator(ImpersonateToken token)
		{
			this.token = token;
			context = WindowsIdentity.Impersonate(token.Handle);
		}

		public void Dispose()
		{
			if (disposeToken && token != null)
				token.Dispose();

			if (context != null)
			{
				context.Undo();
				context.Dispose();
			}
		}
	}
}
