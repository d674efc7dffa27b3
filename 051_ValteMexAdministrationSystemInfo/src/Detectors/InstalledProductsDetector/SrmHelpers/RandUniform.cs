/*
 * Wraps System.Random to produce doubles in [Min, Max) and non-negative ints, with a default range
 * of 0 to 1. A seed fixes the whole sequence.
 */
using System;

namespace ValteMex.Administration.SystemInfoCollector.Detectors.InstalledProductsDetector.SrmHelpers
{
    internal class RandUniform : IRand
    {
        private Random random;

        public double Min { get; private set; }
        public double Max { get; private set; }

        public RandUniform()
            : this(0, 1, new Random().Next())
        {
        }

        public RandUniform(double min, double max)
            : this(min, max, new Random().Next())
        {
        }

        public RandUniform(int seed)
            : this(0, 1, seed)
        {
        }

        public RandUniform(double min, double max, int seed)
        {
            random = new Random(seed);
            Min = min;
            Max = max;
        }

        public double GetRandom()
        {
            // Scales NextDouble's [0,1) value into the range. For example, Min 2, Max 6 and a draw
            // of 0.25 give 3.
            return Min + (random.NextDouble() * (Max - Min));
        }

        public int RandomInt()
        {
            return random.Next();
        }

        /// <summary>
        /// Swapping in a new Random restarts the sequence from the given seed while Min and Max
        /// stay unchanged.
        /// </summary>
        public void ResetSeed(int seed)
        {
            random = new Random(seed);
        }
    }
}
