/*
 * Raised when a stream nonce is unknown; the message tells the caller to retry from offset zero.
 */
using System;
using System.Runtime.Serialization;

namespace ValteMex.Administration.Common.WCF
{
	[Serializable]
	public class StreamNonceNotFoundException : InvalidOperationException
	{
		public string Nonce { get; protected set; }

		public StreamNonceNotFoundException(string nonce) : base("Stream nonce not found, retry with zero offset.")
		{
			// A null nonce is stored as an empty string.
			Nonce = nonce ?? string.Empty;
		}

		protected StreamNonceNotFoundException(SerializationInfo info, StreamingContext context)
			: base(info, context) { }
	}
}
