namespace ValteMex.Net.SNMP
{
    /// <summary>
    /// Callback that receives a finished SNMP response.
    /// </summary>
    public interface ISNMPReply
    {
        /// <summary>
        /// Called when a SNMP reply is received.
        /// </summary>
        /// <param name="response">the response from the SNMP request.</param>
        void OnSNMPReply(SNMPResponse response);
    }
}
