namespace ValteMex.Net.SNMP
{
    /// <summary>
    /// SNMPQueryType specifies how to query an SNMP agent.
    /// </summary>
    public enum SNMPQueryType : byte
    {
        /// <summary>
        /// Issue the request using Get.
        /// </summary>
        Get,

        /// <summary>
        /// Issue the request using GetNext.
        /// </summary>
        GetNext,

        /// <summary>
        /// Issue the request using Set.
        /// </summary>
        Set,

        /// <summary>
        /// Issue the request using GetNext and subsequent GetNext requests to walk a subtree.
        /// </summary>
        Walk,

        /// <summary>
        /// Issue the request using GetBulk.
        /// </summary>
        GetBulk,

        /// <summary>
        /// Issue the request using SNMPTrap.
        /// </summary>
        Trap,

        /// <summary>
        /// SNMPv3 Discovery Query
        /// </summary>
        Discovery,

        /// <summary>
        /// Assigned to an SNMPRequest when its type has yet to be set.
        /// </summary>
        NotSet
    }
}
