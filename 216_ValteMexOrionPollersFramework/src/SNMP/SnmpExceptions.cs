using System;
using System.Collections.Generic;
using ValteMex.Net.SNMP;

namespace ValteMex.Orion.Pollers.Framework.SNMP
{
    /// <summary>
    /// The agent answered with an error, or did not answer. ErrorNumber is the SNMP library's
    /// (31000 + error status, 31002 for noSuchName, 31040 for a timeout).
    /// </summary>
    [Serializable]
    public class SnmpResponseException : Exception
    {
        /// <summary>noSuchName; also given for noSuchObject / noSuchInstance values of SNMPv2.</summary>
        public const uint NoSuchName = 31002;

        public SnmpResponseException(uint errorNumber, string message) : base(message)
        {
            ErrorNumber = errorNumber;
        }

        public uint ErrorNumber { get; private set; }
    }

    /// <summary>
    /// A walk failed part way; PartialResult holds what came before the error.
    /// </summary>
    [Serializable]
    public class SnmpSubTreeResponseException : SnmpResponseException
    {
        public SnmpSubTreeResponseException(uint errorNumber, string message, List<COID> partialResult)
            : base(errorNumber, message)
        {
            PartialResult = partialResult;
        }

        public List<COID> PartialResult { get; private set; }
    }

    /// <summary>
    /// A table read failed in a column; PartialResult holds the table composed of what came.
    /// </summary>
    [Serializable]
    public class SnmpTableResponseException : SnmpResponseException
    {
        public SnmpTableResponseException(uint errorNumber, string message, COID[][] partialResult)
            : base(errorNumber, message)
        {
            PartialResult = partialResult;
        }

        public COID[][] PartialResult { get; private set; }
    }
}
