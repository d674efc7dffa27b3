using System.Net;
using ValteMex.Orion.ActiveDiagnostics.Common;

namespace ValteMex.Orion.ActiveDiagnostics.Engine.Suites
{
	/// <summary>
	/// Base of the suites that check certificate revocation list (CRL) access: the CRL suite (015)
	/// and the pollers suite ask whether Windows Update, which serves the CRLs, answers.
	/// </summary>
	public abstract class CRLDiagnosticSuiteBase : DiagnosticSuite
	{
		/// <summary>
		/// Any failure counts as inaccessible, whether DNS, timeout, proxy or HTTP error status.
		/// The response is never disposed.
		/// </summary>
		protected static bool IsWindowsUpdateAccessible()
		{
			bool isAccessible = true;

			HttpWebRequest request = (HttpWebRequest)WebRequest.Create("http://www.download.windowsupdate.com");
			request.Method = "HEAD";
			try
			{
				request.GetResponse();
			}
			catch
			{
				isAccessible = false;
			}
			return isAccessible;
		}
	}
}
