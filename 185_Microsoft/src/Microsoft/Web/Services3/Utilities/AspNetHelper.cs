using System;
using System.Web;
using System.Web.Services.Protocols;
using Microsoft.Web.Services3.Referral;
using System.Globalization;
using System.Net;

namespace Microsoft.Web.Services3.Utilities {
	using Microsoft.Web.Services3.Addressing;

	internal class AspNetHelper {

		internal static Uri GetActor (SoapContext context, HttpContext httpContext) {
			if (context.Addressing.To != null)
				return context.Addressing.To.Value;

			return httpContext.Request.Url;
		}

		internal static void SetDefaultAddressingProperties(SoapContext context, HttpContext httpContext) {
			HttpRequest request = httpContext.Request;
			AddressingHeaders addr = context.Addressing;

			// To defaults to request URI
			if (addr.To == null)
				addr.To = request.Url;

			// Action is mandatory, attempt to infer it from SOAPAction
			if (addr.Action == null)
			{
				// When no wsa:Action header is present, the SOAPAction value is used, and the
				// request faults if it too is missing.
				string action = SoapHelper.GetAction(httpContext);
				if (action == null)
					throw new SoapHeaderException(SR.GetString("WSE012", "action"),
						SoapException.ClientFaultCode);
				addr.SetSoapAction(action);
			}

			string address = request.UserHostAddress;
			if (address == null)
				address = "unknownclient";

			Via via;

			//Catch if we are dealing with an IPv6 IP
			if (address.IndexOf(':') != -1)
				via = new Via(new Uri(String.Format(CultureInfo.InvariantCulture, "{0}://[{1}]/{2}", request.Url.Scheme, address, context.GetHashCode())));
			else
				via = new Via(new Uri(String.Format(CultureInfo.InvariantCulture, "{0}://{1}/{2}", request.Url.Scheme, address, context.GetHashCode())));

			context.Addressing.SetRequestHeaders(new Via(request.Url), via);
		}

		internal static void DenySuspiciousMessages(HttpContext httpContext) {
			HttpRequest request = httpContext.Request;
			HttpResponse response = httpContext.Response;

			const string LoopbackAdapter = "127.0.0.1";

			// Deny messages that are addressed to "localhost" but originate from
			// somewhere else. If we did not block these, then HttpWebRequest may
			// incorrectly choose to use WinInet passthrough. WinInet passthrough
			// would then cause things like machinekeys to be decrypted incorrectly,
			// because we are in the context of the requesting process, not the ASP
			// worker process.

			if (request.Url.IsLoopback) {
				// Direct matches are checked first; otherwise the client address is parsed as a
				// URI host so that other loopback forms, such as ::1, are also accepted.
				bool local = request.UserHostName == "localhost" || request.UserHostAddress == LoopbackAdapter;
				if (!local) {
					if (request.UserHostAddress != null && request.UserHostAddress.Length > 0) {
						UriBuilder hostUri = new UriBuilder();
						hostUri.Host = request.UserHostAddress;
						if (!hostUri.Uri.IsLoopback) {
							// Ends the response with 400 when a loopback URL is reached from a
							// non-loopback client. An empty or missing client address is let
							// through.
							response.StatusCode = 400;
							response.End();
						}
					}
				}
			}
		}		
	}
}
