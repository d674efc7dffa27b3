/*
 * Turns a stored proxy setting group into a WebProxy and WCF binding settings.
 * HttpProxySettingsState holds the raw Uri, credential id and bypass fields, and HttpProxySettings
 * interprets them. A null Uri or the disabled marker turns the proxy off, and the default marker
 * selects the system proxy. The credential is fetched from CredentialManager under a lock and
 * cached, and the first SetBinding call also assigns WebRequest.DefaultWebProxy. When the state
 * raises SettingsChanged, Invalidate clears both caches.
 */
using System;
using System.Linq;
using System.Net;
using System.ServiceModel;
using System.ServiceModel.Channels;
using ValteMex.Logging;
using ValteMex.Orion.Core.SharedCredentials;
using ValteMex.Orion.Core.SharedCredentials.Credentials;
using ValteMex.Settings;

namespace ValteMex.Orion.Core.Common.Configuration
{
	public class HttpProxySettings : IHttpProxySettings
	{
		internal const string CredentialOwnerTag = "Orion.HttpProxy";
		internal const string UseDefaultUriString = "system://default";
		internal const string DisallowUseUriString = "system://disabled";

		private readonly HttpProxySettingsState _state;

		/// <summary>
		/// Private, so outside code reaches this type only through Instance; the state gets a
		/// back-reference so its change handler can invalidate this object.
		/// </summary>
		private HttpProxySettings()
		{
			_state = new HttpProxySettingsState(this);
		}

		public bool IsValid
		{
			get
			{
				// Disabled and system-default modes need no credential and count as valid.
				// Otherwise a blank Uri fails, and reading Credential forces the lookup, so a
				// lookup failure becomes false with a warning instead of an exception.
				try
				{
					if (IsDisabled)
						return true;

					if (UseSystemDefaultProxy)
						return true;

					if (string.IsNullOrWhiteSpace(Uri))
						return false;

					// will throw an exception if the credential is invalid.
					var _ = Credential;

					return true;
				}
				catch (Exception ex)
				{
					_log.WarnFormat("http proxy setting is invalid on this machine due to missing or corrupt credential. id={0}", _state.CredentialId, ex);
					return false;
				}
			}
		}

		private readonly object _gate = new object();

		/// <summary>
		/// Returns null when disabled and the system proxy for the default marker; otherwise builds
		/// a WebProxy on Uri. If the credential lookup or cast fails, the error is logged and the
		/// proxy is returned without credentials.
		/// </summary>
		public IWebProxy AsWebProxy()
		{
			if (IsDisabled)
				return null;

			if (UseSystemDefaultProxy)
				return WebRequest.GetSystemWebProxy();

			var proxy = new WebProxy(Uri, BypassOnLocal, BypassOnLocalExceptions);
			if (!CredentialId.HasValue)
			{
				proxy.UseDefaultCredentials = true;
				return proxy;
			}

			try
			{
				var usernamePasswordCredential = (UsernamePasswordCredential) Credential;

				proxy.Credentials = new NetworkCredential(usernamePasswordCredential.Username, usernamePasswordCredential.Password);
			}
			catch (Exception ex)
			{
				_log.Error("unexpected error while fetching http proxy credential. Not supplying credential.", ex);
			}

			return proxy;
		}

		/// <summary>
		/// Set by whichever SetBinding overload runs first, so DefaultWebProxy is assigned once per
		/// invalidation; each binding is then pointed at that default proxy.
		/// </summary>
		private bool _defaultProxySet;
		public void SetBinding(BasicHttpBinding binding)
		{
			if (!_defaultProxySet)
			{
				_defaultProxySet = true;
				WebRequest.DefaultWebProxy = AsWebProxy();
			}

			if (binding != null)
			{
				binding.UseDefaultWebProxy = true;
				// Basic proxy authentication is requested only when a credential id exists,
				// matching the NetworkCredential that AsWebProxy puts on the default proxy.
				if (CredentialId.HasValue)
					binding.Security.Transport.ProxyCredentialType = HttpProxyCredentialType.Basic;
			}
		}

		public void SetBinding(WSHttpBinding binding)
		{
			if (!_defaultProxySet)
			{
				_defaultProxySet = true;
				WebRequest.DefaultWebProxy = AsWebProxy();
			}

			if (binding != null)
			{
				binding.UseDefaultWebProxy = true;
				if (CredentialId.HasValue)
					binding.Security.Transport.ProxyCredentialType = HttpProxyCredentialType.Basic;
			}
		}

		public void SetBinding(HttpTransportBindingElement bindingElement)
		{
			if (!_defaultProxySet)
			{
				_defaultProxySet = true;
				WebRequest.DefaultWebProxy = AsWebProxy();
			}

			if (bindingElement != null)
			{
				bindingElement.UseDefaultWebProxy = true;
				if (CredentialId.HasValue)
					bindingElement.ProxyAuthenticationScheme = AuthenticationSchemes.Basic;
			}
		}

		/// <summary>
		/// Loads the credential by owner tag and id on first use and keeps it in _credential until
		/// Invalidate; callers reach it through Credential, which holds _gate.
		/// </summary>
		private Credential FetchCredential()
		{
			if (IsDisabled || UseSystemDefaultProxy || !CredentialId.HasValue)
				return null;

			if (_credential == null)
			{
				var mgr = new CredentialManager();
				_credential = ((CredentialProvider)mgr).GetCredential<UsernamePasswordCredential>(CredentialOwnerTag, _state.CredentialId, false);
			}

			return _credential;
		}

		public bool IsDisabled => _state.Uri == null || (String.Equals(_state.Uri, DisallowUseUriString, StringComparison.OrdinalIgnoreCase));
		public bool UseSystemDefaultProxy => _state.Uri != null && String.Equals(_state.Uri, UseDefaultUriString, StringComparison.OrdinalIgnoreCase);
		/// <summary>
		/// Null in both special modes, so callers only ever see a real proxy address here.
		/// </summary>
		public string Uri => IsDisabled || UseSystemDefaultProxy ? null : _state.Uri;
		/// <summary>
		/// A stored id of 0, the setting's default, means no credential and maps to null.
		/// </summary>
		public int? CredentialId => _state.CredentialId != 0 ? _state.CredentialId : null;
		public bool BypassOnLocal => _state.BypassOnLocal;

		public string[] BypassOnLocalExceptions
		{
			get
			{
				if (!_state.BypassOnLocal)
					return null;

				// Example: " a.local, ,b " gives ["a.local","b"]; a list with no entries returns
				// null, so WebProxy gets no exception list.
				var exceptions = ((_state.BypassOnLocalExceptions ?? string.Empty)
			                             .Split(',')
			                             .Select(x => x.Trim())
			                             .Where(x => !string.IsNullOrWhiteSpace(x))).ToArray();

				if (exceptions.Any())
					return exceptions;

				return null;
			}
		}

		private Credential _credential;
		public Credential Credential
		{
			get
			{
				lock (_gate)
				{
					return FetchCredential();
				}
			}
		}

		/// <summary>
		/// Runs from the state's change handler so the next Credential read refetches and the next
		/// SetBinding reassigns the default proxy.
		/// </summary>
		internal void Invalidate()
		{
			_credential = null;
			_defaultProxySet = false;
		}

		public static readonly IHttpProxySettings Instance = new HttpProxySettings();
		private static readonly Log _log = new Log();
	}

	[SettingGroup(HttpProxySettings.CredentialOwnerTag)]
	internal class HttpProxySettingsState : SettingsBase
	{
		private readonly HttpProxySettings _parent;

		internal HttpProxySettingsState(HttpProxySettings parent)
		{
			_parent = parent;
			// Every settings change reaches the parent through this subscription.
			SettingsChanged += OnSettingsChanged;
		}

		/// <summary>
		/// The default marker means an unset Uri uses the system proxy.
		/// </summary>
		[Setting(Name = "Uri", Default = HttpProxySettings.UseDefaultUriString, Description = "HTTP/S Proxy: Uri", AllowServerOverride = true)]
		public string Uri;

		[Setting(Name = "CredentialId", Default = 0, Description = "HTTP/S Proxy: Credential Identifier", AllowServerOverride = true)]
		public int CredentialId;

		[Setting(Name = "BypassOnLocal", Default = true, Description = "HTTP/S Proxy: Bypass on local", AllowServerOverride = true)]
		public bool BypassOnLocal;

		[Setting(Name = "BypassOnLocalExceptions", Default = "", Description = "HTTP/S Proxy: Bypass on local exception list", AllowServerOverride = true)]
		public string BypassOnLocalExceptions = string.Empty;

		private void OnSettingsChanged(object sender, SettingsChangedEventArgs settingsChangedEventArgs)
		{
			_parent.Invalidate();
		}
	}

	public interface IHttpProxySettings
	{
		bool IsValid { get; }
		bool IsDisabled { get; }
		bool UseSystemDefaultProxy { get; }
		string Uri { get; }
		int? CredentialId { get; }
		bool BypassOnLocal { get; }
		string[] BypassOnLocalExceptions { get; }
		Credential Credential { get; }
		IWebProxy AsWebProxy();
		void SetBinding(BasicHttpBinding binding);
		void SetBinding(WSHttpBinding binding);
		void SetBinding(HttpTransportBindingElement bindingElement);
	}
}
