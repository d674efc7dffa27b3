/*
 * Supplies the current time through a replaceable delegate. Now calls NowFunc, which any code can
 * reassign, and Reset restores local DateTime.Now.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace ValteMex.Orion.Licensing
{
    [ExcludeFromCodeCoverage]
    public static class SystemTime
    {
        /// <summary>
        /// Runs Reset before first use, so NowFunc starts non-null; if it is later set to null, Now
        /// throws.
        /// </summary>
        static SystemTime()
        {
            Reset();
        }

        public static DateTime Now
        {
            get { return NowFunc(); }
        }

        public static Func<DateTime> NowFunc;

        public static void Reset()
        {
            NowFunc = () => DateTime.Now;
        }
    }
}
