/*
 * Exception type for a deactivation receipt that cannot be found; the three public constructors
 * pass straight to Exception, and the protected one rebuilds the exception from SerializationInfo.
 */
using System;
using System.Runtime.Serialization;
using System.Security;

namespace ValteMex.Orion.Licensing.Contract
{
    [Serializable]
    public class DeactivationReceiptNotFoundException: Exception
    {
        public DeactivationReceiptNotFoundException()
        {
            
        }
        public DeactivationReceiptNotFoundException(string message): base(message)
        {
            
        }
        public DeactivationReceiptNotFoundException(string message, Exception innerException): base(message, innerException)
        {
            
        }
        /// <summary>
        /// [Serializable] exceptions need this constructor so they can be deserialized, for example
        /// when crossing an application domain boundary.
        /// </summary>
        [SecuritySafeCritical]
        protected DeactivationReceiptNotFoundException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
    }
}
