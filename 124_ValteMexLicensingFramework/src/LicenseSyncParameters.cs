/*
 * Holds three settings for online license checks: a default check frequency, a multiplier and a
 * minimum frequency. Each is a plain backing field behind a get/set property, with no validation
 * or cross-checking between them.
 */
using System;

// ReSharper disable once CheckNamespace
namespace ValteMex.Licensing.Framework
{
    class LicenseSyncParameters
    {
        /// <summary>
        /// No constructor assigns these, so they stay TimeSpan.Zero and 0.0 until set.
        /// </summary>
        private TimeSpan defaultOnlineCheckFrequency;
        private double licenseCheckFrequencyMultiplier;
        private TimeSpan minOnlineCheckFrequency;

        public TimeSpan DefaultOnlineCheckFrequency
        {
            get => this.defaultOnlineCheckFrequency;
            set => this.defaultOnlineCheckFrequency = value;
        }

        public double LicenseCheckFrequencyMultiplier
        {
            get => this.licenseCheckFrequencyMultiplier;
            set => this.licenseCheckFrequencyMultiplier = value;
        }

        public TimeSpan MinOnlineCheckFrequency
        {
            get => this.minOnlineCheckFrequency;
            set => this.minOnlineCheckFrequency = value;
        }
    }
}
