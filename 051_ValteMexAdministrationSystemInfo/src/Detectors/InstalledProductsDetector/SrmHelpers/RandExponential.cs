/*
 * Draws exponentially distributed values with a given mean by transforming a seeded uniform [0,1)
 * source, so a fixed seed gives a repeatable sequence.
 */
using System;

namespace ValteMex.Administration.SystemInfoCollector.Detectors.InstalledProductsDetector.SrmHelpers
{
    internal class RandExponential : IRand
    {
        private readonly RandUniform random;

        public double Mean { get; private set; }

        public RandExponential(double mean)
            : this(mean, new RandUniform().RandomInt())
        {
        }

        public RandExponential(double mean, int seed)
        {
            random = new RandUniform(seed);
            Mean = mean;
        }

        public double GetRandom()
        {
            // Computes -ln(u) times Mean. With u = 0.5 and mean 0.36 the result is about 0.25, and
            // u near 1 gives values near 0.
            return -Math.Log(random.GetRandom(), Math.E) * Mean;
        }

        public void ResetSeed(int seed)
        {
            random.ResetSeed(seed);
        }
    }
}
