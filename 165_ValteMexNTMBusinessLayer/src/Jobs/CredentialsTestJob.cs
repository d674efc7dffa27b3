/*
 * Tests one credential against one target device as a job-engine job. Execute(IJobExecutionHost)
 * gets the description, progress and result services from the host, deserializes a
 * CredentialsJobConfiguration from the job's XML detail and merges in the job's NTMJobCredential
 * data. It then passes the credential, device and URI list to TestCredential. TestCredential
 * resolves the device to an IP address and picks an SNMP, WMI or VMware probe from the
 * credential's type and flag; a bad device or a failed probe surfaces as an exception. Execute
 * catches each exception thrown inside its try and writes it to result storage as a
 * JobFailedResult, so a passing run writes no result from this method.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Serialization;
using ValteMex.JobEngine;
using ValteMex.JobEngine.Serialization;
using ValteMex.JobEngine.Streaming;
using ValteMex.Logging;
using ValteMex.NTM.BusinessLayer.Models;
using ValteMex.NTM.Common.Helpers;
using ValteMex.NTM.Data.Credentials;
using ValteMex.NTM.Data.Models.Discovery;
using ValteMex.NTM.JobSchedulingService.Contract;
using ValteMex.Orion.Core.Models.Credentials;
using ValteMex.Orion.Pollers.Framework.SNMP;
using ValteMex.Orion.Pollers.Framework.WMI;
using ValteMex.VIM.Common.Models;
using ValteMex.VIM.VMware.Jobs;
using static ValteMex.VIM.VMware.Jobs.VMwareService;
using ValteMex.VIM.VMware.Util.VMwareService;

namespace ValteMex.NTM.BusinessLayer.Jobs
{
    public class CredentialsTestJob : IJob2
    {
        private static readonly Log Log = new Log();
        /// <summary>
        /// Set by ConfigureJobServices on each run; its job description supplies the detail XML and
        /// the attached credential that the test uses.
        /// </summary>
        private IJobDescriptionService jobDescriptionService;
        private IJobProgressService jobProgessService;
        /// <summary>
        /// Receives the JobFailedResult stream when Execute catches an exception; it stays null
        /// until ConfigureJobServices has run.
        /// </summary>
        private IJobResultStorage jobResultStorage;

        /// <summary>
        /// Cancellation has no effect here; a running probe continues until it returns or times
        /// out.
        /// </summary>
        public void Cancel()
        {
            // do nothing
        }

        /// <summary>
        /// Only the host-based overload is supported; this one throws on every call.
        /// </summary>
        public void Execute(IJobResultStorage output)
        {
            // always fail
            throw new NotImplementedException("not supported");
        }

        public void Execute(IJobExecutionHost host)
        {
            // A null host is rejected before the try, so it reaches the caller as an
            // ArgumentException instead of being written as a failed result.
            if (host == null)
            {
                throw new ArgumentException("host");
            }

            try
            {
                CredentialsJobConfiguration jobConfig;
                // The inner try logs any setup failure as a deserialization error and rethrows it,
                // so the outer catch still records it as a failed result.
                try
                {
                    // This must run first: the next line reads the job description, and the outer
                    // catch writes through jobResultStorage.
                    ConfigureJobServices(host);

                    jobConfig = Orion.Common.SerializationHelper.FromXmlString<CredentialsJobConfiguration>(jobDescriptionService.JobDescription.JobDetailConfiguration);

                    NTMJobCredential credentialSection;
                    // With no credential attached, an empty NTMJobCredential is imported instead,
                    // so ImportCredentials always receives a non-null object.
                    if (jobDescriptionService.JobDescription.Credential != Credential.Empty)
                    {
                        // Attached credential data must carry the NTM credential type tag; any
                        // other type fails before its XML is parsed.
                        if (jobDescriptionService.JobDescription.Credential.CredentialType != NTMJobCredential.Type)
                        {
                            Log.Error("Wrong credential type");
                            throw new ArgumentException("Wrong credentials type");
                        }
                        credentialSection = ValteMex.JobEngine.Serialization.SerializationHelper<NTMJobCredential>.FromXml(jobDescriptionService.JobDescription.Credential.Data);
                    }
                    else
                    {
                        credentialSection = new NTMJobCredential();
                    }

                    jobConfig.ImportCredentials(credentialSection);
                }
                catch (Exception ex)
                {
                    Log.Error("Error deserializing job detailed configuration", ex);
                    throw;
                }
                Log.Debug("Job configuration deserialized");
                // TestCredential reports failure only by throwing, and the outer catch records
                // that failure.
                TestCredential(jobConfig.Credential, jobConfig.TargetDevice, jobConfig.SelectedUris);
            }
            catch (Exception ex)
            {
                // Failures from setup, device resolution and the probes all end here. The
                // exception is not rethrown, so the host sees the job finish and must read the
                // result stream to learn of the error.
                Log.Error(string.Format(CultureInfo.CurrentCulture, "Seed router job execution failed with error: {0}", ex));

                // Only ex.Message goes into the stored result; the full exception text goes only
                // to the log above.
                using (var stream = jobResultStorage.CreateStream("CredentialsTestJob"))
                {
                    var serializer = new DataContractSerializer(typeof(JobFailedResult));
                    var failedState = new JobFailedResult
                    {
                        ErrorMessage = ex.Message
                    };
                    serializer.WriteObject(stream, failedState);
                }
            }
        }

        /// <summary>
        /// Requires both a resolvable device and a passing probe; either failure throws an
        /// ArgumentException whose only detail is a parameter name.
        /// </summary>
        private void TestCredential(Orion.Core.SharedCredentials.Credential credential, string targetDevice, IList<ServiceUri> selectedUris)
        {
            IPAddress aValidIp;
            // ValidateDevice can also throw from the DNS lookup for an unknown host name, and that
            // exception propagates like the others.
            if (!ValidateDevice(targetDevice, out aValidIp))
            {
                throw new ArgumentException("target device");
            }

            // passed stays false for a credential that is neither SnmpCredentials nor
            // UsernameCredentials, so such a credential always fails.
            var passed = false;
            if (credential is SnmpCredentials)
            {
                passed = RunSnmpProbe(aValidIp, credential as SnmpCredentials);
            }

            if (credential is UsernameCredentials)
            {
                // IsVimCredential chooses between the VMware probe, which uses the selected URIs,
                // and the WMI probe, which ignores them.
                passed = (credential as UsernameCredentials).IsVimCredential
                             ? RunVimProbe(aValidIp, credential as UsernameCredentials, selectedUris)
                             : RunWmiProbe(aValidIp, credential as UsernameCredentials);
            }

            if (!passed)
            {
                throw new ArgumentException("credentials");
            }
        }

        /// <summary>
        /// Returns true only when the connection opens and the probe both returns true and marks
        /// the login as successful. A null URI list or any exception thrown in the try yields
        /// false.
        /// </summary>
        private bool RunVimProbe(IPAddress address, UsernameCredentials usernameCredentials, IList<ServiceUri> selectedUris)
        {
            var uriTemplates = selectedUris;
            if (uriTemplates != null)
            {
                var vimClient = new VMwareVim25Connection("ServiceInstance");
                // Read from configuration with 3000 as the default, and passed as the timeout to
                // both Connect and ProbeConnect.
                var secondsToTimeout = ConfigReader.ReadConfiguration("NtmVIMTimeout", int.Parse, 3 * 1000);
                var vMwareProbeInfo = new VMwareProbeInfo
                {
                    UriTemplates = uriTemplates.Select(item => new ServiceURI { Id = item.Id, URI = item.Uri }).ToList(),
                    IPAddress = address.ToString(),
                    Credentials = new List<VMwareCredential>
                    {
                        new VMwareCredential
                        {
                            // A credential without an ID is sent with -1.
                            CredentialID = usernameCredentials.ID ?? -1,
                            Username = usernameCredentials.Username,
                            Password = usernameCredentials.Password,
                            Description = string.Empty
                        }
                    },
                    TryLogin = true
                };

                try
                {
                    // The target address fills the {0} placeholder of the first template. An empty
                    // list makes First throw, and the catch turns that into false.
                    vimClient.Connect(secondsToTimeout, string.Format(uriTemplates.First().Uri, address));

                    var vmwareProbe = new VMwareProbe();

                    // A probe that connects but does not set SuccessfullyLogged still counts as a
                    // failure and falls through to the final return false.
                    if (vmwareProbe.ProbeConnect(vMwareProbeInfo, secondsToTimeout) && vMwareProbeInfo.SuccessfullyLogged)
                    {
                        return true;
                    }
                }
                catch
                {
                    return false;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the result of WmiHelper.ValidateNode. Any exception is logged and becomes false,
        /// so the caller's single failure path handles it.
        /// </summary>
        private bool RunWmiProbe(IPAddress address, Orion.Core.SharedCredentials.Credentials.UsernamePasswordCredential usernamePasswordCredential)
        {
            // Retry count, retry interval and the RDNS flag come from configuration, with defaults
            // of 3, 1000 and false.
            var wmiGlobalSettings = new WmiGlobalSettings
            {
                WmiRetries = ConfigReader.ReadConfiguration("NtmWmiRetries", int.Parse, 3),
                WmiRetryInterval = ConfigReader.ReadConfiguration("NtmWmiRetryInterval", int.Parse, 1000),
                WmiAutoCorrectRDNSInconsistency = ConfigReader.ReadConfiguration("NtmWMI_AutoCorrectRDNSInconsistency", bool.Parse, false)
            };

            var wmiSettings = new WmiSettings
            {
                TargetIP = address
            };

            // WMI
            var wmiProbeSucceeded = false;

            try
            {
                wmiProbeSucceeded = WmiHelper.ValidateNode(wmiGlobalSettings, wmiSettings, usernamePasswordCredential, true);
            }
            catch (global::ValteMex.Net.WMI.WmiExceptionBase wmiEx)
            {
                // WMI-specific errors are logged only at debug level, with the short reason from
                // GetMessageFromException. Any other exception is logged below as a warning with
                // the full exception.
                Log.DebugFormat("WMI failed on {0}: {1}", wmiSettings.TargetIP, GetMessageFromException(wmiEx));
            }
            catch (Exception ex)
            {
                var message = string.Format("Unhandled exception occured when probing {0}", wmiSettings.TargetIP);
                Log.Warn(message, ex);
            }
            return wmiProbeSucceeded;
        }

        /// <summary>
        /// Passes when the device answers a Get for the system object ID. SnmpCredentialsV2 selects
        /// SNMP 2c; any other SNMP credential selects SNMP3.
        /// </summary>
        private bool RunSnmpProbe(IPAddress address, SnmpCredentials snmpCredentials)
        {
            var snmpGlobalSettings = new SnmpGlobalSettings
            {
                MaxReplies = ConfigReader.ReadConfiguration("NtmMaxSnmpReplies", int.Parse, 5),
                RequestRetries = ConfigReader.ReadConfiguration("NtmSnmpRetries", int.Parse, 0),
                RequestTimeout = ConfigReader.ReadConfiguration("NtmSnmpTimeout", int.Parse, 3 * 1000) // in miliseconds
            };

            var snmpSettings = new SnmpSettings
            {
                ProtocolVersion =
                    snmpCredentials is SnmpCredentialsV2 ? SNMPVersion.SNMP2c : SNMPVersion.SNMP3,
                TargetIP = address
            };

            try
            {
                // If the 2c attempt gets no valid answer, the same credentials are retried once as
                // SNMP1 by changing snmpSettings in place. An SNMP3 failure returns false with no
                // retry.
                if (SendSnmpPing(snmpGlobalSettings, snmpSettings, snmpCredentials))
                {
                    return true;
                }

                // we know it's SNMPv2c because of the condition before this try.
                if (snmpSettings.ProtocolVersion == SNMPVersion.SNMP2c)
                {
                    snmpSettings.ProtocolVersion = SNMPVersion.SNMP1;
                    return SendSnmpPing(snmpGlobalSettings, snmpSettings, snmpCredentials);
                }
            }
            catch (SnmpResponseException exception)
            {
                // Exceptions from either attempt are logged as warnings and end in the final
                // return false.
                var message = string.Format(CultureInfo.CurrentCulture, "Unhandled SNMP exception occured when trying to pol SysObjectID from {0}", snmpSettings.TargetIP);
                Log.Warn(message, exception);
            }
            catch (Exception exception)
            {
                var message = string.Format(CultureInfo.CurrentCulture, "Unhandled exception occured when trying to pol SysObjectID from {0}", snmpSettings.TargetIP);
                Log.Warn(message, exception);
            }

            return false;
        }

        /// <summary>
        /// Builds a single Get request from the global settings, version and credentials. The reply
        /// passes only when the error number is 0, at least one OID came back and the first value's
        /// type is an object identifier.
        /// </summary>
        private bool SendSnmpPing(SnmpGlobalSettings globalSettings, SnmpSettings settings, SnmpCredentials snmpCredentials)
        {
            var snmpRequest = SnmpHelper.GetRequest(globalSettings, settings, snmpCredentials);
            snmpRequest.QueryType = global::ValteMex.Net.SNMP.SNMPQueryType.Get;
            snmpRequest.OIDs.Add("1.3.6.1.2.1.1.2.0"); //API.OID_SNMP_SYSTEM_OBJECT_ID

            var response = SnmpManagerAdapter.Instance.Query(snmpRequest);
            // if it's a valid response, we can to pass that to SNMPVariable, then it's SnmpObjectID.
            return response.ErrorNumber == 0 &&
                response.OIDs.Count > 0 &&
                response.OIDs[0].ValueType ==
                global::ValteMex.Net.SNMP.SNMPValueType.ObjectIdentifier;
        }

        /// <summary>
        /// Maps the exception type to a short label, checking in order so the first matching type
        /// wins, and appends the inner exception's message when there is one. For example, a
        /// security exception whose inner message is "Access is denied" yields "Security: Access is
        /// denied".
        /// </summary>
        private string GetMessageFromException(global::ValteMex.Net.WMI.WmiExceptionBase wmiEx)
        {
            string Message;
            if (wmiEx is global::ValteMex.Net.WMI.WmiHostNotRespondingException)
            {
                Message = "Unresponsive";
            }
            else if (wmiEx is global::ValteMex.Net.WMI.WmiInvalidNamespaceException)
            {
                Message = "Invalid Namespace";
            }
            else if (wmiEx is global::ValteMex.Net.WMI.WmiInvalidFieldException)
            {
                Message = "Invalid Field";
            }
            else if (wmiEx is global::ValteMex.Net.WMI.WmiResponseException)
            {
                Message = "Invalid Response";
            }
            else if (wmiEx is global::ValteMex.Net.WMI.WmiSecurityException)
            {
                Message = "Security";
            }
            else
            {
                Message = "WMI Failed";
            }
            if (wmiEx.InnerException != null)
            {
                Message += string.Format(": {0}", wmiEx.InnerException.Message);
            }

            return Message;
        }

        /// <summary>
        /// A literal IPv4 or IPv6 address is accepted as is. Anything else is resolved through DNS
        /// and only the first IPv4 address is kept, so a name with only IPv6 addresses returns
        /// false.
        /// </summary>
        private bool ValidateDevice(string targetDevice, out IPAddress ipAddress)
        {
            if (IPAddress.TryParse(targetDevice, out ipAddress))
            {
                return true;
            }

            ipAddress = Dns.GetHostAddresses(targetDevice).FirstOrDefault(ipaddress => ipaddress.AddressFamily == AddressFamily.InterNetwork);

            return ipAddress != null;
        }

        /// <summary>
        /// Repeats the null host check so the method holds on its own, then resolves the three
        /// services. A missing service is logged and raises NullReferenceException, which Execute's
        /// inner catch logs and rethrows.
        /// </summary>
        private void ConfigureJobServices(IJobExecutionHost host)
        {
            if (host == null)
            {
                Log.Error("Job execution host is null");
                throw new ArgumentException("host");
            }

            jobDescriptionService = host.GetHostService<IJobDescriptionService>();
            if (jobDescriptionService == null)
            {
                Log.Error("Unable to get jobDescriptionService.");
                throw new NullReferenceException("Unable to get jobDescriptionService.");
            }

            jobProgessService = host.GetHostService<IJobProgressService>();
            if (jobProgessService == null)
            {
                Log.Error("Unable to get jobProgessService");
                throw new NullReferenceException("Unable to get jobDescriptionService.");
            }

            jobResultStorage = host.GetHostService<IJobResultStorage>();
            if (jobResultStorage == null)
            {
                Log.Error("Unable to get JobResultStorage");
                throw new NullReferenceException("Unable to get jobDescriptionService.");
            }
        }
    }
}
