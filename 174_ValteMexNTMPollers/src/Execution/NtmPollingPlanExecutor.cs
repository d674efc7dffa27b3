using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using ValteMex.Logging;
using ValteMex.NTM.Common.CodeStructures;
using ValteMex.NTM.Data;
using ValteMex.NTM.Data.Credentials;
using ValteMex.NTM.Data.Storages;
using ValteMex.NTM.Pollers.Roles.VoIP;
using ValteMex.Orion.Core.Models.Credentials;
using ValteMex.Orion.Core.Pollers.Node.IPAddresses;
using ValteMex.Orion.Core.SharedCredentials;
using ValteMex.Orion.Pollers.Framework;
using ValteMex.Orion.Pollers.Framework.ICMP;
using ValteMex.Orion.Pollers.Framework.SNMP;
using ValteMex.Orion.Pollers.Framework.WMI;

namespace ValteMex.NTM.Pollers.Execution
{
    /// <summary>
    /// Runs every poller pair of every target with the job's global settings and the target's
    /// stored credentials, one target after another, and reports progress after each target.
    /// </summary>
    internal sealed class NtmPollingPlanExecutor : IPollingPlanExecutor
    {
        /// <summary>SIP port the VoIP role poller asks.</summary>
        private const int SipPort = 5060;

        private static readonly Log log = new Log();
        private readonly GenericServiceContainer services;
        private readonly EventHandler<PollingStatusArgs> onPollingProgress;
        private volatile bool cancelled;

        public NtmPollingPlanExecutor(GenericServiceContainer services, EventHandler<PollingStatusArgs> onPollingProgress)
        {
            if (services == null)
                throw new ArgumentNullException("services");
            this.services = services;
            this.onPollingProgress = onPollingProgress;
        }

        public void Execute(List<RemoteTarget> targets, List<NtmPollerResultWrapper> resutsBag)
        {
            if (targets == null)
                throw new ArgumentNullException("targets");
            if (resutsBag == null)
                throw new ArgumentNullException("resutsBag");

            var configuration = services.GetService<PollingConfiguration>() ?? new PollingConfiguration();
            ICredentialsManager credentials = null;
            var store = services.GetService<StoreBase>();
            if (store != null)
            {
                var factory = new DirectDataAccessorsFactory();
                factory.Initialize(store);
                credentials = new CredentialsManagerBuilder().Build(factory);
            }

            for (int i = 0; i < targets.Count && !cancelled; i++)
            {
                var target = targets[i];
                Credential credential = GetCredential(credentials, target);
                foreach (var pair in target.PollerPairs)
                {
                    if (cancelled)
                        break;
                    var result = Poll(target, pair.Item1, pair.Item2, credential, configuration);
                    if (result != null)
                        resutsBag.Add(result);
                }

                if (onPollingProgress != null)
                {
                    onPollingProgress(this, new PollingStatusArgs { LastEndpoint = target.Address, PercentsDone = (i + 1) * 100 / targets.Count });
                }
            }
        }

        public void Cancel()
        {
            cancelled = true;
        }

        private static Credential GetCredential(ICredentialsManager credentials, RemoteTarget target)
        {
            if (credentials == null || !target.CredentialId.HasValue)
                return null;

            switch (target.Type)
            {
                case NetObjectType.SNMP:
                    return target.SnmpVersion == SNMPVersion.SNMP3
                        ? credentials.GetCredential<SnmpCredentialsV3>(target.CredentialId.Value)
                        : credentials.GetCredential<SnmpCredentialsV2>(target.CredentialId.Value);
                case NetObjectType.WMI:
                    return credentials.GetCredential<Data.Credentials.UsernameCredentials>(target.CredentialId.Value);
                default:
                    return null;
            }
        }

        /// <summary>
        /// A poller type that no poller has gives no result; a poller that throws gives an Error
        /// result with the message.
        /// </summary>
        private static NtmPollerResultWrapper Poll(RemoteTarget target, string pollerType, PollerSettingsBase pollerSettings,
            Credential credential, PollingConfiguration configuration)
        {
            var poller = PollerFactory.GetInstance().CreatePoller(pollerType);
            if (poller == null)
            {
                log.WarnFormat("No poller of type {0} for {1}", pollerType, target.Address);
                return null;
            }

            var description = poller.Description;
            PollerResultBase result;
            try
            {
                var address = IPAddress.Parse(target.Address);
                GlobalSettingsBase globals;
                SettingsBase settings;
                if (poller is SnmpPollerBase)
                {
                    globals = Globals<SnmpGlobalSettings>(configuration);
                    settings = new SnmpSettings { TargetIP = address, ProtocolVersion = target.SnmpVersion };
                }
                else if (poller is WmiPollerBase)
                {
                    globals = Globals<WmiGlobalSettings>(configuration);
                    settings = new WmiSettings { TargetIP = address };
                }
                else if (poller is ICMPIPAddressesPoller)
                {
                    globals = Globals<IcmpGlobalSettings>(configuration);
                    settings = new IcmpSettings { TargetIP = address };
                }
                else
                {
                    globals = Globals<UdpGlobalSettings>(configuration);
                    settings = new UdpSettings { Target = address, TargetPort = SipPort };
                }

                log.DebugFormat("Polling {0} on {1}", pollerType, target.Address);
                result = poller.DoPoll(globals, settings, pollerSettings, credential);
            }
            catch (Exception ex)
            {
                log.Warn(string.Format("Poller {0} failed on {1}", pollerType, target.Address), ex);
                result = new PollerResultBase { Outcome = ResultState.Error, Error = new ResultError(0, ex.Message) };
            }

            return new NtmPollerResultWrapper(result, description.ResultType) { NodeId = target.NodeId };
        }

        private static T Globals<T>(PollingConfiguration configuration) where T : GlobalSettingsBase, new()
        {
            return configuration.GlobalSettings.OfType<T>().FirstOrDefault() ?? new T();
        }
    }
}
