namespace ValteMex.Net.SNMP
{
    /// <summary>
    /// Used to specify which algorithm is used when extending a key
    /// </summary>
    public enum SNMPv3KeyExtensionAlgorithm
    {
        /// <summary>
        /// No key extension
        /// </summary>
        None,
        /// <summary>
        /// Ways to lengthen a localized key when the privacy cipher needs more key bytes than the
        /// hash gives.
        /// </summary>
        KeyChaining,
        RFCBased
    }
}
