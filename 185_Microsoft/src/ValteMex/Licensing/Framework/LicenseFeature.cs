using System;
using ValteMex.Licensing.Framework.Interfaces;

namespace ValteMex.Licensing.Framework
{
    /// <summary>
    /// A named feature of a license with a maximum and a currently available amount.
    /// </summary>
    public class LicenseFeature : ILicenseFeature
    {
        /// <summary>
        /// A parameterless instance has a null name and zero for both amounts.
        /// </summary>
        private readonly string featureName;
        private ulong available;
        private readonly ulong maxValue;

        /// <summary>
        /// A default constructor.
        /// </summary>
        public LicenseFeature()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LicenseFeature"/> class.
        /// </summary>
        /// <param name="featureName">Name of the feature.</param>
        /// <param name="value">The maximum and initially available amount.</param>
        public LicenseFeature(string featureName, ulong value)
        {
            if (featureName == null)
            {
                throw new ArgumentNullException("featureName");
            }
            // Starts fully available. Available is kept between 0 and MaxValue only by
            // ProductLicense's checkout and checkin logic; the internal setter does not enforce
            // the range.
            available = maxValue = value;
            this.featureName = featureName;
        }

        /// <summary>
        /// Gets the maximum amount of the feature.
        /// </summary>
        public ulong MaxValue
        {
            get { return maxValue; }
        }

        /// <summary>
        /// Gets the name of the feature.
        /// </summary>
        public string Name
        {
            get { return featureName; }
        }

        /// <summary>
        /// Gets the currently available amount of the feature.
        /// </summary>
        public ulong Available
        {
            get { return available; }
            internal set { available = value; }
        }
    }
}
