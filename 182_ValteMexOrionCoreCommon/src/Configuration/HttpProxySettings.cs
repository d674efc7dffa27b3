/*
 * Holds the machine's HTTP/S proxy configuration and applies it to System.Net and WCF.
 * HttpProxySettingsState is the settings-backed store for the Orion.HttpProxy group and calls back
 * into its owner whenever settings change. HttpProxySettings is a process-wide singleton that
 * interprets those raw values, caches the proxy credential and builds an IWebProxy. The Uri
 * setting selects a mode: the reserved disabled string (or null) turns the proxy off, the reserved
 * default string uses the system proxy, and any other value is an explicit proxy address. The
 * SetBinding overloads set WebRequest.DefaultWebProxy on first use and again after each settings
 * change, then point the binding at that default.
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
using WebResponse = System.Net.WebResponse;

namespace ValteMex.Orion.Core.Common.Configuration
{
    [SettingGroup("Orion.HttpProxy")]
    internal class HttpProxySettingsState : SettingsBase
    {
        internal HttpProxySettingsState(HttpProxySettings parent)
        {
            _parent = parent;
            // Each settings change drops the cached credential and makes the next SetBinding
            // reapply the default proxy.
            SettingsChanged += OnSettingsChanged;
        }

        private readonly HttpProxySettings _parent;

        /// <summary>
        /// Defaults to system-default mode, so an unset value uses the operating system proxy.
        /// </summary>
        [Setting(Name = "Uri", Default = HttpProxySettings.UseDefaultUriString,  AllowServerOverride = true, Description = "HTTP/S Proxy: Uri")]
        public string Uri;

        /// <summary>
        /// Zero means no stored credential; the CredentialId property maps it to null.
        /// </summary>
        [Setting(Name = "CredentialId", Default = 0,  AllowServerOverride = true, Description = "HTTP/S Proxy: Credential Identifier")]
        public int CredentialId;

        [Setting(Name = "BypassOnLocal", Default = true,  AllowServerOverride = true, Description = "HTTP/S Proxy: Bypass on local")]
        public bool BypassOnLocal;

        /// <summary>
        /// Comma-separated host list, parsed by the BypassOnLocalExceptions property.
        /// </summary>
        [Setting(Name = "BypassOnLocalExceptions", Default = "",  AllowServerOverride = true, Description = "HTTP/S Proxy: Bypass on local exception list")]
        public string BypassOnLocalExceptions = string.Empty;

        private void OnSettingsChanged(object sender, SettingsChangedEventArgs settingsChangedEventArgs)
        {
            _parent.Invalidate();
        }
    }

    public class HttpProxySettings : IHttpProxySettings
    {
        #region Constants

        internal const string CredentialOwnerTag = "Orion.HttpProxy";
        internal const string UseDefaultUriString = "system://default";
        internal const string DisallowUseUriString = "system://disabled";

        #endregion

        #region Static members

        /// <summary>
        /// The constructor is private, so all callers share one credential cache and one
        /// default-proxy flag.
        /// </summary>
        public static readonly IHttpProxySettings Instance = new HttpProxySettings();
        private static readonly Log _log = new Log();

        #endregion

        #region Instance members

        private readonly HttpProxySettingsState _state;
        private ValteMex.Orion.Core.SharedCredentials.Credential _credential;
        /// <summary>
        /// True once WebRequest.DefaultWebProxy has been set; cleared by Invalidate.
        /// </summary>
        private bool _defaultProxySet;
        private readonly object _gate = new object();

        private HttpProxySettings()
        {
            _state = new HttpProxySettingsState(this);
        }

        /// <summary>
        /// Just tests the object values, received from the settings to determine the object is valid.
        /// Since settings can be edited using third party tools it is possible to obtain invalid un-applicable values that do not point to a valid credentials or proxy address.
        /// This method will mark the settings object as invalid in this case and the <see cref="Instance"/> object will be considered un-usable.
        /// </summary>
        public bool IsValid
        {
            get
            {
                try
                {
                    // Modes that need no address or credential count as valid without further
                    // checks.
                    if (IsDisabled) return true;
                    if (UseSystemDefaultProxy) return true;
                    if (string.IsNullOrWhiteSpace(Uri)) return false;
                    // For an explicit proxy with a credential id this triggers a credential
                    // manager lookup; a missing or corrupt credential surfaces as an exception,
                    // caught below as invalid.
                    var _ = this.Credential;
                    return true;
                }
                catch (Exception ex) // we need unexpected exceptions
                {
                    _log.WarnFormat($"http proxy setting is invalid on this machine due to missing or corrupt credential. id={_state.CredentialId}", ex);
                    return false;
                }
            }
        }

        /// <summary>
        /// Compared case-insensitively; a null Uri also counts as disabled.
        /// </summary>
        public bool IsDisabled => _state.Uri == null || string.Equals(_state.Uri, DisallowUseUriString, StringComparison.OrdinalIgnoreCase);

        public bool UseSystemDefaultProxy => _state.Uri != null && string.Equals(_state.Uri, UseDefaultUriString, StringComparison.OrdinalIgnoreCase);

        /// <summary>
        /// Null in both reserved modes, so callers see only a real address.
        /// </summary>
        public string Uri => IsDisabled || UseSystemDefaultProxy ? null : _state.Uri;

        public int? CredentialId => _state.CredentialId != 0 ? _state.CredentialId : (int?) null;

        public bool BypassOnLocal => _state.BypassOnLocal;

        /// <summary>
        /// Example: "a.local, ,b.local " gives ["a.local","b.local"]; a blank list, or
        /// BypassOnLocal false, gives null.
        /// </summary>
        public string[] BypassOnLocalExceptions
        {
            get
            {
                if (!_state.BypassOnLocal)
                    return null;
                var exceptionsString = _state.BypassOnLocalExceptions ?? string.Empty;
                // we trim the spaces out, since they won't do to separate it, and ignore empty results
                var exceptions = exceptionsString.Split(',').Select(x => x.Trim()).Where(x => !string.IsNullOrWhiteSpace(x)).ToArray();
                if (exceptions.Any())
                    return exceptions;
                return null;
            }
        }

        /// <summary>
        /// Null in disabled or system-default mode or without a credential id; otherwise the cached
        /// credential, fetched on first use.
        /// </summary>
        public Credential Credential
        {
            get
            {
                // the lock will only protect against two visions of the value, i.e. no parallel attempts to materialise the object. 
                lock (_gate)
                {
                    return FetchCredential();
                }
            }
        }

        #endregion

        #region API


        /// <summary>
        /// Disabled gives null and default mode gives the OS proxy. Explicit mode builds a WebProxy
        /// with the bypass settings and either the process's default credentials, when there is no
        /// credential id, or the stored username and password.
        /// </summary>
        public IWebProxy AsWebProxy()
        {
            if (IsDisabled)
                return null;

            if (UseSystemDefaultProxy)
                return System.Net.WebRequest.GetSystemWebProxy();

            var webProxy = new WebProxy(Uri, BypassOnLocal, BypassOnLocalExceptions);
            if (!CredentialId.HasValue)
            {
                webProxy.UseDefaultCredentials = true;
                return webProxy;
            }

            try
            {
                // If the stored credential is not a UsernamePasswordCredential the cast gives null
                // and the next line throws; that and any fetch failure are logged and the proxy is
                // returned without credentials.
                var credential = Credential as UsernamePasswordCredential;
                var networkCredential = new NetworkCredential(credential.Username, credential.Password);
                webProxy.Credentials = networkCredential;
            }
            catch (Exception ex)
            {
                _log.Error($"unexpected error while fetching http proxy credential. Not supplying credential.", ex);
            }
            return webProxy;
        }

        /// <summary>
        /// WebRequest.DefaultWebProxy is process-wide, so it is set only on the first call after
        /// construction or Invalidate; the binding then uses that default and asks for Basic proxy
        /// authentication when a credential id exists.
        /// </summary>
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
                if (CredentialId != null)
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
                if (CredentialId != null)
                    binding.Security.Transport.ProxyCredentialType = HttpProxyCredentialType.Basic;
            }

        }

        /// <summary>
        /// Same flow for a custom binding's transport element, setting ProxyAuthenticationScheme to
        /// Basic instead of a credential type.
        /// </summary>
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
                if (CredentialId != null)
                    bindingElement.ProxyAuthenticationScheme = AuthenticationSchemes.Basic;
            }
        }

        /// <summary>
        /// Caches the fetched credential until Invalidate clears it; the Credential getter calls
        /// this under _gate.
        /// </summary>
        private Credential FetchCredential()
        {
            if (this.IsDisabled || this.UseSystemDefaultProxy || this.CredentialId == null)
                return null;
            if (_credential == null)
            {
                var cm = new CredentialManager();
                _credential = cm.GetCredential<UsernamePasswordCredential>(HttpProxySettings.CredentialOwnerTag, _state.CredentialId, false);
            }
            return this._credential;
        }

        /// <summary>
        /// Runs on every settings change, so the next access re-reads the credential and the next
        /// SetBinding reapplies the proxy.
        /// </summary>
        internal void Invalidate()
        {
            this._credential = null;
            this._defaultProxySet = false;
        }

        #endregion
    }
}
