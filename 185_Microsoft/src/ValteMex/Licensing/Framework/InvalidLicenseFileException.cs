/*
 * Exception for a license file that is missing or cannot be read as a license; it sets the
 * InvalidLicenseFile error code, builds Message from the stored file name on each read, and
 * round-trips that name through runtime serialization under the key "fileName".
 */
using System;
using System.Runtime.Serialization;
using System.Text;

namespace ValteMex.Licensing.Framework
{
	[Serializable]
	class InvalidLicenseFileException : ValteMexLicensingException
	{
		private readonly string fileName;

		public override string Message
		{
			get 
			{
				// A null or empty name gives the generic text instead of a formatted one.
				return string.IsNullOrEmpty(fileName)
					? "License file with unspecified name could not be found or is not valid."
					: string.Format("License file {0} could not be found, or it is not a valid license file.",fileName);
			}
		}

		public InvalidLicenseFileException(string fileName)
		{
			this.fileName = fileName;

			ErrorCode = ErrorCode.InvalidLicenseFile;
		}

		protected InvalidLicenseFileException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
			: base(info, context)
		{
			if (info != null)
			{
				fileName = info.GetString("fileName");
			}
		}

		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info, context);
			if (info != null)
			{
				info.AddValue("fileName", fileName);
			}
		}


	}
}
