namespace ValteMex.Orion.Core.Common.InformationService
{
    //the values of the constants are constrained by BL: SWIS_METADATA DataTable
    //their usage is already widely spread across all the products
    //so their values can't be changed, at least not until we'll have support for "object model" 
    //so if you want to provide a new constant which is required by Advanced Search, put it
    //AdvancedSearch/SwisData/SearchMetadataDataProvider.cs and not here
    //you can put there constants that are parts of the name of the metadata, but you can't put there values that are potentially
    //used by primitive services (like entity names, wild cards)
    public static class SwisKnownMetadata
    {
        /// <summary>
        /// These strings are matched against stored metadata names, so changing any value breaks
        /// existing data and every consumer.
        /// </summary>
        public const string ReportingCategory = @"reportingCategory";
        public const string IsReportingSourceEntity = @"reportingSourceEntity";
        public const string IsReportingSourceDynamic = @"reportingSourceDynamic";
        public const string IsReportingSource = @"reportingSource";
        public const string IsReportingGroup = @"reportingGroup";
        public const string ReportingLabel = @"reportingLabel";
        public const string IsReportingNavigation = @"reportingNavigation";
        public const string IsReporting = @"reporting";

        /// <summary>
        /// Kept for clients; server code should not rely on it.
        /// </summary>
        public const string ApplicationType = @"applicationType";//legacy, should be used on the client side not on server

        public const string DefaultAggregation = "defaultAggregation";

        public const string IsTransient = "transient";//legacy, should be used on the client side not on server
        public const string IsRecommended = "recommended";
        public const string IsAlerting = "alerting";
        public const string IsAlertingSource = "alertingSource";
        public const string AlertingCategory = "alertingCategory";
        public const string IsAlertingNavigation = "alertingNavigation";
        public const string IsAlertingGroup = "alertingGroup";

        public const string IsIndexed = "isIndexed";
        public const string IsSearchable = "isSearchable";

        /// <summary>
        /// Unlike the other keys, this one starts with a capital letter. Name matching may depend
        /// on case, so keep it exactly as is.
        /// </summary>
        public const string DisplayName = "DisplayName";

        public const string AlertingTimeWindow = "alertingTimeWindow";

		public const string SampleValue = "sampleValue";
    }
}
