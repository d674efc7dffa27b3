/*
 * Shared read-only names used across the administration code: a log appender name, client log and
 * artifact file names, a website name, installation directory names, a silent-configuration file
 * name, a relative database folder path and the two boolean text values.
 */
namespace ValteMex.Administration.Utils
{
    public static class Constants
    {
        public static readonly string AdministrationClient_RollingLogFileAppender =
            "AdministrationClient_RollingLogFileAppender";

        public static readonly string AdministrationClient_LogFileName = "AdministrationService.Client.log";
        public static readonly string AdministrationClient_ScreenShotFileName = "AdministrationService.Client.png";
        public static readonly string AdministrationClient_ProductCatalogFileName = "product_catalog.log.json";
        public static readonly string AdministrationClient_OfflineContentFileName = "OfflineContent.log.dat";

        public static readonly string WebsiteName = "ValteMex NetPerfMon";

        public static readonly string OrionFamilyName = "Orion";
        public static readonly string OrionDirectoryName = "Orion";
        public static readonly string ValteMexDirectoryName = "ValteMex";
        public static readonly string TFTPServerDirectoryName = "TFTP Server";
        public static readonly string SFTPServerDirectoryName = "SFTP & SCP Server";
        public static readonly string CommonDirectoryName = "Common";
        public static readonly string AgentDirectoryName = "Agent";

        public static readonly string FalconSilentConfigName = "SilentConfig.xml";

        /// <summary>
        /// The path has no drive or root, so it only makes sense once it is combined with a base
        /// directory.
        /// </summary>
        public static readonly string RabbitmqMnesiaDbFolder = "ValteMex\\Orion\\RabbitMQ\\db";

        /// <summary>
        /// These two are const, unlike the readonly fields above, so their values are compiled into
        /// any assembly that uses them.
        /// </summary>
        public const string TrueValue = "True";
        public const string FalseValue = "False";
    }
}
