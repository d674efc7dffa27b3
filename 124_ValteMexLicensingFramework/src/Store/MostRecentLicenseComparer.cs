using System;
using System.Collections.Generic;

namespace ValteMex.Licensing.Framework.Store
{
    // This is a descending comparer, which will sort inputs from the most
    // recent instant in time to the least recent.
    //
    internal class MostRecentLicenseComparer : IComparer<DateTime>
    {
        public int Compare(DateTime x, DateTime y)
        {
            int result = DateTime.Compare(x, y);

            if (result != 0)
            {
                // take the negative so the sort order flips
                //
                return (result * -1);
            }

            // identical instances in time, don't flip sort order
            //
            return result;
        }
    }
}
