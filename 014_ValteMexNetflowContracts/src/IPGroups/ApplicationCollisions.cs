/*
 * Serializable list of ApplicationCollision items; the data contract names each element
 * ApplicationCollision, and the second constructor copies an existing sequence.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ValteMex.Netflow.Contracts.IPGroups
{
    [Serializable]
    [CollectionDataContract(ItemName = "ApplicationCollision", Namespace = "http://schemas.valtemex.com/2008/NTA")]
    public class ApplicationCollisions : List<ApplicationCollision>
    {
        public ApplicationCollisions()
        {
            
        }

        public ApplicationCollisions(IEnumerable<ApplicationCollision> ids) : base(ids)
        {
        }
    }
}
