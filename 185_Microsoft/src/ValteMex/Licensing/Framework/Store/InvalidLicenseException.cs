/*
 * Exception for an invalid license; the parameterless form sets the InvalidLicense error code,
 * while the other constructors hand a caller-chosen message and code, optionally with an inner
 * exception, to the base type.
 */
using System;
using System.Runtime.Serialization;

namespace ValteMex.Licensing.Framework.Store
{
	[Serializable]
	class InvalidLicenseException : ValteMexLicensingException
	{
		public InvalidLicenseException()
		{
			ErrorCode = ErrorCode.InvalidLicense;
		}

		public InvalidLicenseException(string message, ErrorCode code) : base(message, code) { }
		public InvalidLicenseException(string message, ErrorCode code, Exception innerException) : base(message, code, innerException) { }
		protected InvalidLicenseException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) { }
	}
}
