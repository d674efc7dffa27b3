using System.Text;

namespace Microsoft.Web.Services3.Utilities
{
	/// <summary>
	/// Resolves the text encoding named by the charset of a content type.
	/// </summary>
	internal sealed class SoapEncodingHelper {
		/// <summary>
		/// Returns null when the charset is missing, empty or not recognized, so callers must
		/// supply their own default.
		/// </summary>
		public static Encoding GetEncoding(string contentType) {
			string charset = ContentType.GetCharset(contentType);

			Encoding encoding = null;
			try
			{
				if (null != charset && charset.Length > 0)
				{
					encoding = Encoding.GetEncoding(charset);
				}
			}
			catch {}

			return encoding;
		}
	}
}
