/*
 * Holds SQL Server object names as constants, split into stored procedures and tables. Most are
 * schema-qualified and bracketed, so they can be embedded in query text as they are.
 */
namespace ValteMex.Administration.DataProviders.SqlClient
{
    public static class OrionDb
    {
        public static class Procedures
        {
            public const string InstallationSession_CreateSession = "[dbo].[SWA_InstallationSession_Create]";
        }

        public static class Tables
        {
            public const string InstallationSession = "[dbo].[SWA_InstallationSession]";
            public const string InstallationSession_OrionServer = "[dbo].[SWA_InstallationSession_OrionServer]";
            public const string InstallationSession_Log = "[dbo].[SWA_InstallationSession_Log]";
            public const string InstallationSession_Values = "[dbo].[SWA_InstallationSession_Values]";

            /// <summary>
            /// Bare name without [dbo] or brackets, unlike EvaluationLeadInfo below, for places
            /// that need the unqualified table name.
            /// </summary>
            public const string EvaluationLeadInfoTableNameOnly = "SWA_EvaluationLeadInfo";
            public const string EvaluationLeadInfo = "[dbo].[SWA_EvaluationLeadInfo]";
            public const string EvaluationLeadInfoMessage = "[dbo].[SWA_EvaluationLeadInfoMessage]";

            public const string OrionServers = "[dbo].[OrionServers]";
            public const string EnvironmentalOverview = "[dbo].[EnvironmentalOverview]";

            /// <summary>
            /// Bare form of ProductCatalogs; keep both in step if the table is renamed.
            /// </summary>
            public const string ProductCatalogsNameOnly = "ProductCatalogs";
            public const string ProductCatalogs = "[dbo].[ProductCatalogs]";
        }
    }
}
