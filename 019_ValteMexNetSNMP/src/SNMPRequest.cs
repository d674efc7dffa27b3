namespace ValteMex.Net.SNMP
{
    /// <summary>
    /// A request to send through SNMPManager.
    /// </summary>
    public class SNMPRequest : SNMPRequestBase
    {
        public SNMPRequest() { }

        public SNMPRequest(bool measureDuration) : base(measureDuration) { }

        public SNMPRequest(SNMPRequest request) : base(request) { }

        public new SNMPRequest Clone() { return new SNMPRequest(this); }
    }
}
