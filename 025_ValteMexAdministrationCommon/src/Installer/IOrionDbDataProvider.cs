using System.Collections.Generic;
using System.ServiceModel;
using ValteMex.ReleaseManagement.Model;

namespace ValteMex.Administration.Common.Installer
{
    public interface IOrionDbDataProvider
    {
        /// <summary>
        /// Returns RAM load as a percentage.
        /// </summary>
        double GetOrionRamLoadInPercent();

        /// <summary>
        /// The version and the edition are returned as raw strings.
        /// </summary>
        string GetDBVersion();
        string GetDbEdition();

        /// <summary>
        /// Checks whether the database holds the beta flag.
        /// </summary>
        bool ExistsBetaFlag();

        string GetMainHostServerName();

        string GetNtaFlowStorageVersion();

        /// <summary>
        /// Removes additional web site from database and related data from website report jobs.
        /// Caution: This function does not verify if website is really not used by any host!
        /// </summary>
        /// <param name="hostName">Server where additional web site was deployed</param>
        void RemoveAdditionalWebSite(string hostName);
        /// <summary>
        /// Lets the caller check the report jobs before calling RemoveAdditionalWebSite.
        /// </summary>
        List<string> GetWebsiteReportJobs(string hostName);

        /// <summary>
        /// Removes the given HA server from the database.
        /// </summary>
        void RemoveHaServer(string hostName);

        /// <summary>
        /// Checks if table with supplied name exists on Orion database
        /// </summary>
        bool IsTableExists(string tableName);

        /// <summary>
        /// Check this before RemoveHaServer.
        /// </summary>
        bool IsInHaPool(string hostName);

        /// <summary>
        /// Removed poller from database and related data from poller reports and poller node reports.
        /// Caution: This function does not verify if poller is really not used by any host!
        /// </summary>
        /// <param name="hostName">Server where poller was deployed</param>
        void RemovePoller(string hostName);

        /// <summary>
        /// Lets the caller check for nodes before calling RemovePoller, since RemovePoller does not
        /// check this itself.
        /// </summary>
        List<string> GetPollerNodes(string hostName);
        int GetNodesCount();

        /// <summary>
        /// Servers-count methods give the counts behind IsSwaUpdatedOnServers.
        /// </summary>
        bool IsSwaUpdatedOnServers();
        int GetNotUpdatedServersCount();
        int GetServersCount();
        int GetDbCompatibilityLevel();
        /// <summary>
        /// Returns the archive time as a TimeSpan.
        /// </summary>
        System.TimeSpan GetArchiveTime();
        string GetSwaServiceVersionForHost(string hostName);
    }
}
