namespace ValteMex.Orion.Core.Common.InformationService
{
    /// <summary>
    /// Well known Orion entities metadata Keys.
    /// </summary>
    public static class SwisKnownMetadata
    {
        /// <summary>
        /// Reporting Category name
        /// </summary>
        public const string ReportingCategory = "reportingCategory";

        /// <summary>
        /// Flags whether entity is reporting source entity.
        /// </summary>
        public const string IsReportingSourceEntity = "reportingSourceEntity";

        /// <summary>
        /// Flags whether entity is dynamic reporting source entity.
        /// </summary>
        public const string IsReportingSourceDynamic = "reportingSourceDynamic";

        /// <summary>
        /// Flags whether entity is reporting source.
        /// </summary>
        public const string IsReportingSource = "reportingSource";

        /// <summary>
        /// Flags whether entity is reporting group.
        /// </summary>
        public const string IsReportingGroup = "reportingGroup";

        /// <summary>
        /// Gets the reporting group label / reporting entity label.
        /// </summary>
        public const string ReportingLabel = "reportingLabel";

        /// <summary>
        /// Flags whether entity is reporting navigation.
        /// </summary>
        public const string IsReportingNavigation = "reportingNavigation";

        /// <summary>
        /// Flags whether entity is reporting.
        /// </summary>
        public const string IsReporting = "reporting";

        /// <summary>
        /// Contains application type (NPM, SAM, IPSLA, CMSPI).
        /// </summary>
        public const string ApplicationType = "applicationType";

        /// <summary>
        /// Default aggregation.
        /// </summary>
        public const string DefaultAggregation = "defaultAggregation";

        /// <summary>
        /// Flags whether entity is alerting.
        /// </summary>
        public const string IsAlerting = "alerting";

        /// <summary>
        /// Flags whether entity is alerting source.
        /// </summary>
        public const string IsAlertingSource = "alertingSource";

        /// <summary>
        /// Gets the alerting category.
        /// </summary>
        public const string AlertingCategory = "alertingCategory";

        /// <summary>
        /// Flags whether entity is alerting navigation.
        /// </summary>
        public const string IsAlertingNavigation = "alertingNavigation";

        /// <summary>
        /// Flags whether entity is alerting group.
        /// </summary>
        public const string IsAlertingGroup = "alertingGroup";
    }
}
