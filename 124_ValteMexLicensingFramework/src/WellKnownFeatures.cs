using System.Diagnostics.CodeAnalysis;

namespace ValteMex.Licensing.Framework
{
    /// <summary>
    /// List of already implemented wellknown features. You can also do not use these and just use string constants.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public static class WellKnownFeatures
    {
        /// <summary>
        /// Name of the standard feature that is available on each license and is always set to one (required by XMS license agent dll).
        /// </summary>
        private const string isCumulativeFeatureName = "ValteMex.Is.Cumulative";
        /// <summary>
        /// Name of the standard feature that is available on each license subscription (old model) or license group (new model) and specifies the update frequency. Can be zero (on parent license), Hourly, Daily (default), Weekly.
        /// </summary>
        private const string updateFrequencyFeatureName = "ValteMex.Update.Frequency";
        /// <summary>
        /// Name of the standard feature that is available on each license subscription (old model) or license group (new model) and specifies the ID of the template from which the license subscription was created.
        /// </summary>
        private const string licenseTemplateIdFeatureName = "ValteMex.TemplateId";
        /// <summary>
        /// Name of the standard feature that is available on each license subscription (old model) or license group (new model) and specifies the ID of the customer who owns the license subscription.
        /// </summary>
        private const string customerIdFeatureName = "ValteMex.CustomerId";
        /// <summary>
        /// Name of the standard feature that is available on each license subscription (old model) or license group (new model) and specifies its current license amount (LC).
        /// </summary>
        private const string licenseAmountFeatureName = "ValteMex.LicenseAmount";
        /// <summary>
        /// Name of the standard feature that is available on each license subscription (old model) or license group (new model) and specifies the ID of its corresponding row in the multiactivation @TABLE.
        /// </summary>
        private const string multiActivationRowIdFeatureName = "ValteMex.MultiActivationRowId";
        /// <summary>
        /// Name of the standard feature that specifies whether the license is an online trial.
        /// </summary>
        private const string isTempKeyFeatureName = "ValteMex.Is.TempKey";

        /// <summary>
        /// Name of the wellknown feature that is available on each license and is always set to one (required by XMS license agent dll).
        /// </summary>
        public static string IsCumulativeFeatureName
        {
            // Exposed as properties rather than public constants so a changed value reaches
            // callers without recompiling them, since C# copies const values into the assemblies
            // that use them. Each string must match the feature name exactly as stored in a
            // license, so renaming one here stops lookups of that feature in existing licenses.
            get { return isCumulativeFeatureName; }
        }

        /// <summary>
        /// Name of the standard feature that is available on each license subscription (old model) or license group (new model) and specifies the update frequency. Can be zero (on parent license), Hourly, Daily (default), Weekly.
        /// </summary>
        public static string UpdateFrequencyFeatureName
        {
            // Returns the feature name only. The frequency value itself (zero, Hourly, Daily,
            // Weekly) is read from the license under this name.
            get { return updateFrequencyFeatureName; }
        }

        /// <summary>
        /// Name of the standard feature that is available on each license subscription (old model) or license group (new model) and specifies the ID of the template from which the license subscription was created.
        /// </summary>
        public static string LicenseTemplateIdFeatureName
        {
            // Keep this in step with the private constant above. The public property is the only
            // route by which callers see it.
            get { return licenseTemplateIdFeatureName; }
        }

        /// <summary>
        /// Name of the standard feature that is available on each license subscription (old model) or license group (new model) and specifies the ID of the customer who owns the license subscription.
        /// </summary>
        public static string CustomerIdFeatureName
        {
            // Returns the key under which the owning customer's ID is stored on a subscription or
            // license group.
            get { return customerIdFeatureName; }
        }

        /// <summary>
        /// Name of the standard feature that is available on each license subscription (old model) or license group (new model) and specifies its current license amount (LC).
        /// </summary>
        public static string LicenseAmountFeatureName
        {
            // Returns the key under which the current license amount is stored on a subscription
            // or license group.
            get { return licenseAmountFeatureName; }
        }

        /// <summary>
        /// Name of the standard feature that is available on each license subscription (old model) or license group (new model) and specifies the ID of its corresponding row in the multiactivation @TABLE.
        /// </summary>
        public static string MultiActivationRowIdFeatureName
        {
            // Returns the key that links a license to its row in the multiactivation table.
            get { return multiActivationRowIdFeatureName; }
        }

        /// <summary>
        /// Name of the standard feature that specifies whether the license is an online trial.
        /// </summary>
        public static string IsTempKeyFeatureName
        {
            // Returns the key of the feature that marks a license as an online trial.
            get { return isTempKeyFeatureName; }
        }
    }
}
