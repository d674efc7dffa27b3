/*
 * Progress snapshot of the last endpoint and percent done; ToString renders only the percent, e.g.
 * "40%".
 */
namespace ValteMex.NTM.Pollers
{
    public class PollingJobProgress
    {
        public string LastEndpoint { get; set; }
        public int PercentsDone { get; set; }

        public override string ToString()
        {
            return string.Format("{0}%", PercentsDone);
        }
    }
}
