namespace ValteMex.Net.SNMP
{
    /// <summary>
    /// Discovery lifecycle of a v3 session, in order Init, then Init2, then DiscoveryComplete.
    /// DiscoveryFailed ends the sequence. The values are fixed bytes, so keep them stable if they
    /// are stored or compared.
    /// </summary>
    public enum SNMPv3SessionState : byte
    {
        /// <summary>
        /// V3 client is newly created, and has not yet sent any v3 requests.
        /// </summary>
        Init = 0,

        Uninitialized = Init,

        /// <summary>
        /// V3 Discovery message sent, waiting on first response.
        /// </summary>
        Init2 = 1,

        /// <summary>
        /// First response was received, and was handled, session can now perform v3 queries.
        /// </summary>
        DiscoveryComplete = 2,

        /// <summary>
        /// Problem during the discovery phase.
        /// </summary>
        DiscoveryFailed = 3
    }
}
