/*
 * Empty serializable data contract whose instances carry no data beyond their contract name and
 * namespace.
 */
using System;
using System.Runtime.Serialization;

namespace ValteMex.JobEngine
{
    [Serializable]
    [DataContract(Name = "MissingPluginFault", Namespace = "http://schemas.valtemex.com/2007/10/jobengine")]
    public class MissingPluginFault
    {
    }
}
