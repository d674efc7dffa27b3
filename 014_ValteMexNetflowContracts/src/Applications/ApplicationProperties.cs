/*
 * Groups the enums that application contracts share: special mapping values, protocol flags and
 * condition-direction flags.
 */
using System;
using System.ComponentModel;

namespace ValteMex.Netflow.Contracts.Applications
{
    public static class ApplicationProperties
    {
        /// <summary>
        /// Negative values mark unmonitored cases; 0 and above count as monitored.
        /// </summary>
        public enum SpecialValues
        {
            RandomHigh = -2,
            NotMonitored = -1,
            LowestMonitored = 0,
        }

        /// <summary>
        /// The Description attributes give display text. ApplicationPort packs both flag enums into
        /// 4-bit fields, so their values must stay at or below 0xF.
        /// </summary>
        [Flags]
        public enum ApplicationProtocol
        {
            [Description("None")]
            None = 0,
            [Description("TCP")]
            TCP = 1,
            [Description("UDP")]
            UDP = 2,
            [Description("TCP,UDP")]
            Both = TCP | UDP
        }

        [Flags]
        public enum ConditionDirection
        {
            None = 0,
            Source = 1,
            Destination = 2,
            Both = Source | Destination
        }
    }
}
