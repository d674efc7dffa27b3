using System;
using System.Runtime.Serialization;

namespace ValteMex.AgentManagement.Messaging.Contract.Exceptions
{
    /// <summary>
    /// Messaging service exception thrown when an throw in subscriber disconnect. 
    /// </summary>
    [Serializable]
    [DataContract(Namespace = Namespaces.Default, Name = "BrokenSubscriberProxyException")]
    class BrokenSubscriberProxyException : Exception
    {
        /// <summary>
        /// Carries only the default Exception message. The class is internal to its assembly.
        /// </summary>
        public BrokenSubscriberProxyException()
        {
        }
    }
}
