using System;


using System.Runtime.InteropServices;

using ValteMex.SyslogServer.Engine.VB6_DTOs;
using ValteMex.SyslogServer.Engine.Models;
// The COM contract hands the front end the VB6 DTO, not the XML manifest model.
using UpdateVersion = ValteMex.SyslogServer.Engine.VB6_DTOs.UpdateVersion;

using ValteMex.SyslogServer.SyslogAction;


namespace ValteMex.SyslogServer.Engine
{
    /// <summary>
    /// COM interface the legacy front end calls. The Guid and member order form the binary
    /// contract.
    /// </summary>
    [ComVisible(true)]
    [Guid("683F81D3-8D24-4FF8-A102-EDC3D331D417")]
    public interface ISyslogServer
    {
        void Configure(string appPath);
        /// <summary>
        /// config is passed by ref so the COM caller's structure is marshalled in place.
        /// </summary>
        int Reinitialize(ref PropSettings config);
        void FreeResources();
        /// <summary>
        /// maxCount is a short to match the legacy caller's integer type.
        /// </summary>
        SyslogMessage[] GetMessages(short maxCount);
        int GetMessagesCount();
        int GetMessagesMaxCount();

        /// <summary>
        /// ref parameter with a bool result, so the COM caller gets both a success flag and the
        /// message.
        /// </summary>
        bool TryDequeue(ref SyslogMessage  syslogMessage);
        UpdateVersion GetUpdateVersion(string updateCheckUrl, bool proxyEnabled, string proxyServer, string proxyPort, string proxyUser, string proxyPassword);
        void DownloadFile(string address, string fileName, bool proxyEnabled, string proxyServer, string proxyPort,
            string proxyUser, string proxyPassword);
        string GetIPDaemonConfigurationSetting(string propertyName);
        NetworkAdapterData[] GetNetworkAdaptersData();
        // The actionInfo argument  holds all neccessary info of the action to be executed in array where each index is for a different purpose
        bool PerformAction(short actionType, ref string[] actionInfo, ref SyslogMessage syslogMessage);
        string PromptForConnectionString(string currentConnectionString);
        bool CreateTable(string connectionString, string tableName);
    }
}
