/*
 * Holds default numbers for layout calculation: time limit, iteration limit, time factor, base
 * time and iteration adjustment.
 */
namespace ValteMex.NTM.Common
{
    public static class LayoutSettings
    {
        public static readonly int DefaultMaxTime = 5000;
        public static readonly int DefaultMaxIterations = 500;
        public static readonly int DefaultTimeFactor = 10;
        public static readonly int DefaultBaseTime = 500;
        public static readonly int DefaultIterationAdjustment = 0;
    }
}
