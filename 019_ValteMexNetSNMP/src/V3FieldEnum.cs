namespace ValteMex.Net.SNMP
{
    /// <summary>
    /// Used in an SNMP V3 packet to specify which <see cref="BufferSegment"/>
    /// in the underlying <see cref="ByteBuffer"/> to view.
    /// </summary>
    internal enum V3FieldEnum
    {
        /// <summary>
        /// Members follow the order of the fields in the v3 message, so keep this order when adding
        /// or moving members.
        /// </summary>
        feFirstSeq,
        feSNMPVersion,
        feGlobalHeaderSeq,
        feMessageId,
        feMaxSize,
        feFlags,
        feSecModel,
        feSecParamsStringSeq,
        feSecParamsSeq,
        feAuthEngineID,
        feAuthEngineBoots,
        feAuthEngineTime,
        feUsername,
        feAuthParams,
        fePrivacyParams,
        feScopedPDUSeq,

        // Other names the code uses for the same fields.
        feVersion = feSNMPVersion,
        feHeaderSeq = feGlobalHeaderSeq,
        feSecParmOctets = feSecParamsStringSeq,
        feSecParmSeq = feSecParamsSeq
    }
}
