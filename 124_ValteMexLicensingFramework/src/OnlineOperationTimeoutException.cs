using System;
using System.Runtime.Serialization;

namespace ValteMex.Licensing.Framework
{
	/// <summary>
	/// <para>Exception that is thrown by <see cref="LicenseManager"/> methods in cases when an attempt to communicate with activation web service has failed due to error on the client side (for example, due to connection timeout).</para>
	/// </summary>
	[Serializable]
	internal class OnlineOperationTimeoutException : OnlineLicenseOperationFailedException
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="OnlineOperationTimeoutException"/> class.
		/// </summary>
		public OnlineOperationTimeoutException()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="OnlineOperationTimeoutException"/> class.
		/// </summary>
		/// <param name="message">The message that describes the error.</param>
		public OnlineOperationTimeoutException(string message)
			: base(message)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="OnlineOperationTimeoutException"/> class.
		/// </summary>
		/// <param name="message">The message that describes the error.</param>
		/// <param name="innerException">The exception that is the cause of this exception.</param>
		public OnlineOperationTimeoutException(string message, Exception innerException)
			: base(message, innerException)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="OnlineOperationTimeoutException"/> class.
		/// </summary>
		/// <param name="info">SerializationInfo class.</param>
		/// <param name="context">StreamingContext struct.</param>
		protected OnlineOperationTimeoutException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
	}
}
