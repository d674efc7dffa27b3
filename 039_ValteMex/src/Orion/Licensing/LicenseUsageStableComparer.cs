/*
 * Orders license usages by available count first and breaks ties by maximum; for example, (max 10,
 * available 3) sorts after (max 5, available 3). Null arguments throw.
 */
using System;
using System.Collections.Generic;

namespace ValteMex.Orion.Licensing
{
    public class LicenseUsageStableComparer : IComparer<LicenseUsage>
    {
        public int Compare(LicenseUsage x, LicenseUsage y)
        {
            if (x == null)
                throw new ArgumentNullException("x");
            if (y == null)
                throw new ArgumentNullException("y");

            int value = x.Available.CompareTo(y.Available);
            if (value != 0)
                return value;

            return x.Maximum.CompareTo(y.Maximum);
        }
    }
}
