/*
 * Carries one engine identifier as a data contract for message headers; the copy constructor takes
 * EngineId from any IEngineIdentity.
 */
using System.Runtime.Serialization;

namespace ValteMex.Orion.Core.Common.BusinessLayer
{
    [DataContract]
    public class EngineIdentity : IEngineIdentity
    {
        public EngineIdentity() { }

        public EngineIdentity(IEngineIdentity engineIdentity)
        {
            EngineId = engineIdentity.EngineId;
        }

        [DataMember]
        public int EngineId { get; set; }
    }
}
