namespace ValteMex.Netflow.Utils.Averagers
{
    /// <summary>
    /// Averages long values; Divide is integer division, so the remainder is dropped.
    /// </summary>
    public class LongAverager : IAverager<long>
    {
        public long Add(long a, long b)
        {
            return a + b;
        }

        public long Subtract(long a, long b)
        {
            return a - b;
        }

        public long Divide(long dividend, int divisor)
        {
            return dividend / divisor;
        }
    }
}
