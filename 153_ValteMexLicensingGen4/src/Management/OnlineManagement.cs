/*
 * Performs the online side of license management against a license server: activating, resetting,
 * downloading license details, sending contact details, pinging, and syncing maintenance status.
 * Every server call opens a channel from the service factory with the proxy configuration held in
 * the store's InternalSettings, and disposes it when the call ends. Activation builds a request
 * from the stored contact details, local machine facts and the store's node-lock serial number,
 * then loads the returned license data through the store. SyncLicenses builds CheckOnline work
 * items and first sends any pending telemetry facets in a ping. It then asks the server for each
 * item's status, clears stale store state, and reactivates the items that need a sync or an
 * upgrade. The per-item loops stop calling the server after the first no-internet outcome and mark
 * every later item NoInternet.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using ValteMex.Licensing.Gen4.Interfaces;
using ValteMex.Licensing.Gen4.Models;
using ValteMex.Licensing.Gen4.Store;
using ValteMex.Licensing.Gen4.Utils;
using ValteMex.Logging;
using System.Threading.Tasks;
using System.Globalization;
using ValteMex.Licensing.Gen4.Larw;
using ValteMex.Licensing.Gen4.Extensions;

namespace ValteMex.Licensing.Gen4.Management
{
    /// <summary>
    /// Keeps no state of its own apart from the four dependencies and the shared static log. Proxy
    /// settings and contact details are read from and written to the store's primary store on each
    /// use.
    /// </summary>
    internal class OnlineManagement : IOnlineManagement
    {
        private static readonly Log _log = new Log();
        /// <summary>
        /// Sent as the machine id by DownloadDetails, which looks up no node-lock serial number for
        /// its request.
        /// </summary>
        private const string InvalidUmid = "AoeIiYqLjI2Oj5CRkpOUlZaXmJmam5ydnp+goaKjpKWmp6ipqqusra6vsLGys7QC";
        /// <summary>
        /// All four dependencies are required. The constructor rejects a null for each of them.
        /// </summary>
        private readonly ILicenseStore _store;
        private readonly IGen4ServiceFactory _serviceFactory;
        private readonly ILicenseInventory _inventory;
        private readonly IOfflineManagement _offlineManagement;

        /// <summary>
        /// Core activation. It needs a node-lock serial number that already exists for the license,
        /// and fails with NodeLockError before any network call when there is none. It succeeds
        /// only when the server reports Success and the returned data loads into a license with a
        /// matching product name and NoError status. With isForSync set, the existing serial is
        /// also sent as the previous machine id, and the target version and RTM date come from the
        /// caller rather than from the license.
        /// </summary>
        [NotNull]
        private async Task<OnlineResult> Activate(ILicenseDetail referenceLicense, string activationKey, int? amount, int targetLicenseVersion, DateTime rtmDate, Version versionData, bool isForSync = false)
        {
            var result = new OnlineResult
            {
                Success = false,
                License = referenceLicense
            };

            // May be null when no contact details were ever set. The null-conditional reads below
            // then leave the name, phone and email unset.
            var contact = _store.PrimaryStore.AncillaryStore.LastContactDetails;

            // Looked up even when it is not sent, because its absence alone blocks the activation.
            var prev = _store.GetSerialNumber(referenceLicense);
            if (prev == null)
            {
                result.LastError = new LicenseFrameworkException(
                    $"Unable to locate node lock information for {referenceLicense.LicenseType}:{referenceLicense.ProductName}:{referenceLicense.LicenseVersion}",
                    ErrorCode.NodeLockError);
                _log.Error($"Unable to activate '{activationKey}'.", result.LastError);
                return result;
            }

            // A null activationKey falls back to the reference license's own key. A null amount
            // becomes -1, so the request always carries an AmountToActivate value.
            var activationParams = new ActivationDetails
            {
                ActivationKey = activationKey ?? referenceLicense.ActivationKey,
                FirstName = contact?.FirstName,
                LastName = contact?.LastName,
                ProductName = referenceLicense.ProductName,
                LicenseVersion = targetLicenseVersion,
                ProductVersion = versionData,
                ProductRtmDate = rtmDate,
                PhoneNumber = contact?.Phone,
                EmailAddress = contact?.Email,
                AmountToActivate = amount ?? -1,
                PreviousMachineId = isForSync ? Convert.ToBase64String(prev) : null
            };

            using (var channel = _serviceFactory.GetChannel(ProxyConfig, true, true))
            {
                var request = GetActivationRequest(activationParams);
                var response = await channel.ActivateLicensesAsync(request).ConfigureAwait(false);
                // A null response means the channel call itself failed. The channel's LastError is
                // passed through as it is and may be null, in which case nothing is logged and the
                // result is a failure with no error.
                if (response == null)
                {
                    result.LastError = channel.LastError;
                    if (result.LastError != null)
                    {
                        _log.Warn($"Unable to activate '{activationParams.ActivationKey}'.", result.LastError);
                    }
                    return result;
                }

                result.Success = response.activationResult == ActivationResultValues.Success;
                if (!result.Success)
                {
                    // The server's message is wrapped with RelayedFromLicenseServer so callers can
                    // tell a server refusal from a transport failure.
                    result.LastError = new LicenseFrameworkException(response.message, ErrorCode.RelayedFromLicenseServer);
                    _log.Warn($"Unable to activate '{activationParams.ActivationKey}'.", result.LastError);
                    return result;
                }

                // Among the loaded results, only the first whose product name matches the
                // reference, ignoring case, decides the outcome. For example, returned data for
                // products A and B activated from a B license is judged by B alone.
                var newLicenses = _store.LoadContent(response.licenseData);
                var l = newLicenses?.FirstOrDefault(x => string.Equals(x.Details?.ProductName, referenceLicense.ProductName, StringComparison.OrdinalIgnoreCase));
                // Success is evaluated again here. A server-side Success still ends as a failure
                // when no matching license loaded with NoError, and in that case LastError stays
                // unset and only a warning is logged.
                result.Success = l?.Details != null && l.Status == LoadLicenseResult.State.NoError;
                if (!result.Success)
                {
                    // An enum's ToString("G") is not null, so the fallback text appears only when
                    // no matching license was found at all.
                    var which = (l != null ? l.Status.ToString("G") : null) ??
                                $"No license for {referenceLicense.ProductName} was found in the store.";
                    _log.WarnFormat("Unable to load license returned by license server: {0}", which);
                }
                else
                {
                    result.NewLicense = l.Details;
                }
            }
            return result;
        }

        /// <summary>
        /// Reactivates items whose status is CheckOnline, NeedsSync or NeedsUpgrade and writes each
        /// outcome back into the item's Status. It then re-examines maintenance through the
        /// inventory and returns true only when every re-examined result is Ok. Input in which
        /// every item is already Ok, including empty input, returns true with no server call.
        /// </summary>
        public async Task<bool> UpgradeMaintenanceItems(IEnumerable<MaintCheckResult> items)
        {
            // Materialized once, so the trace log, the activation loop and the deferred redos
            // query all see the same item objects.
            MaintCheckResult[] maintenanceItems = items.ToArray();
            if (_log.IsTraceEnabled)
            {
                foreach (var cur in maintenanceItems)
                {
                    _log.Trace($"UpgradeMaintenanceCheck: {cur}");
                }
            }

            if (!maintenanceItems.Any(x => x.Status != MaintCheckState.Ok))
            {
                _log.Debug("No upgrade needed.");
                return true;
            }

            // This query is deferred and runs only in the loop after the activation loop, so it
            // sees the updated statuses. Items just set to Ok drop out. Failed items, and non-Ok
            // items that the loop does not handle, are re-examined once for each distinct product,
            // target version, RTM and product version.
            var redos = maintenanceItems
                .Where(x => x.Status != MaintCheckState.Ok)
                .Select(x => new
                {
                    x.License.ProductName,
                    x.TargetLicenseVersion,
                    x.TargetRtm,
                    x.ProductVersion
                })
                .Distinct();

            // Set after the first network or disk failure. Every later item is then marked
            // NoInternet without an activation attempt.
            bool skip = false;
            foreach (var item in maintenanceItems.Where(item =>
                item.Status == MaintCheckState.CheckOnline ||
                item.Status == MaintCheckState.NeedsSync ||
                item.Status == MaintCheckState.NeedsUpgrade))
            {
                if (skip)
                {
                    item.Status = MaintCheckState.NoInternet;
                    continue;
                }

                // Only non-temporary commercial licenses ask for their current primary quantity
                // again. All others pass null, which the core Activate sends as -1.
                int? newCapacity = null;
                if (item.License.LicenseType == LicenseType.Commercial && !item.License.IsTempKey)
                {
                    newCapacity = (int?)item.License.PrimaryQuantity;
                }
                var result = await Activate(item.License, item.License.ActivationKey, newCapacity, item.TargetLicenseVersion, item.TargetRtm, item.ProductVersion, true).ConfigureAwait(false);
                // Any failure first becomes NoUpgradeAvailable. Only the listed disk and network
                // error codes turn it into NoInternet and set skip. A failure with no LastError,
                // such as a license that did not load, stays NoUpgradeAvailable.
                if (result?.Success != true)
                {
                    _log.Warn("Unable to upgrade " + item.License.ActivationKey + ".");
                    item.Status = MaintCheckState.NoUpgradeAvailable;
                    if (result?.LastError is LicenseFrameworkException lfe)
                    {
                        switch (lfe.ErrorCode)
                        {
                            case ErrorCode.DiskError:
                            case ErrorCode.NetworkProxyRequired:
                            case ErrorCode.NetworkUnableToConnect:
                            case ErrorCode.NetworkGeneralError:
                            case ErrorCode.NetworkCorporateProxyFailed:
                            case ErrorCode.NetworkServiceTimeout:
                                item.Status = MaintCheckState.NoInternet;
                                skip = true;
                                break;
                        }
                    }
                }
                else
                {
                    item.Status = MaintCheckState.Ok;
                }
            }

            // Collects fresh inventory results, so the return value reflects the state after
            // activation rather than the statuses written above.
            var nxt = new List<MaintCheckResult>();
            foreach (var next in redos)
            {
                nxt.AddRange(_inventory.ExamineMaintenance(next.ProductName, next.TargetLicenseVersion, next.ProductVersion, next.TargetRtm));
            }

            if (_log.IsTraceEnabled)
            {
                foreach (var cur in nxt)
                {
                    _log.Trace($"ExamineMaintenance: {cur}");
                }
            }

            // An empty nxt, for example when every activation succeeded and redos found nothing,
            // yields true.
            return !nxt.Any(x => x.Status != MaintCheckState.Ok);
        }

        /// <summary>
        /// Resolves the RTM date and the product version from the inventory, then calls the core
        /// Activate with the license's own version as the target. Without an RTM date, activation
        /// fails with RtmDateRequiredForActivation unless the store's bypass delegate approves the
        /// license. In that case the bypass date is used and EnsureSerialNumber is called for the
        /// product and version before the core method's serial lookup.
        /// </summary>
        public async Task<OnlineResult> Activate(ILicenseDetail referenceLicense, string activationKey,
            int? amount = null)
        {
            var result = new OnlineResult
            {
                Success = false,
                License = referenceLicense
            };

            var versionDetails = _inventory.ManageProductVersionDetails(referenceLicense);
            DateTime? useDate = versionDetails?.Rtm;
            if (!useDate.HasValue)
            {
                // A missing InternalSettings or a missing delegate both count as not allowed.
                var bypassAllowed = _store.PrimaryStore.InternalSettings?.IsRtmBypassableDelegate?.Invoke(referenceLicense) ?? false;
                if (!bypassAllowed)
                {
                    result.LastError = new LicenseFrameworkException(
                        $"rtm date is not set for {referenceLicense.LicenseType}:{referenceLicense.ProductName}:{referenceLicense.LicenseVersion}",
                        ErrorCode.RtmDateRequiredForActivation);
                    _log.Error($"Unable to activate {activationKey}", result.LastError);
                    return result;
                }
                useDate = _store.PrimaryStore.InternalSettings.RtmBypassDate;
                _store.EnsureSerialNumber(referenceLicense.ProductName, referenceLicense.LicenseVersion);
            }

            // A missing version is sent as 0.0.0.0.
            var useVer = versionDetails?.Version ?? new Version(0, 0, 0, 0);

            return await Activate(referenceLicense, activationKey, amount, referenceLicense.LicenseVersion, useDate.Value, useVer).ConfigureAwait(false);
        }

        /// <summary>
        /// Builds the wire request from the activation details plus local machine facts: the
        /// machine and user names, the OS version strings, and the company, owner and volume data
        /// from ComputerEnvironmentFactory. The machineInfo field is the base64 of the serial
        /// returned by EnsureSerialNumber for the product and license version.
        /// </summary>
        private LicenseActivationGen3Request GetActivationRequest(ActivationDetails activationParams)
        {
            var environment = ComputerEnvironmentFactory.Create();

            // The name field joins first and last names with one space even when either is
            // missing, so a FirstName of "Ann" alone gives "Ann ". The volume serial is formatted
            // as eight upper-case hex digits, so 0x1A2B becomes "00001A2B". A Major 10, Minor 0,
            // Build 19045 OS version gives a winVer of "10.0.19045". The activeActivationKeys
            // entries come from every valid commercial license in the store, and an entry is null
            // where a license or its details are null.
            var request = new LicenseActivationGen3Request
            {
                activationKey = activationParams.ActivationKey,
                company = environment.Company,
                computerName = Environment.MachineName,
                emailAddress = activationParams.EmailAddress ?? string.Empty,
                name = (activationParams.FirstName ?? string.Empty) + " " + (activationParams.LastName ?? string.Empty),
                logon = Environment.UserName,
                owner = environment.Owner,
                phoneNumber = activationParams.PhoneNumber ?? string.Empty,
                machineInfo = Convert.ToBase64String(_store.EnsureSerialNumber(activationParams.ProductName, activationParams.LicenseVersion)),
                previousMachineId = activationParams.PreviousMachineId,
                volume = environment.VolumeName,
                volumeSerialNumber = string.Format("{0:X8}", environment.VolumeSerialNumber),
                windows = Environment.OSVersion.VersionString,
                winVer = string.Format("{0}.{1}.{2}", Environment.OSVersion.Version.Major, Environment.OSVersion.Version.Minor, Environment.OSVersion.Version.Build),
                servicePack = Environment.OSVersion.ServicePack,
                productName = activationParams.ProductName,
                productVersion = activationParams.LicenseVersion.ToString(CultureInfo.InvariantCulture),
                productRtmDate = activationParams.ProductRtmDate,
                licenseInterfaceRevision = LicenseBinaryFormatter.ModernLicenseRevision,
                supportsMultipleFiles = true,

                // extra stuff for newer server codebase
                activeActivationKeys = _store.FetchValidLicenses(typeFn: type => type == LicenseType.Commercial).Select(x => x?.Details?.ActivationKey).ToArray(),
                isClientRequest = true,
                licenseVersion = activationParams.LicenseVersion,
                installedProductVersion = activationParams.ProductVersion?.ToString(),
                installedProductVersionSpecification = null,
                amountToActivate = activationParams.AmountToActivate
            };
            return request;
        }

        /// <summary>
        /// Each dependency is mandatory. A null argument throws ArgumentNullException naming that
        /// parameter.
        /// </summary>
        public OnlineManagement(ILicenseStore store,
            IGen4ServiceFactory serviceFactory,
            ILicenseInventory inventory,
            IOfflineManagement offlineManagement)
        {
            _store = store ?? throw new ArgumentNullException(nameof(store));
            _serviceFactory = serviceFactory ?? throw new ArgumentNullException(nameof(serviceFactory));
            _inventory = inventory ?? throw new ArgumentNullException(nameof(inventory));
            _offlineManagement = offlineManagement ?? throw new ArgumentNullException(nameof(offlineManagement));
        }

        /// <summary>
        /// The getter lazily creates a DefaultProxyConfig that reads the store's HTTP proxy
        /// settings through a callback, and caches it in the shared InternalSettings so later calls
        /// reuse that instance. The setter stores the value as it is; after a null is set, the next
        /// get builds a new default.
        /// </summary>
        public IProxyConfig ProxyConfig
        {
            get
            {
                var cfg = _store.PrimaryStore.InternalSettings.GlobalProxyConfig;
                if (cfg != null)
                {
                    return cfg;
                }
                cfg = new DefaultProxyConfig(() => _store.GetHttpProxySettings());
                _store.PrimaryStore.InternalSettings.GlobalProxyConfig = cfg;
                return cfg;
            }
            set
            {
                _store.PrimaryStore.InternalSettings.GlobalProxyConfig = value;
            }
        }

        /// <summary>
        /// Writes back only configurations that can carry edits. A null configuration, or a
        /// DefaultProxyConfig that is not an EditorProxyConfig, returns true without writing
        /// anything. A null export returns false, and any exception is logged and also returns
        /// false.
        /// </summary>
        public bool SaveProxyConfig()
        {
            try
            {
                var inf = _store.PrimaryStore.InternalSettings.GlobalProxyConfig;
                if (inf == null || (inf is DefaultProxyConfig && !(inf is EditorProxyConfig)))
                {
                    // no changes were ever made or it came from the store and so doesn't need to be saved back.
                    return true;
                }
                var details = inf.Export();
                if (details == null)
                {
                    return false;
                }
                var result = _store.SaveHttpProxySettings(details);
                return result;
            }
            catch (Exception ex)
            {
                _log.Error("Unexpected error attempting to retrieve and save proxy settings.", ex);
            }
            return false;
        }

        /// <summary>
        /// Reads and writes LastContactDetails through Clone. Values assigned here are what
        /// Activate and MakeUpdateParameters later read from the ancillary store. The setter
        /// rejects null.
        /// </summary>
        public UserDetailsData ContactInfo
        {
            get
            {
                return _store.PrimaryStore.AncillaryStore.LastContactDetails.Clone();
            }
            set
            {
                if (value == null) throw new ArgumentNullException(nameof(value));
                _store.PrimaryStore.AncillaryStore.LastContactDetails = value.Clone();
            }
        }

        /// <summary>
        /// Sends the site identifier and any pending telemetry facets. Success means only that a
        /// non-null response came back, and unlike DoTelemetry this records no telemetry state.
        /// Facets is null when GetTelemetryFacets has nothing to send. A background sync passes
        /// false as the channel's second argument.
        /// </summary>
        public async Task<OnlineResult> Ping(bool asBackgroundSync = false)
        {
            var ret = new OnlineResult { Success = false };
            using (var channel = _serviceFactory.GetChannel(ProxyConfig, !asBackgroundSync, true))
            {
                var telemetryWork = GetTelemetryFacets();
                var pingArgs = new PingRequest
                {
                    ClientId = _store.PrimaryStore?.InternalSettings?.SiteIdentifier,
                    Facets = telemetryWork?.Facets.ToArray()
                };
                var result = await channel.PingAsync(pingArgs).ConfigureAwait(false);
                if (result == null)
                {
                    ret.LastError = channel.LastError;
                }
                else
                {
                    ret.Success = true;
                }
                return ret;
            }
        }

        /// <summary>
        /// Returns null when no contact details are stored, and SendContactInfo turns that into an
        /// OnlineOperationFailed error. The machine id is the offline key for the license.
        /// </summary>
        private UpdateContactDetailsGen3Request MakeUpdateParameters(ILicenseDetail license)
        {
            var info = _store.PrimaryStore.AncillaryStore.LastContactDetails;
            if (info == null)
            {
                _log.Error("invalid order of operations. call SetContactInfo before SendContactInfo");
                return null;
            }

            var umid = _offlineManagement.GetOfflineKey(license);

            // Both name parts are trimmed, and the space is added only when a non-empty first name
            // precedes a non-null last name. For example, " Ann " with "Lee" gives "Ann Lee", a
            // null first name with " Lee" gives "Lee", and "Ann" with an empty last name stays
            // "Ann".
            var fullname = info?.FirstName?.Trim() ?? string.Empty;
            if (info?.LastName != null)
            {
                if (fullname.Length > 0)
                {
                    fullname += " ";
                }
                fullname += info.LastName?.Trim();
            }
            var request = new UpdateContactDetailsGen3Request
            {
                ActivationKey = license.ActivationKey,
                MachineId = umid,
                ContactName = fullname,
                ContactEmail = info?.Email,
                ContactPhone = info?.Phone
            };

            return request;
        }

        /// <summary>
        /// Success is the server's Succeeded flag. A null response carries the channel's LastError
        /// instead.
        /// </summary>
        [NotNull]
        public async Task<OnlineResult> SendContactInfo(ILicenseDetail license)
        {
            var ret = new OnlineResult
            {
                License = license,
                Success = false
            };

            var request = MakeUpdateParameters(license);
            if (request == null)
            {
                ret.LastError = new LicenseFrameworkException("invalid order of operations. call SetContactInfo before SendContactInfo", ErrorCode.OnlineOperationFailed);
                return ret;
            }
            using (var channel = _serviceFactory.GetChannel(ProxyConfig, true, true))
            {
                var result = await channel.UpdateRegistrationContactDetailsAsync(request).ConfigureAwait(false);
                if (result == null)
                {
                    ret.LastError = channel.LastError;
                }
                else
                {
                    ret.Success = result.Succeeded;
                }
                return ret;
            }
        }

        /// <summary>
        /// Resets, that is deactivates, licenses on the server in one batch request and removes the
        /// successfully reset ones from the store by thumbprint. It returns exactly one result per
        /// input license, in input order. Empty input, or input in which every license is of a type
        /// that cannot be deactivated, returns without opening a channel.
        /// </summary>
        [NotNull]
        public async Task<IEnumerable<OnlineResult>> ResetLicenses(IEnumerable<ILicenseDetail> licenses)
        {
            // A license without the multi-activation row-id feature is given row 0.
            var items = licenses.Select(license =>
                {
                    var rowId = license.GetValue(WellKnownFeatures.MultiActivationRowIdFeatureName);
                    return new
                    {
                        RowId = (int?)rowId ?? 0,
                        Result = new OnlineResult
                        {
                            License = license,
                            Success = false
                        },
                        license.Thumbprint
                    };
                }).ToArray();

            // Keyed on activation key, family id and row id, which are the three fields each
            // server result echoes back.
            var lookup = items.ToDictionaryWithCollisions(entry => new Tuple<string, uint, int>(entry.Result.License.ActivationKey, entry.Result.License.LicenseFamilyId, entry.RowId));

            foreach (var item in items)
            {
                // These license types are failed up front. Because LastError is already set, they
                // are left out of the request and are never removed from the store.
                switch (item.Result.License.LicenseType)
                {
                    case LicenseType.EvalExtension:
                    case LicenseType.Evaluation:
                    case LicenseType.VolumeCommercial:
                        item.Result.LastError = new LicenseFrameworkException("License does not support deactivation", ErrorCode.LicenseDoesNotSupportOperation);
                        break;
                }
            }

            if (items.All(x => x.Result.LastError != null))
            {
                return items.Select(x => x.Result).ToArray();
            }

            using (var channel = _serviceFactory.GetChannel(ProxyConfig, true, true))
            {
                var request = new LicenseResetGen3Request
                {
                    gen3licenses = items.Where(item => item.Result.LastError == null).Select(x => new SWLicenseGen3
                    {
                        licenseType = LicenseTypes.ValteMexGen3,
                        productName = x.Result.License.ProductName,
                        productVersion = x.Result.License.LicenseVersion.ToString(CultureInfo.InvariantCulture),
                        uniqueIdToken1 = x.Result.License.ActivationKey,
                        uniqueIdToken2 = x.Result.License.LicenseFamilyId.ToString(CultureInfo.InvariantCulture),
                        multiActivationRowId = x.RowId
                    }).ToArray(),

                    supportsMultipleFiles = true,
                    customerId = _store.PrimaryStore.AncillaryStore.MasterCustomerId ?? string.Empty,
                };
                var asIf = await channel.ResetLicensesAsync(request).ConfigureAwait(false);

                // A transport failure hands the channel's LastError to every license that was
                // actually sent.
                if (asIf == null)
                {
                    foreach (var item in items.Where(x => x.Result.LastError == null))
                    {
                        item.Result.LastError = channel.LastError;
                    }
                    return items.Select(x => x.Result).ToArray();
                }

                // A null resetResults list is treated as empty, so every sent license then ends
                // with the "ignored by server" error below.
                var results = new List<LicenseResetGen3Result>(asIf.resetResults ?? Enumerable.Empty<LicenseResetGen3Result>());
                for (int index = 0; index < results.Count; index++)
                {
                    var result = results[index];
                    // A family token that does not parse falls back to 0 for the lookup.
                    if (!uint.TryParse(result.uniqueIdToken2, out uint family))
                    {
                        family = 0;
                    }
                    var key = new Tuple<string, uint, int>(result.uniqueIdToken1, family, result.multiActivationRowId);
                    OnlineResult rem = null;
                    // A result that does not match on key falls back to the item at the same
                    // position in the full items array. Results beyond the array's length are
                    // dropped.
                    if (!lookup.ContainsKey(key))
                    {
                        if (items.Length <= index)
                        {
                            continue;
                        }
                        rem = items[index].Result;
                    }
                    else
                    {
                        rem = lookup[key].Result;
                    }

                    // A success clears any earlier error on that entry. A failure relays the
                    // server's message with RelayedFromLicenseServer.
                    rem.Success = result.resetResult == ResetResultValues.Success;
                    rem.LastError = rem.Success ? null : new LicenseFrameworkException(result.message, ErrorCode.RelayedFromLicenseServer);
                }
            }

            // Thumbprints are compared ignoring case. The container predicate accepts every
            // container, so matching details are removed wherever they are stored.
            var toRemove = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            foreach (var removable in items.Where(x => x.Result.Success))
            {
                toRemove.Add(removable.Thumbprint);
            }
            _store.Remove(container => true, detail => toRemove.Contains(detail.Thumbprint));

            // Catches licenses that were sent but got no answer, so every unsuccessful result
            // carries some error.
            foreach (var guilty in items.Where(x => !x.Result.Success && x.Result.LastError == null))
            {
                guilty.Result.LastError = new LicenseFrameworkException("ignored by server", ErrorCode.OnlineOperationFailed);
            }
            return items.Select(x => x.Result).ToArray();
        }

        /// <summary>
        /// Fetches a license's details by activation key alone, without node-locking to this
        /// machine. ret.License is a minimal Evaluation license that carries only the key, with
        /// MinValue expirations and an empty product name, so callers have a License even when the
        /// call fails. The downloaded license is returned as NewLicense and is not loaded into the
        /// store here.
        /// </summary>
        public async Task<OnlineResult> DownloadDetails(string activationKey)
        {
            if (activationKey == null) throw new ArgumentNullException(nameof(activationKey));
            var ret = new OnlineResult
            {
                Success = false,
                License = new LicenseDetail(new DeserializedLicense
                {
                    ActivationKey = activationKey,
                    AbsoluteExpirationDate = DateTime.MinValue,
                    OriginalAbsoluteExpirationDate = DateTime.MinValue,
                    ProductName = string.Empty,
                    LicenseType = LicenseType.Evaluation
                })
            };

            using (var channel = _serviceFactory.GetChannel(ProxyConfig, true, true))
            {
                // RequiredLicenseVersion -1 and the fixed machine id are sent in place of a
                // specific version and a real serial.
                var request = new LicenseDetailGen3Request
                {
                    ActivationKey = activationKey,
                    RequiredLicenseVersion = -1,
                    MachineId = InvalidUmid,
                };

                var result = await channel.GetLicenseDetailsAsync(request).ConfigureAwait(false);
                if (result == null)
                {
                    ret.LastError = channel.LastError;
                    return ret;
                }
                // A response without license data is a failure with no LastError.
                if (result.LicenseData == null)
                {
                    return ret;
                }
                try
                {
                    var license = LicenseBinaryFormatter.Deserialize(Convert.FromBase64String(result.LicenseData));
                    ret.NewLicense = new LicenseDetail(license);
                    ret.Success = true;
                }
                catch (Exception ex)
                {
                    // Base64 or binary parse failures are wrapped as OnlineOperationFailed, with
                    // the original exception kept as the inner exception.
                    ret.LastError = new LicenseFrameworkException("Unable to parse licensing data from licensing server.",
                        ErrorCode.OnlineOperationFailed, ex);
                }
            }
            return ret;
        }

        /// <summary>
        /// Evaluation, volume commercial and eval extension licenses are never synced, nor are temp
        /// keys that have expired. A temp key that has not expired yet is still synced.
        /// </summary>
        private bool CanSync(ILicenseDetail license)
        {
            if (license.LicenseType == LicenseType.Evaluation ||
                license.LicenseType == LicenseType.VolumeCommercial ||
                license.LicenseType == LicenseType.EvalExtension)
            {
                return false;
            }

            if (license.IsTempKey && license.IsExpired)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Matches the statuses that send an item through online reactivation.
        /// </summary>
        private bool WantSync(MaintCheckState state)
        {
            switch (state)
            {
                case MaintCheckState.NeedsSync:
                case MaintCheckState.NeedsUpgrade:
                case MaintCheckState.CheckOnline:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Builds one container locator for each distinct product name and license version among
        /// the items that want a sync, then asks the store to clear stale state for matching
        /// containers. After UpdateStatus, no item is CheckOnline any more, so only NeedsSync and
        /// NeedsUpgrade items count here. With no such item, the predicate matches no container.
        /// </summary>
        private void MarkSyncHappened(IEnumerable<MaintCheckResult> work)
        {
            if (work == null)
            {
                return;
            }

            Func<LicenseContainer, bool>[] clauses = work
                .Where(x => WantSync(x.Status))
                .Select(x => new
                {
                    x.License.ProductName,
                    x.License.LicenseVersion
                })
                .Distinct()
                .Select(x => LicenseContainer.Locator(x.ProductName, x.LicenseVersion))
                .ToArray();

            _store.ClearStaleState(container => clauses.Any(clause => clause(container)));
        }

        /// <summary>
        /// Asks the server for one item's status and maps the answer to a MaintCheckState. It is a
        /// maintenance upgrade when the target license version differs from the installed one.
        /// Without a serial number no request is sent: a maintenance upgrade becomes
        /// NoUpgradeAvailable and anything else becomes Ok.
        /// </summary>
        private async Task<MaintCheckState> GetStatus(IGen4Service channel, MaintCheckResult item)
        {
            var isMaintUpgrade = item.License.LicenseVersion != item.TargetLicenseVersion;
            var sn = _store.GetSerialNumber(item.License);
            if (sn == null)
            {
                _log.Error($"unable to find sn for license '{item.License.ActivationKey}'. no refresh available.");
                return isMaintUpgrade ? MaintCheckState.NoUpgradeAvailable : MaintCheckState.Ok;
            }

            var request = new LicenseStatusGen3Request
            {
                LicenseDescriptions = new[]
                {
                    new LicenseStatusGen3RequestLicenseDescription
                    {
                        ActivationKey = item.License.ActivationKey,
                        InstalledProductName = item.License.ProductName,
                        InstalledProductVersion = item.ProductVersion?.ToString(),
                        InstalledProductVersionSpecification = null,
                        LicenseVersion = item.TargetLicenseVersion,
                        MachineID = Convert.ToBase64String(sn),
                        RTMDate = item.TargetRtm
                    }
                }
            };

            var response = await channel.CheckLicenseStatusAsync(request).ConfigureAwait(false);
            // A null response, or one with no statuses, falls through to NoInternet. Any failed
            // status call therefore halts the remaining checks in UpdateStatus.
            var status = response?.Statuses?.FirstOrDefault()?.Status;
            if (status != null)
            {
                switch (status.Value)
                {
                    case LicenseStatus.Current:
                        // Current with maintenance expiring before the target RTM means the
                        // installed product is not covered. Otherwise, for example, license 5 with
                        // target 5 is Ok, while license 5 with target 6 needs a sync to obtain the
                        // newer license.
                        if (item.License.MaintenanceExpiration < item.TargetRtm)
                        {
                            return MaintCheckState.NoUpgradeAvailable;
                        }
                        return isMaintUpgrade ? MaintCheckState.NeedsSync : MaintCheckState.Ok;
                    case LicenseStatus.MaintenanceUpgrade:
                        // The server offers a maintenance upgrade. When the caller is already
                        // targeting a new version this is a sync; otherwise it is an upgrade.
                        return isMaintUpgrade ? MaintCheckState.NeedsSync : MaintCheckState.NeedsUpgrade;
                    case LicenseStatus.Upgrade:
                    case LicenseStatus.Downgrade:
                    case LicenseStatus.TierUpgrade:
                    case LicenseStatus.AvailableUpgradeForDifferentVersion:
                        return MaintCheckState.NeedsUpgrade;
                    default:
                        // An unrecognized status is Ok only for a same-version check whose
                        // maintenance still covers the target RTM.
                        if (isMaintUpgrade || item.License.MaintenanceExpiration < item.TargetRtm)
                        {
                            return MaintCheckState.NoUpgradeAvailable;
                        }
                        return MaintCheckState.Ok;
                }
            }
            return MaintCheckState.NoInternet;
        }

        /// <summary>
        /// Sets each item's Status in place and returns the same sequence object. After the first
        /// NoInternet result, the remaining items are marked NoInternet without a request.
        /// </summary>
        private async Task<IEnumerable<MaintCheckResult>> UpdateStatus(IGen4Service channel, IEnumerable<MaintCheckResult> items)
        {
            var massagable = items;
            bool skip = false;
            foreach (var item in massagable)
            {
                if (skip)
                {
                    _log.Error($"skipping online license status check ('{item.License.ActivationKey}') due to previous no-internet failure.");
                    item.Status = MaintCheckState.NoInternet;
                    continue;
                }
                item.Status = await GetStatus(channel, item).ConfigureAwait(false);
                if (item.Status == MaintCheckState.NoInternet)
                {
                    skip = true;
                }
            }

            return massagable;
        }

        /// <summary>
        /// Checks only items that are not Ok and whose license can sync; every other item keeps its
        /// status. It returns the full array with statuses updated in place, and opens no channel
        /// when nothing qualifies.
        /// </summary>
        public async Task<IEnumerable<MaintCheckResult>> UpdateMaintenanceStatus(IEnumerable<MaintCheckResult> items)
        {
            var all = items.ToArray();
            var massagable = all.Where(item => item.Status != MaintCheckState.Ok && CanSync(item.License));
            if (!massagable.Any())
            {
                return all;
            }

            using (var channel = _serviceFactory.GetChannel(ProxyConfig, true, true))
            {
                await UpdateStatus(channel, massagable).ConfigureAwait(false);
                return all;
            }
        }

        /// <summary>
        /// Builds a CheckOnline item for each syncable license that has an RTM date, or a bypass
        /// date when the delegate allows it, using the license's own version as the target. Nothing
        /// happens when there is neither work nor telemetry. Telemetry goes first on the same
        /// channel and its outcome is only logged. Status checks, the stale-state clear and the
        /// reactivation of flagged items follow in that order.
        /// </summary>
        public async Task SyncLicenses(IEnumerable<ILicenseDetail> licenses, bool isBackgroundTask = false)
        {
            var work = new List<MaintCheckResult>();
            foreach (var license in licenses.Where(CanSync))
            {
                var pv = _inventory.ManageProductVersionDetails(license);
                var rev = pv?.Version ?? new Version(0, 0, 0, 0);
                var rtm = pv?.Rtm;
                if (!rtm.HasValue)
                {
                    var bypassAllowed = _store.PrimaryStore.InternalSettings.IsRtmBypassableDelegate?.Invoke(license) ?? false;
                    if (!bypassAllowed)
                    {
                        _log.WarnFormat(
                            "no rtm date found for '{0}'. skipping license sync.",
                            license.ActivationKey);
                        continue;
                    }
                    rtm = _store.PrimaryStore.InternalSettings.RtmBypassDate;
                }
                work.Add(new MaintCheckResult
                {
                    Status = MaintCheckState.CheckOnline,
                    License = license,
                    TargetLicenseVersion = license.LicenseVersion,
                    TargetRtm = rtm.Value,
                    ProductVersion = rev
                });
            }
            var telemetryWork = GetTelemetryFacets();
            if (!work.Any() && telemetryWork == null)
            {
                return;
            }

            // A background task passes false as the channel's second argument, the same as a
            // background Ping.
            using (var channel = _serviceFactory.GetChannel(ProxyConfig, !isBackgroundTask, true))
            {
                if (telemetryWork != null)
                {
                    var telemetryResult = await DoTelemetry(channel, telemetryWork).ConfigureAwait(false);
                    _log.Info(telemetryResult ? "License server ping was successful." : "License server ping was not successful.");
                }

                if (work.Any())
                {
                    var massagable = await UpdateStatus(channel, work).ConfigureAwait(false);
                    MarkSyncHappened(massagable);
                    await UpgradeMaintenanceItems(massagable).ConfigureAwait(false);
                }
            }
        }

        /// <summary>
        /// Only Evaluation licenses qualify. A license with no recorded telemetry state qualifies,
        /// and an Uncorrelated one qualifies again only once a customer id exists. Any other
        /// recorded state, such as Correlated, stops further reports for that product and version.
        /// </summary>
        private bool CanTelemetry(ILicenseDetail license, ILicenseStore store, bool swidsExist)
        {
            if (license.LicenseType != LicenseType.Evaluation)
            {
                return false;
            }
            var state = store.GetAdditionalLicenseData(license.ProductName, license.LicenseVersion)?.TelemetryState;
            if (state == null)
            {
                return true;
            }
            switch (state.Value)
            {
                case TelemetryLastKnownState.Uncorrelated:
                    return swidsExist;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Returns null when there is no site identifier or no evaluation license qualifies.
        /// Otherwise it returns one Swids facet when customer ids exist, one EvaluationStart facet
        /// per qualifying license, and the state DoTelemetry should record after a successful ping.
        /// </summary>
        private TelemetryTaskState GetTelemetryFacets()
        {
            string clientId = _store.PrimaryStore?.InternalSettings?.SiteIdentifier;
            if (string.IsNullOrWhiteSpace(clientId))
            {
                return null;
            }
            var licenses = _inventory.GetLicenses().ToArray();
            // Customer ids come only from non-evaluation, non-temporary licenses and are
            // de-duplicated ignoring case. For example, "X" and "x" from two commercial licenses
            // yield the single id "X".
            var swids = licenses
                .Where(license => license.LicenseType != LicenseType.Evaluation && !license.IsTempKey)
                .Select(license => license.CustomerId)
                .Where(swid => !string.IsNullOrWhiteSpace(swid))
                .Distinct(StringComparer.OrdinalIgnoreCase)
                .ToArray();

            var toError = licenses.Where(license => CanTelemetry(license, _store, swids.Length > 0))
                .ToList();
            if (!toError.Any())
            {
                return null;
            }

            var work = new List<Facet>();
            if (swids.Any())
            {
                var swFacet = new FacetSwids
                {
                    Ids = swids
                };
                work.Add(new Facet
                {
                    FacetName = WellKnownFacets.Swids,
                    FacetValue = swFacet.ToJsonString()
                });
            }
            work.AddRange(
                toError.Select(license => new FacetEvaluationStart
                {
                    ProductName = license.ProductName,
                    LicenseVersion = license.LicenseVersion,
                    ProductVersion = _inventory.ManageProductVersionDetails(license)?.Version?.ToString(),
                    DaysRemaining = license.ExpirationDaysLeft
                })
                .Select(facet => new Facet
                {
                    FacetName = WellKnownFacets.EvaluationStart,
                    FacetValue = facet.ToJsonString()
                })
            );

            // Correlated when at least one customer id was sent with the evaluation facets,
            // otherwise Uncorrelated. An Uncorrelated license is reported again once ids appear.
            var setLastState = swids.Any() ? TelemetryLastKnownState.Correlated : TelemetryLastKnownState.Uncorrelated;

            var currentTelemetryTaskState = new TelemetryTaskState
            {
                ClientId = clientId,
                Licenses = toError,
                Facets = work,
                ResultingState = setLastState
            };
            return currentTelemetryTaskState;
        }

        /// <summary>
        /// Succeeds only when the ping response reports Operational. On failure it clears the
        /// channel's LastError and returns false. On success it writes the resulting telemetry
        /// state into each reported license's additional data, which CanTelemetry reads on the next
        /// run.
        /// </summary>
        private async Task<bool> DoTelemetry(IGen4Service channel, TelemetryTaskState work)
        {
            if (work == null)
            {
                return false;
            }
            var result = await channel.PingAsync(new PingRequest
            {
                ClientId = work.ClientId,
                Facets = work.Facets.ToArray()
            }).ConfigureAwait(false);
            if (!(result?.Operational ?? false))
            {
                channel.LastError = null;
                return false;
            }
            if (work.ResultingState == null)
            {
                return true;
            }
            foreach (var license in work.Licenses)
            {
                var data = new AdditionalLicenseData
                {
                    TelemetryState = work.ResultingState
                };
                _store.UpdateAdditionalLicenseData(license.ProductName, license.LicenseVersion, data);
            }
            return true;
        }
    }
}
