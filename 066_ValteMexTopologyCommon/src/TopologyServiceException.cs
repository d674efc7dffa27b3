/*
 * Defines the topology service's own exception type over SWException, with the usual constructor
 * set. It has a default message, a message with an optional inner exception, and a protected
 * serialization constructor so that instances can be rebuilt when they are deserialized.
 */
#region

using System;
using System.Runtime.Serialization;
using ValteMex.Orion.Common;

#endregion

namespace ValteMex.Topology.Common
{
  public class TopologyServiceException : SWException
  {
    public TopologyServiceException()
      : base("An error occured in the Topology Service Engine")
    {
    }

    public TopologyServiceException(string message)
      : base(message)
    {
    }

    public TopologyServiceException(string message, Exception innerException)
      : base(message, innerException)
    {
    }

    protected TopologyServiceException(SerializationInfo info, StreamingContext context)
      : base(info, context)
    {
    }
  }
}
