/*
 * Declares four exception types, each deriving directly from Exception and adding nothing but the
 * three usual constructors: none, a message, and a message with an inner exception, all passing
 * straight to the base class. Distinct types let callers catch each failure separately.
 */
using System;

namespace ValteMex.Interfaces.Common.Exceptions
{
	public class NoInventoryExistsException : Exception
	{
		public NoInventoryExistsException()
		{
		}

		public NoInventoryExistsException(string message)
			: base(message)
		{
		}

		/// <summary>
		/// Keeps the causing exception as InnerException so its stack trace survives when it is
		/// wrapped.
		/// </summary>
		public NoInventoryExistsException(string message, Exception innerException)
			: base(message, innerException)
		{
		}
	}

	public class EndpointProtocolNotExistsException : Exception
	{
		public EndpointProtocolNotExistsException()
		{
		}

		public EndpointProtocolNotExistsException(string message)
			: base(message)
		{
		}

		public EndpointProtocolNotExistsException(string message, Exception innerException)
			: base(message, innerException)
		{
		}
	}

	public class EndpointFeatureNotExistsException : Exception
	{
		public EndpointFeatureNotExistsException()
		{
		}

		public EndpointFeatureNotExistsException(string message)
			: base(message)
		{
		}

		public EndpointFeatureNotExistsException(string message, Exception innerException)
			: base(message, innerException)
		{
		}
	}

	public class FetchingDataFailedException : Exception
	{
		public FetchingDataFailedException()
		{
		}

		public FetchingDataFailedException(string message)
			: base(message)
		{
		}

		public FetchingDataFailedException(string message, Exception innerException)
			: base(message, innerException)
		{
		}
	}
}
