/*
 * Event arguments carrying the last endpoint reached and the percent done.
 */
using System;

namespace ValteMex.NTM.Pollers
{
    public class PollingStatusArgs : EventArgs
    {
        public string LastEndpoint { get; set; }
        public int PercentsDone { get; set; }
    }
}
