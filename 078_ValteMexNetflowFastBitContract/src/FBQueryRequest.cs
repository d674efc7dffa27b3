/*
 * WCF message contract that carries a serializable FastBit query as a message header.
 */
using System.ServiceModel;

namespace ValteMex.Netflow.FastBit.Contract
{
    [MessageContract]
    public class FBQueryRequest
    {
        [MessageHeader]
        public FastBitSerializableQuery Query { get; set; }
    }
}
