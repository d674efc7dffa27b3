using System;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using ValteMex.Logging;

namespace ValteMex.Orion.Security.Validation
{
	/// <summary>
	/// Provides a general interface to a certificate validator.
	/// </summary>
	public abstract class CertificateValidatorBase : IRemoteCertificateValidator
	{
		/// <summary>
		/// Create an instance of <see cref="T:ValteMex.Orion.Security.Validation.CertificateValidatorBase" />
		/// </summary>
		/// <param name="callback">Callback procedure to be used when validating remote server certificate</param>
		protected CertificateValidatorBase(RemoteCertificateValidationCallback callback)
		{
			Callback = callback;
		}

		/// <summary>
		/// Gets the callback procedure used to validate host certificates
		/// </summary>
		public RemoteCertificateValidationCallback Callback { get; }

		/// <summary>
		/// Apply current certificate validation callback with global effect
		/// <remarks>(all .NET application applied)</remarks>
		/// </summary>
		public void ApplyGlobal()
		{
            if (Log.IsDebugEnabled)
            {
                Log.Debug($"Configuring global remote certificate callback {this}");
            }

			ApplyGlobalCallback(Callback);
		}

		/// <summary>
		/// Apply current certificate validation callback with per request effect on given <see cref="T:System.Net.WebRequest" />
		/// <remarks>(.NET application applied only to specified request)</remarks>
		/// </summary>
		public void Apply(HttpWebRequest request)
		{
            if (Log.IsTraceEnabled)
            {
                Log.Trace($"Configuring remote certificate callback {this} for {request.Address}");
            }

			ApplyPerRequestCallback(request, Callback);
		}

		/// <summary>
		/// Callback procedure used to ignore all certificate validation policies
		/// </summary>
		protected static bool AlwaysPassCallback(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
		{
			return true;
		}

		/// <summary>
		/// Apply given certificate validation callback with global effect
		/// </summary>
		/// <param name="validationCallback">Certificate validation callback</param>
		protected void ApplyGlobalCallback(RemoteCertificateValidationCallback validationCallback)
		{
			ServicePointManager.ServerCertificateValidationCallback = validationCallback;
		}

		/// <summary>
		/// Apply given certificate validation callback with per request effect on given <see cref="T:System.Net.WebRequest" />
		/// </summary>
		/// <param name="request">Given (Https) web request</param>
		/// <param name="validationCallback">Specified callback procedure</param>
		protected void ApplyPerRequestCallback(HttpWebRequest request, RemoteCertificateValidationCallback validationCallback)
		{
			if (request == null)
			{
				throw new ArgumentNullException("request");
			}
			request.ServerCertificateValidationCallback = validationCallback;
		}

            protected static readonly Log Log = new Log();
	}
}
