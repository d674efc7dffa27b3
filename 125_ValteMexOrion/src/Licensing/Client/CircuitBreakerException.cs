/*
 * Thrown by CircuitBreaker when a remote call fails with a transient error, or is rejected while
 * the breaker is not Closed. Each constructor forwards to SWException, including the serialization
 * constructor used when the exception is deserialized.
 */
using System;
using System.Runtime.Serialization;
using System.Security;
using ValteMex.Orion.Common;

namespace ValteMex.Orion.Licensing.Client
{
	[Serializable]
	public class CircuitBreakerException : SWException
	{
		public CircuitBreakerException() { }

		public CircuitBreakerException(string exceptionMessage) : base(exceptionMessage) { }

		public CircuitBreakerException(string exceptionMessage, string localizedExceptionMessage) :
			base(exceptionMessage, localizedExceptionMessage) { }

		public CircuitBreakerException(string exceptionMessage, Exception innerException) :
			base(exceptionMessage, innerException) { }

		[SecuritySafeCritical]
		protected CircuitBreakerException(SerializationInfo info, StreamingContext context) :
			base(info, context)
		{ }
	}
}
