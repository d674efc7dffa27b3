namespace ValteMex.Licensing.Gen4.Models
{
    /// <summary>
    /// Names of the features and strings that licenses carry (the feature names match those of the
    /// licensing framework, 124).
    /// </summary>
    public static class WellKnownFeatures
    {
        public const string IsCumulativeFeatureName = "ValteMex.Is.Cumulative";
        public const string UpdateFrequencyFeatureName = "ValteMex.Update.Frequency";
        public const string LicenseTemplateIdFeatureName = "ValteMex.TemplateId";
        public const string CustomerIdFeatureName = "ValteMex.CustomerId";
        public const string LicenseAmountFeatureName = "ValteMex.LicenseAmount";
        public const string MultiActivationRowIdFeatureName = "ValteMex.MultiActivationRowId";
        public const string IsTempKeyFeatureName = "ValteMex.Is.TempKey";
        public const string IsEvalExtendableFeatureName = "ValteMex.Is.EvalExtendable";
        public const string IsReleaseCandidateKeyFeatureName = "ValteMex.Is.ReleaseCandidate";
    }

    public static class WellKnownStrings
    {
        public const string BaseProductNameKey = "ValteMex.BaseProductName";
        public const string ProductFamilyNameKey = "ValteMex.ProductFamilyName";
    }
}
