/*
 * Immutable pair of a maximum and an available license count, with shared Unlimited and None
 * values, an addition operator and a stable ordering.
 */
using System;
using System.Collections.Generic;

namespace ValteMex.Orion.Licensing
{
    public class LicenseUsage
    {
        /// <summary>
        /// int.MaxValue stands for no limit in both counts.
        /// </summary>
        internal const int UnlimitedValue = int.MaxValue;

        public static LicenseUsage Unlimited { get; } = new LicenseUsage(UnlimitedValue, UnlimitedValue);

        public static LicenseUsage None { get; } = new LicenseUsage(0, 0);

        public int Maximum { get; }
        public int Available { get; }

        /// <summary>
        /// Zero is accepted for both counts; only negative values throw.
        /// </summary>
        public LicenseUsage(int maximum, int available)
        {
            if (maximum < 0)
                throw new ArgumentOutOfRangeException("maximum", maximum, "Maximum should be a positive number.");
            if (available < 0)
                throw new ArgumentOutOfRangeException("available", available, "Available should be a positive number.");

            Maximum = maximum;
            Available = available;
        }

        public static LicenseUsage operator +(LicenseUsage left, LicenseUsage right)
        {
            if (left == null)
                throw new ArgumentNullException("left");
            if (right == null)
                throw new ArgumentNullException("right");

            // Uses plain int addition. Adding Unlimited to any usage with a positive count goes
            // past int.MaxValue, so the call throws: OverflowException in a checked context, or
            // otherwise the constructor's ArgumentOutOfRangeException after the sum wraps
            // negative.
            return new LicenseUsage(left.Maximum + right.Maximum, left.Available + right.Available);
        }

        public static IComparer<LicenseUsage> StableComparer { get; } = new LicenseUsageStableComparer();
    }
}
