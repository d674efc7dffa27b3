/*
 * Result of the seed router job: the list of subnets it reports, serialized under the same data
 * contract namespace.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using ValteMex.Orion.Core.Models.Discovery;

namespace ValteMex.NTM.BusinessLayer.Models
{
    [Serializable]
    [DataContract(Name = "SeedRouterJobResult", Namespace = "http://www.valtemex.com/NTM/DataContract/2012/03")]
    public class SeedRouterJobResult
    {
        [DataMember(Name = "Subnets")]
        public List<Subnet> Subnets { get; set; }
    }
}
