/*
 * Carries an exception's message and stack trace as a WCF fault detail. The data is stored in
 * private fields serialized in a fixed order and exposed through read-only properties.
 */
using System;
using System.Runtime.Serialization;

namespace ValteMex.Topology.Common
{
  [DataContract(Name = "TopologyFaultContract", Namespace = "http://schemas.valtemex.com/2008/Topology")]
  public class TopologyFaultContract
  {
    [DataMember(Name = "Message", Order = 1)]
    private string message;

    [DataMember(Name = "StackTrace", Order = 2)]
    private string stackTrace;

    public string Message
    {
      get { return message; }
    }

    public string StackTrace
    {
      get { return stackTrace; }
    }

    /// <summary>
    /// Because this method is virtual, subclasses can add detail. The ex argument must not be null,
    /// since its members are read at once.
    /// </summary>
    public virtual void SetFaultDetails(Exception ex)
    {
      SetExceptionInfo(ex);
    }

    private void SetExceptionInfo(Exception ex)
    {
      message = ex.Message;
      stackTrace = ex.StackTrace;
    }
  }
}
