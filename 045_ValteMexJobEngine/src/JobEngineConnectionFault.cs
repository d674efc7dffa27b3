/*
 * Empty data contract with no members; serialized, it carries only its contract name and
 * namespace.
 */
using System;
using System.Runtime.Serialization;

namespace ValteMex.JobEngine
{
    [Serializable]
    [DataContract(Name = "JobEngineConnectionFault", Namespace = "http://schemas.valtemex.com/2007/10/jobengine")]
    public class JobEngineConnectionFault
    {

    }
}
