/*
 * Carries a LicenseErrorCode alongside the message and classifies that code as fatal or not.
 * Constructors without an error code leave it at the enum's default value.
 */
using System;
using System.Runtime.Serialization;
using ValteMex.Orion.Common;

namespace ValteMex.Orion.Core.Common
{
	[Serializable]
	public class ModuleLicenseException : SWException
	{
		private readonly LicenseErrorCode _errorCode;

		public bool IsFatal
		{
			get
			{
				// Fatality is derived from the stored code on each read.
				return IsErrorFatal(_errorCode);
			}
		}

		public LicenseErrorCode LicenseErrorCode
		{
			get { return _errorCode; }
		}

		public ModuleLicenseException()
		{
		}

		public ModuleLicenseException(string exceptionMessage)
			: base(exceptionMessage)
		{
		}

		public ModuleLicenseException(LicenseErrorCode errorCode, string exceptionMessage)
			: base(exceptionMessage)
		{
			_errorCode = errorCode;
		}

		public ModuleLicenseException(string exceptionMessage, Exception innerException)
			: base(exceptionMessage, innerException)
		{
		}

		public ModuleLicenseException(LicenseErrorCode errorCode, string exceptionMessage, Exception innerException)
			: base(exceptionMessage, innerException)
		{
			_errorCode = errorCode;
		}

		protected ModuleLicenseException(SerializationInfo info, StreamingContext context) : base(info, context) { }

		private static bool IsErrorFatal(LicenseErrorCode errorCode)
		{
			// None, EvalExpired, ExtendedEvalExpired, LicenseNotFound and ExceedsLicenseCount are
			// non-fatal. Every other code, including Unknown and LicenseContainerNotFound, is
			// fatal.
			switch (errorCode)
			{
				case LicenseErrorCode.None:
				case LicenseErrorCode.EvalExpired:
				case LicenseErrorCode.ExtendedEvalExpired:
				case LicenseErrorCode.LicenseNotFound:
				case LicenseErrorCode.ExceedsLicenseCount:
					return false;
				default:
					return true;
			}
		}
	}
}
