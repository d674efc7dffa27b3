/*
 * Runs IIS checks against the site and web configuration named by APP_NAME and the pool named by
 * APPLICATION_POOL_NAME: authentication switches, worker process count against session state,
 * default documents, site bindings, HTTPS binding certificates and IP restrictions. Each public
 * diagnostic opens a ServerManager, directly or through a helper, reads configuration sections
 * through Microsoft.Web.Administration, and maps what it finds to a Success, Warning or Failure
 * result with resource texts. The certificate check builds one child result per HTTPS binding
 * through ValidateBindingCert, which calls ValidateCertificate, HasAppUserReadAccess and
 * GetHostAndDomainFromBinding in turn. The pool identity lookup uses the long-lived iisManager
 * field rather than a per-call manager.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Security.AccessControl;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.ServiceProcess;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.Web.Administration;
using ValteMex.Logging;
using ValteMex.Orion.ActiveDiagnostics.Common;
using ValteMex.Orion.ActiveDiagnostics.Common.ExecutionContext;
using ValteMex.Orion.ActiveDiagnostics.Common.WindowsSecurityInfrastructure;
using ValteMex.Orion.ActiveDiagnostics.Strings;
using ValteMex.Orion.HighAvailability.Api;
using ValteMex.Orion.Security;

namespace ValteMex.Orion.ActiveDiagnostics.Engine.Suites.Web
{
    /// <summary>
    /// Diagnostic suite whose checks are found through their Diagnostic attributes; all of them run
    /// as PrimaryRemote, with scenarios and priorities set per method.
    /// </summary>
    [DiagnosticSuite(typeof(Resources), "LIBCODE_RB0_43")]
    public class IISAuthentication : DiagnosticSuite
    {
        /// <summary>
        /// Used both as the IIS site name and as the path passed to GetWebConfiguration; GetWebsite
        /// matches it exactly, while CheckIpRestrictions matches it ignoring case.
        /// </summary>
        private const string APP_NAME = "ValteMex NetPerfMon";
        /// <summary>
        /// Looked up by exact key in ApplicationPools; Web_MaxWorkerProcessesCheck throws when it
        /// is absent, while GetAppPoolUserName logs and returns an empty string.
        /// </summary>
        private const string APPLICATION_POOL_NAME = "ValteMex Orion Application Pool";

        private static readonly Log Log = new Log();

        /// <summary>
        /// Passes only when GetAuth reads the enabled attribute of anonymousAuthentication as true
        /// and fails when it reads false; text that is not a bool makes GetAuth throw, so the check
        /// ends in an exception instead of a result.
        /// </summary>
        [Diagnostic(typeof(Resources), "Web_AnonymousAuthenticationCheck", Priority = 2,
            EngineOptions = SuiteExecutionEngineOptions.PrimaryRemote,
            ExecutionOptions = SuiteExecutionScenarioOptions.OnSilentMachine)]
        public IDiagnosticResult Web_AnonymousAuthenticationCheck()
        {
            //Check if Anonymous authentication is turned off
            if (GetAuth("system.webServer/security/authentication/anonymousAuthentication"))
            {
                return Success(Resources.Web_AnonymousAuthenticationCheck_Success);
            }
            //If it is, raise an error
            return Failure(Resources.Web_AnonymousAuthenticationCheckResult_Failed);
        }

        /// <summary>
        /// Reads the mode attribute of system.web/authentication as text, parses it as an integer
        /// and passes only when it equals 3; non-numeric text makes int.Parse throw instead of
        /// producing a failure.
        /// </summary>
        [Diagnostic(typeof(Resources), "Web_FormAuthenticationCheck", Priority = 1,
            EngineOptions = SuiteExecutionEngineOptions.PrimaryRemote,
            ExecutionOptions = SuiteExecutionScenarioOptions.OnSilentMachine)]
        public IDiagnosticResult Web_FormAuthenticationCheck()
        {
            //Check if form authentication is turned on
            using (var serverManager = new ServerManager())
            {
                var config = serverManager.GetWebConfiguration(APP_NAME);
                var section = config.GetSection("system.web/authentication");
                // The decimal cast widens the parsed int before the comparison, so the test is
                // still plain equality with 3.
                var flag = (decimal)int.Parse(section.GetAttribute("mode").Value.ToString()) == 3;
                if (flag)
                {
                    return Success(Resources.Web_FormsAuthenticationCheckResult_Passed);
                }

                return Failure(Resources.Web_FormsAuthenticationCheckResult_Failed);
            }
        }

        /// <summary>
        /// Same pattern as the anonymous check, on the windowsAuthentication section: true passes,
        /// false fails, unparsable text throws from GetAuth.
        /// </summary>
        [Diagnostic(typeof(Resources), "Web_WindowsAuthenticationCheck", Priority = 1,
            EngineOptions = SuiteExecutionEngineOptions.PrimaryRemote,
            ExecutionOptions = SuiteExecutionScenarioOptions.OnSilentMachine)]
        public IDiagnosticResult Web_WindowsAuthenticationCheck()
        {
            //Check if Windows authentication is turned on
            if (GetAuth("system.webServer/security/authentication/windowsAuthentication"))
            {
                return Success(Resources.Web_WindowsAuthenticationCheckResult_Passed);
            }
            //If it's not, raise an error
            return Failure(Resources.Web_WindowsAuthenticationCheckResult_Failed);
        }

        /// <summary>
        /// Fails only when the session state mode is 1 and the pool allows anything other than
        /// exactly one worker process. For example, mode 1 with MaxProcesses 2 fails with 2 in the
        /// details, mode 1 with MaxProcesses 1 passes, and any other mode passes whatever the
        /// limit.
        /// </summary>
        [Diagnostic(typeof(Resources), "Web_MaxWorkerProcessesCheck", Priority = 2,
            EngineOptions = SuiteExecutionEngineOptions.PrimaryRemote,
            ExecutionOptions = SuiteExecutionScenarioOptions.OnSilentMachine,
            PreflightRole = PreflightSuiteRole.ProductLevel,
            KnowledgeBaseId = "1876")]
        public IDiagnosticResult Web_MaxWorkerProcessesCheck()
        {
            using (var serverManager = new ServerManager())
            {
                //Get Orion application pool
                var ordinaryAppPool = serverManager.ApplicationPools[APPLICATION_POOL_NAME];
                // A missing pool is reported by throwing after logging, not by a Failure result,
                // so the engine receives an exception.
                if (ordinaryAppPool == null)
                {
                    Log.Error("ValteMex Orion application pool not found!");
                    throw new Exception("ValteMex Orion application pool not found!");
                }

                //Grab application pool process limit
                var maxApppoolProcesses = ordinaryAppPool.ProcessModel.MaxProcesses;

                //Check session state mode to see if session state is In -Proc
                var session =
                    serverManager.GetWebConfiguration(APP_NAME).GetSection("system.web/sessionState");
                var sessionStateMode =
                    (decimal)int.Parse(session.GetAttribute("mode").Value.ToString());
                if (sessionStateMode == 1 && maxApppoolProcesses != 1)
                {
                    // The failure carries the process limit in its explanation, plus a resolution
                    // and the same knowledge base number that the attribute declares.
                    var diagResult = Failure(String.Format(
                        Resources.Web_MaxWorkerProcessesCheckFailedDetails, maxApppoolProcesses));
                    diagResult.Resolution = Resources.Web_MaxWorkerProcessesCheckFailed;
                    diagResult.KnowledgeBaseArticleNumber = 1876;
                    return diagResult;
                }

                return Success(Resources.Web_MaxWorkerProcessesCheckPassed);
            }
        }


        /// <summary>
        /// Chooses where the enabled flag is read: when the host configuration lets defaultDocument
        /// be overridden, the site's web configuration decides; otherwise the applicationHost
        /// configuration is read directly.
        /// </summary>
        [Diagnostic(typeof(Resources), "Web_DefaultDocumentEnabledCheck", Priority = 1,
            EngineOptions = SuiteExecutionEngineOptions.PrimaryRemote,
            ExecutionOptions = SuiteExecutionScenarioOptions.OnSilentMachine)]
        public IDiagnosticResult Web_IISDefaultDocumentEnabledCheck()
        {
            using (var serverManager = new ServerManager())
            {
                var hostConfig = serverManager.GetApplicationHostConfiguration();
                var iisOrionConfig = serverManager.GetWebConfiguration(APP_NAME);

                return IsDefaultDocumentEnabled(
                    IsAllowedOverrideHostConfig(hostConfig)
                        ? iisOrionConfig
                        : hostConfig
                )
                    ? Success(Resources.Web_DefaultDocumentCheckResult_Passed)
                    : Failure(Resources.Web_DefaultDocumentCheckResult_Failed);
            }
        }

        /// <summary>
        /// Parses the enabled attribute of defaultDocument with bool.Parse, which takes only true
        /// or false text, ignoring case. Any error, such as a missing section or other text, is
        /// logged and rethrown as ConfigurationErrorsException with the original as its inner
        /// exception.
        /// </summary>
        private static bool IsDefaultDocumentEnabled(Configuration config)
        {
            try
            {
                var section = config.GetSection("system.webServer/defaultDocument");
                return bool.Parse(section.GetAttribute("enabled").Value.ToString());
            }
            catch (Exception ex)
            {
                Log.Error("Error while reading defaultDocument configuration!", ex);
                throw new System.Configuration.ConfigurationErrorsException(
                    "Error while reading defaultDocument configuration!", ex);
            }
        }

        /// <summary>
        /// Finds the system.webServer section group and its defaultDocument section definition and
        /// returns true only when OverrideModeDefault is exactly "Allow", case included. First
        /// throws when either is missing, and that is rethrown as ConfigurationErrorsException.
        /// </summary>
        private static bool IsAllowedOverrideHostConfig(Configuration hostConfig)
        {
            try
            {
                return hostConfig.RootSectionGroup.SectionGroups.First(g => g.Name == "system.webServer").Sections
                        .First(s => s.Name == "defaultDocument").OverrideModeDefault == "Allow";
            }
            catch(Exception ex)
            {
                Log.Error("Application host configuration is inconsistent", ex);
                throw new System.Configuration.ConfigurationErrorsException("Application host configuration is inconsistent", ex);
            }
        }

        /// <summary>
        /// Shared by the anonymous and Windows authentication checks: reads the enabled attribute
        /// of the given section in the site configuration and returns its bool value. When the text
        /// is not a bool it logs the section name and throws, so callers never get a third state.
        /// </summary>
        internal bool GetAuth(string sectionName)
        {
            using (var serverManager = new ServerManager())
            {
                //Opened web.config
                var config = serverManager.GetWebConfiguration(APP_NAME);
                //Geting values from section
                var section = config.GetSection(sectionName);
                //Parsing values to bool
                if (bool.TryParse(section.GetAttribute("enabled").Value.ToString(), out var success))
                {
                    return success;
                }

                Log.Error("Cannot obtain / parse section value for section " + sectionName);
                throw new Exception("Cannot obtain / parse section value!");
            }
        }

        /// <summary>
        /// Compares the site's IIS bindings with the website record from
        /// WebSiteHelper.GetCurrentWebSite and returns at the first problem, in this order: site
        /// missing, record missing, no bindings, no matching binding or a host header naming
        /// neither server name nor FQDN, then a warning for a specific IP without host header, then
        /// a warning for an HTTPS host header other than the FQDN.
        /// </summary>
        [Diagnostic(typeof(Resources), "LIBCODE_RB0_33",
            EngineOptions = SuiteExecutionEngineOptions.PrimaryRemote,
            ExecutionOptions = SuiteExecutionScenarioOptions.OnProblemOrSper,
            Priority = 2)]
        public IDiagnosticResult CheckWebsiteBindings()
        {
            var site = GetWebsite();
            if (site == null)
            {
                return CreateSiteNotFoundResult();
            }

            var webSite = WebSiteHelper.GetCurrentWebSite();
            if (webSite == null)
            {
                var result = Failure(Resources.LIBCODE_RB0_36);
                result.Resolution = Resources.LIBCODE_RB0_35;
                result.KnowledgeBaseId = "MT7646";
                return result;
            }

            if (site.Bindings.Count == 0)
            {
                var result = Failure(Resources.LIBCODE_RB0_37);
                result.Resolution = Resources.LIBCODE_RB0_38;
                result.KnowledgeBaseId = "MT13510";
                return result;
            }

            Binding matchingBinding = null;

            foreach (var binding in site.Bindings)
            {
                var sameIp = webSite.IPAddress.Equals(binding.EndPoint.Address);
                var samePort = webSite.Port == binding.EndPoint.Port;

                if (sameIp && samePort)
                {
                    var protocolMatch = binding.Protocol.Equals("https") ? webSite.SSLEnabled : !webSite.SSLEnabled;

                    if (protocolMatch)
                    {
                        matchingBinding = binding;
                        break;
                    }
                }
            }

            // An empty host header passes this step; a non-empty one must equal the record's
            // server name or FQDN, ignoring case.
            if (matchingBinding == null ||
                (!string.IsNullOrWhiteSpace(matchingBinding.Host) &&
                 !matchingBinding.Host.Equals(webSite.ServerName, StringComparison.OrdinalIgnoreCase) &&
                 !matchingBinding.Host.Equals(webSite.FQDN, StringComparison.OrdinalIgnoreCase)))
            {
                var result = Failure(Resources.LIBCODE_RB0_39);
                result.Resolution = Resources.LIBCODE_RB0_38;
                result.KnowledgeBaseId = "MT42690";
                return result;
            }

            // Without a host header the binding should listen on the IPv4 or IPv6 any address; a
            // specific address only yields a warning, not a failure.
            if (string.IsNullOrWhiteSpace(matchingBinding.Host) &&
                !matchingBinding.EndPoint.Address.Equals(IPAddress.Any) &&
                !matchingBinding.EndPoint.Address.Equals(IPAddress.IPv6Any))
            {
                return Warning(Resources.LIBCODE_RB0_40);
            }

            // Applied only when the core version from OrionHelper reaches the threshold. After the
            // earlier step, a non-empty https host header that is not the FQDN can only be the
            // server name, so this warns about a binding on the short name.
            if (OrionHelper.GetCoreVersion() >= 20170201 && matchingBinding.Protocol.Equals("https") &&
                !string.IsNullOrWhiteSpace(matchingBinding.Host) &&
                !matchingBinding.Host.Equals(webSite.FQDN, StringComparison.OrdinalIgnoreCase))
            {
                var result = Warning(Resources.LIBCODE_RB0_41);
                result.Resolution = Resources.LIBCODE_RB0_42;
                result.KnowledgeBaseId = "MT85367";
                return result;
            }

            return Success("ValteMex Platform website binding is correct.");
        }

        /// <summary>
        /// Validates the certificate of every https binding and passes at once when there is none.
        /// Each binding becomes one child result and the parent's computed status decides the
        /// outcome. On a problem, a single binding's own result is returned instead of the wrapper,
        /// a default resolution fills in when that result has none, and the knowledge base id is
        /// set.
        /// </summary>
        [Diagnostic(typeof(Resources), "LIBCODE_RB0_44",
            EngineOptions = SuiteExecutionEngineOptions.PrimaryRemote,
            ExecutionOptions = SuiteExecutionScenarioOptions.OnProblemOrSper,
            Priority = 2)]
        public IDiagnosticResult CheckWebsiteCertificates()
        {
            var site = GetWebsite();
            if (site == null)
            {
                return CreateSiteNotFoundResult();
            }

            var bindings = site.Bindings.Where(b => b.Protocol.Equals("https")).ToList();
            if (!bindings.Any())
            {
                return Success(Resources.LIBCODE_RB0_45);
            }

            var result = new DiagnosticResult
            {
                ChildResults = bindings
                    .Select(ValidateBindingCert)
                    .Where(b => b != null)
                    .ToArray()
            };
            if (result.GetComputedStatus() != DiagnosticStatus.Success)
            {
                // With one child the child itself is returned, so its explanation is shown
                // directly rather than nested under an empty parent.
                var diagResult = result.ChildResults.Length > 1 ? result : (DiagnosticResult)result.ChildResults[0];
                if (String.IsNullOrWhiteSpace(diagResult.Resolution))
                {
                    // The default resolution text depends on how many https bindings exist, not on
                    // how many of them failed.
                    diagResult.Resolution = bindings.Count > 1 ? Resources.LIBCODE_RB0_50 : Resources.LIBCODE_RB0_51;
                }

                diagResult.KnowledgeBaseId = "MT98176";

                return diagResult;
            }

            // The success text likewise is chosen by the number of https bindings.
            return Success(bindings.Count > 1 ? Resources.LIBCODE_RB0_52 : Resources.LIBCODE_RB0_53);
        }

        /// <summary>
        /// Returns the first site whose name equals APP_NAME exactly, or null when none does.
        /// </summary>
        private static Site GetWebsite()
        {
            using (var serverManager = new ServerManager())
            {
                return serverManager.Sites.FirstOrDefault(s => s.Name == APP_NAME);
            }
        }

        /// <summary>
        /// Checks one binding in order: certificate found in the LocalMachine store the binding
        /// names, read access to its private key for the pool identity when client certificates are
        /// required, certificate validity, then host name match. The first failing step decides,
        /// and a host mismatch is only a warning. Any exception is logged and becomes a failure
        /// with its message, so one bad binding does not stop the others.
        /// </summary>
        private DiagnosticResult ValidateBindingCert(Binding binding)
        {
            try
            {
                var host = !string.IsNullOrWhiteSpace(binding.Host)
                    ? binding.Host
                    : binding.EndPoint.Address.Equals(IPAddress.Any) || binding.EndPoint.Address.Equals(IPAddress.IPv6Any)
                        ? "(All unassigned)"
                        : binding.EndPoint.Address.ToString();

                var bindingInfo = $"{binding.Protocol}://{host}:{binding.EndPoint.Port}";

                var cert = CertificateHelper.GetCertificate(binding.CertificateHash, binding.CertificateStoreName, StoreLocation.LocalMachine);
                if (cert == null)
                {
                    return Failure(string.Format(Resources.LIBCODE_RB0_47, bindingInfo));
                }

                // Resolved for every binding, even when client certificates turn out not to be
                // required.
                string appPoolUserName = GetAppPoolUserName();
                if (IsCertificatesAuthenticationRequired(APP_NAME) && !HasAppUserReadAccess(cert, appPoolUserName))
                {
                    return new DiagnosticResult
                    {
                        CurrentStatus = DiagnosticStatus.Failure,
                        Explanation = string.Format(Resources.LIBCODE_MY0_08, appPoolUserName, bindingInfo),
                        Resolution = Resources.LIBCODE_MY0_34
                    };
                }

                // ValidateCertificate returns null when the certificate passes, otherwise the
                // message of the first failed test.
                var certificateErrorResult = ValidateCertificate(cert);
                if (certificateErrorResult != null)
                {
                    return Failure(string.Format(Resources.LIBCODE_RB0_48, bindingInfo, certificateErrorResult));
                }

                // Item1 is the host part and Item2 the domain, which may be null.
                var addressInfo = GetHostAndDomainFromBinding(binding);
                if (CertificateHelper.ValidateForHost(cert, addressInfo.Item1, addressInfo.Item2)
                    == CertificateHostValidationResult.NotMatch)
                {
                    return Warning(string.Format(Resources.LIBCODE_RB0_49, bindingInfo));
                }

                return Success(string.Format(Resources.LIBCODE_RB0_46, bindingInfo));
            }
            catch (Exception ex)
            {
                Log.Error("An error occured while validating the website certificate.", ex);
                return Failure(string.Format(Resources.LIBCODE_MY0_33, ex.Message));
            }
        }

        /// <summary>
        /// Reads the access rules on the private key path from CertPathHelper, explicit and
        /// inherited, and keeps those whose account name equals user, ignoring case. Read is a
        /// combination of bits, so a rule counts only when all of them are set. It returns true
        /// only when some kept rule grants Read and none of those Read rules is a Deny; rules for
        /// groups the account belongs to are not considered.
        /// </summary>
        private static bool HasAppUserReadAccess(X509Certificate2 cert, string user)
        {
            var keyPath = CertPathHelper.GetSystemKeyPath(cert);
            var directoryInfo = new DirectoryInfo(keyPath);
            List<FileSystemAccessRule> rules =
                directoryInfo.GetAccessControl(AccessControlSections.All)
                    .GetAccessRules(true, true, typeof(System.Security.Principal.NTAccount))
                    .OfType<AuthorizationRule>().Where(
                        rule => rule.IdentityReference.Value.Equals(user, StringComparison.CurrentCultureIgnoreCase))
                    .OfType<FileSystemAccessRule>().ToList();

            if (!rules.Any(
                    rule => (rule.FileSystemRights & FileSystemRights.Read) == FileSystemRights.Read
                            && rule.AccessControlType == AccessControlType.Deny))
            {
                return rules.Any(
                    rule => (rule.FileSystemRights & FileSystemRights.Read) == FileSystemRights.Read);
            }

            return false;
        }

        /// <summary>
        /// Splits a binding into host and domain for ValidateForHost. With a host header, a
        /// trailing dot is dropped and the text splits at the first dot, so "web.corp.example.com."
        /// gives host "web" and domain "corp.example.com", while a header without a dot keeps
        /// domain null. With no header and an any address, the machine's domain is removed from the
        /// DNS host name; with a specific address, the address text is the host.
        /// </summary>
        private static Tuple<string, string> GetHostAndDomainFromBinding(Binding binding)
        {
            string domain = null;
            string host;
            if (string.IsNullOrWhiteSpace(binding.Host))
            {
                //the host is any address
                if (binding.EndPoint.Address.Equals(IPAddress.Any) || binding.EndPoint.Address.Equals(IPAddress.IPv6Any))
                {
                    domain = IPGlobalProperties.GetIPGlobalProperties().DomainName;
                    host = Regex.Replace(Dns.GetHostName(), domain, string.Empty, RegexOptions.IgnoreCase);
                }
                else
                {
                    host = binding.EndPoint.Address.ToString();
                }
            }
            else
            {
                host = binding.Host.TrimEnd('.');
                int firstDotIndex = host.IndexOf('.');
                // Requiring an index above zero keeps a header that starts with a dot whole, with
                // no domain.
                if (firstDotIndex > 0)
                {
                    domain = host.Remove(0, firstDotIndex + 1);
                    host = host.Substring(0, firstDotIndex);
                }
            }

            return new Tuple<string, string>(host, domain);
        }

        /// <summary>
        /// Runs the tests in order: chain verification, server usage, client usage when client
        /// certificates are required, then revocation. It returns null only when all pass. A
        /// CryptographicException becomes a formatted message, while other exceptions propagate to
        /// ValidateBindingCert, which reports them as a failure.
        /// </summary>
        private static string ValidateCertificate(X509Certificate2 cert)
        {
            try
            {
                if (!cert.Verify())
                {
                    Log.DebugFormat(
                        "The certificate with thumbprint \"{0}\" is invalid.", cert.Thumbprint);
                    return Resources.LIBCODE_RB0_74;
                }

                if (!CertificateHelper.IsServerCert(cert))
                {
                    // The debug text separates a certificate that carries the server usage OID in
                    // a disabled state from one that has no server usage at all; both return the
                    // same message.
                    var debugMessage = new StringBuilder();
                    debugMessage.AppendFormat("The certificate with thumbprint \"{0}\" ", cert.Thumbprint);
                    debugMessage.Append(CertificateHelper.HasServerKeyUsage(cert)
                        ? "has server usage OID, but it is disabled."
                        : "is not a server certificate.");
                    Log.Debug(debugMessage.ToString());
                    return Resources.LIBCODE_RB0_75;
                }

                // IsCertificatesAuthenticationRequired opens the site configuration again for each
                // certificate checked.
                if (IsCertificatesAuthenticationRequired(APP_NAME) && !CertificateHelper.IsClientCert(cert))
                {
                    return Resources.LIBCODE_RB0_76;
                }

                if (CertificateHelper.IsRevokedCert(cert))
                {
                    Log.DebugFormat("The certificate with thumbprint \"{0}\" or parent certificates in the chain are revoked.", cert.Thumbprint);
                    return Resources.LIBCODE_RB0_77;
                }
            }
            catch (CryptographicException ex)
            {
                Log.Error("An error occured while validating the website certificate.", ex);
                return string.Format(Resources.LIBCODE_RB0_78, ex.Message);
            }

            return null;
        }

        /// <summary>
        /// Shared by the bindings, certificates and IP restriction checks, so all three report a
        /// missing site with the same text, resolution and knowledge base id.
        /// </summary>
        private IDiagnosticResult CreateSiteNotFoundResult()
        {
            var result = Failure(Resources.LIBCODE_RB0_34);
            result.Resolution = Resources.LIBCODE_RB0_35;
            result.KnowledgeBaseId = "MT7646";
            return result;
        }

        /// <summary>
        /// Passes when IpRestrictionModule is not in the module list, or when no rules parse and
        /// unlisted addresses are allowed. Otherwise each local address starts at the allowUnlisted
        /// default and is overridden by every rule that matches it. It passes when all addresses
        /// end up allowed, and the failure text tells apart some allowed from none allowed. An
        /// empty address list passes, since All is true on no entries.
        /// </summary>
        [Diagnostic(typeof(Resources), "LIBCODE_RB0_54",
            EngineOptions = SuiteExecutionEngineOptions.PrimaryRemote,
            ExecutionOptions = SuiteExecutionScenarioOptions.OnBasicBackupOrHigher,
            KnowledgeBaseId = "MT90405")]
        public IDiagnosticResult CheckIpRestrictions()
        {
            using (var serverManager = new ServerManager())
            {
                var site = serverManager.Sites.FirstOrDefault(
                    s => s.Name.Equals(APP_NAME, StringComparison.OrdinalIgnoreCase));
                if (site == null)
                {
                    return CreateSiteNotFoundResult();
                }
                var config = serverManager.GetWebConfiguration(site.Name);
                // The module name is compared exactly, case included.
                if (!config.GetSection("system.webServer/modules")
                        .GetCollection()
                        .Any(e => e.GetAttributeValue("name").ToString().Equals("IpRestrictionModule")))
                {
                    return Success(Resources.LIBCODE_RB0_55);
                }

                var section = config.GetSection("system.webServer/security/ipSecurity");

                var ipRestrictions = GetIpRestrictions(section);
                var allowUnlisted = GetAllowUnlisted(section);

                // The single & evaluates both operands; the outcome equals a logical and because
                // both are plain bools.
                if (ipRestrictions.Count == 0 & allowUnlisted)
                {
                    return Success(Resources.LIBCODE_RB0_56);
                }

                var ips = GetLocalIpAdresses();
                var ipRestrictionResult = new Dictionary<IPAddress, bool>();
                foreach (var ip in ips)
                {
                    ipRestrictionResult.Add(ip, allowUnlisted);
                    foreach (var ipRestriction in ipRestrictions)
                    {
                        // Every matching rule overwrites the earlier verdict, so the last matching
                        // rule in configuration order wins; with rules A allowing and then B
                        // denying, an address both match ends denied.
                        if (ipRestriction.MatchIp(ip))
                        {
                            ipRestrictionResult[ip] = ipRestriction.IsAllowed;
                        }
                    }
                }

                if (ipRestrictionResult.All(r => r.Value))
                {
                    return Success(Resources.LIBCODE_RB0_57);
                }

                return new DiagnosticResult
                {
                    CurrentStatus = DiagnosticStatus.Failure,
                    Explanation = ipRestrictionResult.Any(r => r.Value)
                        ? Resources.LIBCODE_RB0_58
                        : Resources.LIBCODE_RB0_59,
                    Resolution = Resources.LIBCODE_RB0_60,
                    KnowledgeBaseId = "MT90405",
                };
            }
        }

        /// <summary>
        /// Keeps only elements that IpRestriction.TryParse accepts; the rest are skipped silently
        /// and so neither allow nor deny any address.
        /// </summary>
        private static List<IpRestriction> GetIpRestrictions(ConfigurationSection section)
        {
            var restrictions = new List<IpRestriction>();
            foreach (var element in section.GetCollection())
            {
                if (IpRestriction.TryParse(element, out var restriction))
                {
                    restrictions.Add(restriction);
                }
            }

            return restrictions;
        }

        /// <summary>
        /// Text that does not parse leaves allowUnlisted false, since TryParse sets its out value
        /// to false on failure, so unparsable text counts as denying unlisted addresses.
        /// </summary>
        private static bool GetAllowUnlisted(ConfigurationSection section)
        {
            bool.TryParse(section.GetAttributeValue("allowUnlisted").ToString(), out bool allowUnlisted);
            return allowUnlisted;
        }

        /// <summary>
        /// Collects IPv4 unicast addresses of interfaces that are up; IPv6 addresses and interfaces
        /// in any other state are skipped. On an error the addresses gathered so far are returned
        /// after logging, possibly none.
        /// </summary>
        private static IEnumerable<IPAddress> GetLocalIpAdresses()
        {
            var result = new List<IPAddress>();

            try
            {
                foreach (var networkCard in NetworkInterface.GetAllNetworkInterfaces())
                {
                    if (networkCard.OperationalStatus == OperationalStatus.Up)
                    {
                        foreach (var ipaddr in networkCard.GetIPProperties().UnicastAddresses)
                        {
                            if (ipaddr.Address.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
                            {
                                result.Add(ipaddr.Address);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error("An error occured while retrieving list of local IP addresses.", ex);
            }

            return result;
        }

        /// <summary>
        /// Enum.TryParse accepts a number or comma-separated flag names, and only the
        /// SslRequireCert bit makes this true. An unparsable value is logged as a warning and
        /// counts as not required.
        /// </summary>
        private static bool IsCertificatesAuthenticationRequired(string siteName)
        {
            using (var serverManager = new ServerManager())
            {
                var section = serverManager.GetWebConfiguration(siteName)
                    .GetSection("system.webServer/security/access");
                if (Enum.TryParse(section.GetAttributeValue("sslFlags").ToString(), out HttpAccessSslFlags flags))
                {
                    return flags.HasFlag(HttpAccessSslFlags.SslRequireCert);
                }

                Log.Warn("Could not parse the sslFlags attribute of system.webServer/security/access section.");
                return false;
            }
        }

        /// <summary>
        /// Values are single bits combined with OR, so parsed text "72" gives Ssl | SslRequireCert,
        /// which IsCertificatesAuthenticationRequired treats as required.
        /// </summary>
        [Flags]
        private enum HttpAccessSslFlags
        {
            None = 0,
            Ssl = 8,
            SslNegotiateCert = 32,
            SslRequireCert = 64,
            SslMapCert = 128,
            Ssl128 = 256,
        }

        /// <summary>
        /// Only GetAppPoolUserName uses this manager; every other method opens its own
        /// ServerManager.
        /// </summary>
        private ServerManager iisManager = new ServerManager();

        /// <summary>
        /// This is used to get full name of existing application pool user name
        /// </summary>
        private string GetAppPoolUserName()
        {
            // Maps the pool identity type to an account name: built-in accounts come from
            // translating their well-known SIDs to NTAccount names, a specific user returns the
            // configured name, and ApplicationPoolIdentity gives "IIS AppPool\" plus the pool
            // name. Any error, including a missing pool or an unexpected identity type, is logged
            // and returns an empty string.
            try
            {

                var ordinaryAppPool = iisManager.ApplicationPools[APPLICATION_POOL_NAME];
                
                switch (ordinaryAppPool.ProcessModel.IdentityType)
                {
                    case ProcessModelIdentityType.LocalSystem:
                        // Translating the well-known SID gives the account name as this system
                        // spells it, the same NTAccount form that HasAppUserReadAccess compares
                        // against.
                        return new System.Security.Principal.SecurityIdentifier(System.Security.Principal.WellKnownSidType.LocalSystemSid, null).Translate(typeof(System.Security.Principal.NTAccount)).ToString();

                    case ProcessModelIdentityType.LocalService:
                        return new System.Security.Principal.SecurityIdentifier(System.Security.Principal.WellKnownSidType.LocalServiceSid, null).Translate(typeof(System.Security.Principal.NTAccount)).ToString();

                    case ProcessModelIdentityType.NetworkService:
                        return new System.Security.Principal.SecurityIdentifier(System.Security.Principal.WellKnownSidType.NetworkServiceSid, null).Translate(typeof(System.Security.Principal.NTAccount)).ToString();

                    case ProcessModelIdentityType.SpecificUser:
                        // The configured name is returned as written, so HasAppUserReadAccess
                        // compares it with the access rules verbatim, apart from case.
                        return ordinaryAppPool.ProcessModel.UserName;

                    case ProcessModelIdentityType.ApplicationPoolIdentity:
                        return "IIS AppPool\\" + ordinaryAppPool.Name;
                    default:
                        // This throw is caught below and turned into the empty-string result.
                        throw new ApplicationException(String.Format("Unexpected value {0} for AppPoolIdentityType", ordinaryAppPool.ProcessModel.IdentityType));
                }
            }
            catch (Exception ex)
            {
                Log.Error("Unable to get app pool user name.", ex);
                return String.Empty;
            }
        }

    }
}
