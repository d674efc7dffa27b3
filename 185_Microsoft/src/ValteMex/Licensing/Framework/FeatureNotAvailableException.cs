/*
 * Exception for a named feature that the license does not provide; it sets the FeatureNotAvailable
 * error code and carries the feature name through runtime serialization under the key
 * "featureName", which the serialization constructor and GetObjectData must spell identically.
 */
using System;
using System.Runtime.Serialization;
using System.Text;

namespace ValteMex.Licensing.Framework
{
	[Serializable]
	public class FeatureNotAvailableException : ValteMexLicensingException
	{
		private readonly string featureName;

		public FeatureNotAvailableException(string featureName)
		{
			this.featureName = featureName;
			ErrorCode = ErrorCode.FeatureNotAvailable;
		}

		protected FeatureNotAvailableException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
			: base(info, context)
		{
			if (info != null)
			{
				featureName = info.GetString("featureName");
			}
		}

		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info, context);
			if (info != null)
			{
				info.AddValue("featureName", featureName);
			}
		}

		public string FeatureName
		{
			get
			{
				return featureName;
			}
		}
	}
}
