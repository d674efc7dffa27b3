/*
 * Registers the local machine as a polling engine and keeps its database record current.
 * InitializeEngine either creates or updates the engine row by server name, or looks up an
 * existing ID. It then writes host, OS, version and poll-interval values, the server type and the
 * locale properties against that ID. EngineID, set there, is the shared state the later update
 * methods rely on, so InitializeEngine must run first; UpdateInfoLessOften re-sends only the poll
 * intervals.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Microsoft.Win32;
using ValteMex.Common.Utility;
using ValteMex.Logging;
using ValteMex.Orion.Common;
using ValteMex.Orion.Core.Common.DALs;
using ValteMex.Orion.Core.Common.Enums;
using ValteMex.Orion.Core.Common.i18n;

namespace ValteMex.Orion.Core.Common
{
    public class EngineHelper
    {
        private static readonly Log log = new Log();

        /// <summary>
        /// These delegates are internal and settable, so code with internal access can swap the
        /// locale and DAL sources. The defaults read the configured primary locale, the calling
        /// thread's culture name and a new OrionServerDAL.
        /// </summary>
        internal Func<String> GetPrimaryLocale = () => LocaleConfiguration.PrimaryLocale;
        internal Func<String> GetCurrentThreadLocale = () => Thread.CurrentThread.CurrentCulture.Name;
        internal Func<IOrionServerDAL> GetOrionServersDAL = () => new OrionServerDAL();

        public string GetIPAddress()
        {
            // Stores the resolved address in the IPAddress property, passing the previous value
            // along. The property is therefore only filled after this method has run.
            IPAddress = CommonHelper.GetHostAddress(ServerName, AddressFamily.InterNetwork, IPAddress);
            return IPAddress.ToString();
        }

        public IPAddress IPAddress { get; private set; }

        public int EngineID { get; private set; }

        /// <summary>
        /// Recomputed on each access and upper-cased invariantly, so a machine named web01 is
        /// stored and looked up as WEB01.
        /// </summary>
        public string ServerName => System.Environment.MachineName.ToUpperInvariant();

        public bool InterfacesSupported {
            get;
            set;
        }

        internal bool ThrowExceptions {
            get;
            set;
        }

        public void InitializeEngine()
        {
            InitializeEngine(false);
        }

        public void InitializeEngine(bool createNewRecordInEngineTableIfDoesntExists)
        {
            // Reset first so that a failed create or lookup leaves no stale ID from an earlier
            // call.
            EngineID = 0;

            if (createNewRecordInEngineTableIfDoesntExists)
            {
                EngineID = EngineDAL.CreateUpdateEngine(ServerName, GetIPAddress());
                // IPAddress was set by the GetIPAddress call just above. Placeholder {2} puts
                // EngineID ahead of the name and address in the message.
                log.InfoFormat("Engine [{2}] created: {0}, {1}", ServerName, IPAddress.ToString(), EngineID);
            }
            else
            {
                EngineID = EngineDAL.GetEngineIDByServerName(ServerName);
                // Zero means not found, and it is also the value that UpdateInfoLessOften rejects.
                if (EngineID == 0)
                    throw new CoreServiceException(string.Format("Wasn't found engine id for server {0} in database.", ServerName));
            }

            // The same poller check chooses both the ServerType string here and the
            // OrionServerType written below, keeping the two consistent.
            bool isAnyPoller = RegistrySettings.IsAnyPoller();
            Dictionary<string, object> engineVars = new Dictionary<string, object>
                {
                    {"IP", GetIPAddress()},
                    {"ServerType", isAnyPoller ? "Additional" : "Primary"},
                    {"WindowsVersion", OSVersionHelper.GetOSName()},
                    {"ServicePack", System.Environment.OSVersion.ServicePack},
                    {"CompanyName", GetCompanyName()},
                    {"EngineVersion", RegistrySettings.GetVersionDisplayString()},
                    {"NodePollInterval", SettingsDAL.GetCurrentInt("SWNetPerfMon-Settings-Default Node Poll Interval", 120)},
                    {"InterfacePollInterval", SettingsDAL.GetCurrentInt("SWNetPerfMon-Settings-Default Interface Poll Interval", 120)},
                    {"VolumePollInterval", SettingsDAL.GetCurrentInt("SWNetPerfMon-Settings-Default Volume Poll Interval", 120)},
                    {"NodeStatPollInterval", SettingsDAL.GetCurrentInt("SWNetPerfMon-Settings-Default Node Stat Poll Interval", 10)},
                    {"InterfaceStatPollInterval", SettingsDAL.GetCurrentInt("SWNetPerfMon-Settings-Default Interface Stat Poll Interval", 10)},
                    {"VolumeStatPollInterval", SettingsDAL.GetCurrentInt("SWNetPerfMon-Settings-Default Volume Stat Poll Interval", 10)},
                    {"RediscoveryInterval", SettingsDAL.GetCurrentInt("SWNetPerfMon-Settings-Default Rediscovery Interval", 30)},
                };

            EngineDAL.UpdateEngineInfo(EngineID, engineVars, false, InterfacesSupported);

            OrionServerType serverType = isAnyPoller ? OrionServerType.AdditionalPoller : OrionServerType.MainPoller;
            GetOrionServersDAL().UpdateServerType(ServerName, serverType);

            UpdateLocaleInfo();
        }

        public void UpdateLocaleInfo()
        {
            EngineDAL.UpdateEngineProperty(EngineID, "PrimaryLocale", "String", GetPrimaryLocale());

            string currentCulture = null;
            // Reading the culture on a newly started thread reports the culture a new thread
            // starts with, not whatever the calling thread has set. Join makes sure currentCulture
            // is assigned before it is saved.
            var cultureFetcher = new Thread(() =>
            {
                currentCulture = GetCurrentThreadLocale();
            });
            cultureFetcher.Start();
            cultureFetcher.Join();

            EngineDAL.UpdateEngineProperty(EngineID, "OSLocale", "String", currentCulture);
        }

        public void UpdateInfoLessOften()
        {
            // EngineID stays 0 until InitializeEngine succeeds, so this stops updates from running
            // before initialization.
            if (EngineID == 0)
                throw new System.InvalidOperationException("Class wasn't initialized");

            Dictionary<string, object> engineVars = new Dictionary<string, object>
                {
                    {"NodePollInterval", SettingsDAL.GetCurrentInt("SWNetPerfMon-Settings-Default Node Poll Interval", 120)},
                    {"InterfacePollInterval", SettingsDAL.GetCurrentInt("SWNetPerfMon-Settings-Default Interface Poll Interval", 120)},
                    {"VolumePollInterval", SettingsDAL.GetCurrentInt("SWNetPerfMon-Settings-Default Volume Poll Interval", 120)},
                    {"NodeStatPollInterval", SettingsDAL.GetCurrentInt("SWNetPerfMon-Settings-Default Node Stat Poll Interval", 10)},
                    {"InterfaceStatPollInterval", SettingsDAL.GetCurrentInt("SWNetPerfMon-Settings-Default Interface Stat Poll Interval", 10)},
                    {"VolumeStatPollInterval", SettingsDAL.GetCurrentInt("SWNetPerfMon-Settings-Default Volume Stat Poll Interval", 10)},
                    {"RediscoveryInterval", SettingsDAL.GetCurrentInt("SWNetPerfMon-Settings-Default Rediscovery Interval", 30)},
                };
            EngineDAL.UpdateEngineInfo(EngineID, engineVars, true, InterfacesSupported);
        }

        public string GetCompanyName()
        {
            string regKeyPath = @"Microsoft\Windows NT\CurrentVersion\";
            // On Win32NT platforms the Windows NT key path is used; otherwise the
            // SOFTWARE-prefixed Windows path is used. The value defaults to an empty string when
            // RegisteredOrganization is absent.
            if (System.Environment.OSVersion.Platform != PlatformID.Win32NT)
            {
                regKeyPath = @"SOFTWARE\Microsoft\Windows\CurrentVersion\";
            }
            using (RegistryKey key = RegistryHelper.LocalMachineSoftware32.OpenSubKey(regKeyPath, false))
            {
                return (string)key.GetValue("RegisteredOrganization", string.Empty);
            }
        }
    }
}
