/*
 * Client-side wrapper that exposes the licensing contract operations through one channel proxy
 * built by ProxyConfiguration. Instances come only from the static Create methods, which build the
 * proxy, optionally wrap it in a CircuitBreaker, and pass it to the private constructor. Each
 * operation checks its reference arguments for null on the caller's side, then hands the proxy's
 * Invoke a lambda that calls the same operation and returns its result unchanged. Every call
 * shares the single stored proxy, and Dispose passes disposal on to it.
 */
using JetBrains.Annotations;
using System;
using System.ServiceModel;
using ValteMex.Orion.Core.Common;
using ValteMex.Orion.Licensing.Contract;

namespace ValteMex.Orion.Licensing.Client
{
    public class LicenseServer : ILicenseServerClient, ILicenseServer, IDisposable
    {
        /// <summary>
        /// Shared by all operations; set once in the constructor and never replaced.
        /// </summary>
        private readonly IChannelProxy<ILicenseServer> _proxy;

        /// <summary>
        /// Private, so callers must go through Create; a null proxy is rejected here so later
        /// Invoke calls never run against null.
        /// </summary>
        private LicenseServer([NotNull]IChannelProxy<ILicenseServer> proxy)
        {
            if (proxy == null)
            {
                throw new ArgumentNullException("proxy");
            }
            _proxy = proxy;
        }

        /// <summary>
        /// Same as Create(false): a plain proxy with no CircuitBreaker around it.
        /// </summary>
        [NotNull]
        public static LicenseServer Create()
        {
            return Create(false);
        }

        [NotNull]
        public static LicenseServer Create(bool useCircuitBreaker)
        {
            // The proxy targets the net.tcp address that ProxyConfiguration builds from the
            // database host name, or from localhost when none is found.
            IChannelProxy<ILicenseServer> proxy = ProxyConfiguration.CreateProxy();
            // When requested, calls go through a CircuitBreaker wrapping the plain proxy, which is
            // given a delegate that calls Ping on the service.
            if (useCircuitBreaker)
                proxy = new CircuitBreaker<ILicenseServer>(proxy, server => server.Ping());

            return new LicenseServer(proxy);
        }

        /// <summary>
        /// This is a direct cast, so the stored proxy, plain or CircuitBreaker, must implement
        /// IDisposable or this line throws InvalidCastException.
        /// </summary>
        public void Dispose()
        {
            ((IDisposable)_proxy).Dispose();
        }

        [NotNull]
        public License[] FindAllLicenses()
        {
            return _proxy.Invoke(x => x.FindAllLicenses());
        }

        /// <summary>
        /// Both arguments are required; the checks run before any remote call, so a null never
        /// reaches the channel.
        /// </summary>
        [NotNull]
        public ActivationResult Activate([NotNull]LicenseIdentity licenseToActivate, [NotNull]UserDetailsData userDetails)
        {
            if (licenseToActivate == null)
            {
                throw new ArgumentNullException("licenseToActivate");
            }
            if (userDetails == null)
            {
                throw new ArgumentNullException("userDetails");
            }
            return _proxy.Invoke(x => x.Activate(licenseToActivate, userDetails));
        }

        /// <summary>
        /// A null string throws ArgumentNullException, while "" or "   " passes that check and then
        /// throws ArgumentException from IsNullOrWhiteSpace.
        /// </summary>
        [NotNull]
        public ActivationResult Activate([NotNull]string licenseToActivate)
        {
            if (licenseToActivate == null)
            {
                throw new ArgumentNullException("licenseToActivate");
            }
            if (string.IsNullOrWhiteSpace(licenseToActivate))
            {
                throw new ArgumentException("licenseToActivate");
            }
            return _proxy.Invoke(x => x.Activate(licenseToActivate));
        }

        /// <summary>
        /// provideReceipt defaults to false and is forwarded as given; an empty array passes the
        /// null check and is sent as is.
        /// </summary>
        [NotNull]
        public DeactivationResult Deactivate([NotNull]LicenseIdentity[] licensesToDeactivate, bool provideReceipt = false)
        {
            if (licensesToDeactivate == null)
            {
                throw new ArgumentNullException("licensesToDeactivate");
            }
            return _proxy.Invoke(x => x.Deactivate(licensesToDeactivate, provideReceipt));
        }

        [NotNull]
        public ValidAssignments FindValidAssignments([NotNull]LicenseIdentity licenseToAssign)
        {
            if (licenseToAssign == null)
            {
                throw new ArgumentNullException("licenseToAssign");
            }
            return _proxy.Invoke(x => x.FindValidAssignments(licenseToAssign));
        }

        /// <summary>
        /// Both the license and the server array are required; this void operation makes the call
        /// for its effect only and returns nothing to the caller.
        /// </summary>
        public void Assign([NotNull]LicenseIdentity licenseToAssign, [NotNull]ConsumerIdentity[] toServers)
        {
            if (licenseToAssign == null)
            {
                throw new ArgumentNullException("licenseToAssign");
            }
            if (toServers == null)
            {
                throw new ArgumentNullException("toServers");
            }
            _proxy.Invoke(x => x.Assign(licenseToAssign, toServers));
        }

        [NotNull]
        public OnlineStateResult GetOnlineState()
        {
            return _proxy.Invoke(x => x.GetOnlineState());
        }

        [NotNull]
        public string GetActivationToken([NotNull]LicenseIdentity license)
        {
            if (license == null)
            {
                throw new ArgumentNullException("license");
            }
            return _proxy.Invoke(x => x.GetActivationToken(license));
        }

        /// <summary>
        /// Guid is a value type, so there is nothing to null-check; Guid.Empty is forwarded like
        /// any other value.
        /// </summary>
        [NotNull]
        public string GetDeactivationReceipt(Guid receiptToken)
        {
            return _proxy.Invoke(x => x.GetDeactivationReceipt(receiptToken));
        }

        [NotNull]
        public EvaluationState GetEvaluationState([NotNull]LicenseFamily licenseToActivate)
        {
            if (licenseToActivate == null)
            {
                throw new ArgumentNullException("licenseToActivate");
            }
            return _proxy.Invoke(x => x.GetEvaluationState(licenseToActivate));
        }

        [NotNull]
        public LeasePackage GetLeases([NotNull]MachineIdentity machine)
        {
            if (machine == null)
            {
                throw new ArgumentNullException("machine");
            }
            return _proxy.Invoke(x => x.GetLeases(machine));
        }

        [NotNull]
        public LicenseUsage GetAvailableAssignments([NotNull]LicenseFamily license)
        {
            if (license == null)
            {
                throw new ArgumentNullException("license");
            }
            return _proxy.Invoke(x => x.GetAvailableAssignments(license));
        }

        /// <summary>
        /// force defaults to false; the boolean comes straight back from the service through
        /// Invoke.
        /// </summary>
        public bool StartEvaluation(bool force = false)
        {
            return _proxy.Invoke(x => x.StartEvaluation(force));
        }

        /// <summary>
        /// SyncLicenses, ReloadStore and Ping take no arguments and return nothing; each forwards
        /// the call straight through Invoke.
        /// </summary>
        public void SyncLicenses()
        {
            _proxy.Invoke(x => x.SyncLicenses());
        }

        public void ReloadStore()
        {
            _proxy.Invoke(x => x.ReloadStore());
        }

        public void Ping()
        {
            _proxy.Invoke(x => x.Ping());
        }

        public bool ImportPreflight()
        {
            return _proxy.Invoke(x => x.ImportPreflight());
        }

        [NotNull]
        public Guid[] ImportStart([NotNull]string content)
        {
            if (content == null)
            {
                throw new ArgumentNullException("content");
            }
            return _proxy.Invoke(x => x.ImportStart(content));
        }

        /// <summary>
        /// Only content is required; fromServer may be null and is forwarded as null, and the
        /// nullable int result is returned unchanged.
        /// </summary>
        [CanBeNull]
        public int? ImportFinish([NotNull]string content, [CanBeNull]ConsumerIdentity fromServer)
        {
            if (content == null)
            {
                throw new ArgumentNullException("content");
            }
            return _proxy.Invoke(x => x.ImportFinish(content, fromServer));
        }

        /// <summary>
        /// hardwareDetails must not be null, but an empty byte array passes the check and is sent.
        /// </summary>
        public bool RegisterNewMainPoller([NotNull]byte[] hardwareDetails)
        {
            if (hardwareDetails == null)
            {
                throw new ArgumentNullException("hardwareDetails");
            }

            return _proxy.Invoke(x => x.RegisterNewMainPoller(hardwareDetails));
        }

        [NotNull]
        public HCLicenseType[] GetAvailableHCEvalLicenses()
        {
            return _proxy.Invoke(x => x.GetAvailableHCEvalLicenses());
        }

        [NotNull]
        public ActivationResult ActivateHCEval([NotNull]HCLicenseType type)
        {
            if (type == null)
            {
                throw new ArgumentNullException("type");
            }
            return _proxy.Invoke(x => x.ActivateHCEval(type));
        }

        /// <summary>
        /// Only license is checked; tag and licenseType may be null and go to the service as given.
        /// </summary>
        public bool AddLicenseFilter([NotNull] LicenseIdentity license, [CanBeNull] string tag, [CanBeNull] LicenseType? licenseType, LicenseFilterApplicationMode applicationMode)
        {
            if (license == null)
            {
                throw new ArgumentNullException("license");
            }
            return _proxy.Invoke(x => x.AddLicenseFilter(license, tag, licenseType, applicationMode));
        }

        /// <summary>
        /// The two RemoveLicenseFilter overloads select by identity or by tag string; each rejects
        /// only null, so an empty tag is still sent.
        /// </summary>
        public bool RemoveLicenseFilter([NotNull] LicenseIdentity license)
        {
            if (license == null)
            {
                throw new ArgumentNullException("license");
            }
            return _proxy.Invoke(x => x.RemoveLicenseFilter(license));
        }

        public bool RemoveLicenseFilter([NotNull] string filterTag)
        {
            if (filterTag == null)
            {
                throw new ArgumentNullException("filterTag");
            }
            return _proxy.Invoke(x => x.RemoveLicenseFilter(filterTag));
        }

        [NotNull]
        public FilteredLicense[] FindFilteredLicenses()
        {
            return _proxy.Invoke(x => x.FindFilteredLicenses());
        }


        [NotNull]
        public License[] FindOverriddenLicenses()
        {
            return _proxy.Invoke(x => x.FindOverriddenLicenses());
        }

        [NotNull]
        public AvailableProducts GetAvailableModuleEvalNames()
        {
            return _proxy.Invoke(x => x.GetAvailableModuleEvalNames());
        }

        [NotNull]
        public ActivationResult ActivateModuleEvalLicenses([NotNull] string[] productNames)
        {
            return _proxy.Invoke(x => x.ActivateModuleEvalLicenses(productNames));
        }
    }
}
