/*
 * Starts a self-hosted OWIN listener at the given URL, with the pipeline built by the injected
 * startup's Configuration method. Disposing the returned handle stops the listener.
 */
using System;

using Microsoft.Owin.Hosting;

using ValteMex.Administration.Contract.Utils;
using ValteMex.Logging;

// ReSharper disable LocalizableElement - executables logs

namespace ValteMex.Administration.OWIN {
	internal class OwinStarter : IOwinStarter {
		private readonly IOWINStartup owinStartup;

		public OwinStarter(IOWINStartup owinStartup) {
			Require.NotNull(owinStartup, nameof(owinStartup));
			this.owinStartup = owinStartup;
		}

		public IDisposable Start(string url) {
			return WebApp.Start(url, owinStartup.Configuration);
		}
	}
}
