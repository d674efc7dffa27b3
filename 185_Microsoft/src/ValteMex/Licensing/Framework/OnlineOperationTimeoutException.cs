/*
 * Defines a timeout-specific exception type that callers can catch as
 * OnlineLicenseOperationFailedException, adding no members of its own.
 */
namespace ValteMex.Licensing.Framework
{
	using System;
	using System.Runtime.Serialization;

	[Serializable]
	internal class OnlineOperationTimeoutException : OnlineLicenseOperationFailedException
	{
		public OnlineOperationTimeoutException()
		{
		}

		public OnlineOperationTimeoutException(string message) : base(message)
		{
		}

		public OnlineOperationTimeoutException(string message, Exception innerException) : base(message, innerException)
		{
		}

		/// <summary>
		/// The serialization runtime uses this constructor to rebuild a [Serializable] exception,
		/// handing the stored data to the base constructor.
		/// </summary>
		protected OnlineOperationTimeoutException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
	}
}
