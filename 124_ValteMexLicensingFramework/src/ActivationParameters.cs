using System;
using ValteMex.Licensing.Framework.LARW;

namespace ValteMex.Licensing.Framework
{
    /// <summary>
    /// Parameters that define default activation values.
    /// </summary>
    public class ActivationParameters
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ActivationParameters"/> class.
        /// </summary>
        public ActivationParameters()
        {
            // ProductVersion starts as ProductVersionData.Empty rather than null, so code that
            // reads its Version, such as the offline activation string builder, does not need a
            // null check on a fresh instance.
            ProductVersion = ProductVersionData.Empty;
        }

        /// <summary>
        /// Gets or sets the name of the product.
        /// </summary>
        /// <value>The name of the product.</value>
        public string ProductName { get; set; }

        /// <summary>
        /// Gets or sets the product version.
        /// </summary>
        /// <value>The product version.</value>
        public ProductVersionData ProductVersion { get; set; }

        /// <summary>
        /// Gets or sets the license version.
        /// </summary>
        /// <value>The license version.</value>
        public int LicenseVersion { get; set; }

        /// <summary>
        /// Gets or sets the activation key.
        /// </summary>
        /// <value>The activation key.</value>
        public string ActivationKey { get; set; }

        /// <summary>
        /// Gets or sets the product RTM (release to manufactory) date.
        /// </summary>
        /// <value>The product RTM date.</value>
        public DateTime ProductRtmDate { get; set; }

        /// <summary>
        /// Gets or sets the activation result value.
        /// </summary>
        /// <value>The activation result value.</value>
        public ActivationResultValues ActivationResultValue { get; set; }

        /// <summary>
        /// Gets or sets the activation result error message.
        /// </summary>
        /// <value>The activation result error message.</value>
        public string ActivationResultErrorMessage { get; set; }

        /// <summary>
        /// Gets or sets a previous machine id to be used in the licensing web reset order
        /// </summary>
        /// <value>The previous machine id.</value>
        public string PreviousMachineId { get; set; }

        /// <summary>
        /// Gets or sets the product friendly name used for sales registration
        /// </summary>
        /// <value>The product friendly name used for sales registration</value>
        public string ProductFriendlyName { get; set; }

        /// <summary>
        /// Gets or sets the amount to activate
        /// </summary>
        /// <value>The amount to activate</value>
        public int AmountToActivate { get; set; }
    }
}
