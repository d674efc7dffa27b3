/*
 * Data contract that carries an engine id inside a message header. The copy constructor snapshots
 * the id of any IEngineIdentity.
 */
using System.Runtime.Serialization;

namespace ValteMex.ApiProxyFactory.ProtocolSupport.Wcf
{
    [DataContract]
    public class EngineIdentity : IEngineIdentity
    {
        public EngineIdentity()
        {
        }

        public EngineIdentity(IEngineIdentity engineIdentity)
        {
            EngineId = engineIdentity.EngineId;
        }

        [DataMember]
        public int EngineId { get; set; }
    }
}
