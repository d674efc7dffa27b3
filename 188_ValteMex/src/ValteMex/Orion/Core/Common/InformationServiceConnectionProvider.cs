/*
 * Creates WCF clients for the information service over net.tcp, authenticated either by user name
 * and password or by the machine's "ValteMex-Orion" certificate. It also creates MSMQ proxies for
 * indication reporting and publishing. Endpoint URIs are built from string templates that combine
 * the target server, SwisConnectionPort and the transfer mode (buffered or streamed). The "main
 * host" variants first read the primary server name from the Engines database table.
 * Certificate-based clients accept the server certificate if its thumbprint equals the local
 * certificate's, and otherwise require chain trust. The local certificate is loaded from the
 * LocalMachine personal store once and then cached.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Threading;
using System.Transactions;
using ValteMex.InformationService.Addons;
using ValteMex.InformationService.Contract2;
using ValteMex.InformationService.InformationServiceClient;
using ValteMex.Logging;
using ValteMex.Orion.Common;
using ValteMex.Data.SQL;
using ValteMex.Orion.Swis.Client.Configuration;

namespace ValteMex.Orion.Core.Common
{
	public class InformationServiceConnectionProvider
	{
		/// <summary>
		/// Targets the local machine with certificate authentication.
		/// </summary>
		public static ValteMex.InformationService.InformationServiceClient.InformationServiceConnection CreateSystemConnectionV3()
		{
			return InformationServiceConnectionProvider.CreateSystemConnectionV3("localhost");
		}

		/// <summary>
		/// The returned connection is already open. Failures are logged as warnings and rethrown
		/// unchanged.
		/// </summary>
		public static ValteMex.InformationService.InformationServiceClient.InformationServiceConnection CreateSystemConnectionV3(string targetServer)
		{
			ValteMex.InformationService.InformationServiceClient.InformationServiceConnection result;
			try
			{
				result = InformationServiceConnectionProvider.CreateConnectionForCertificateV3(targetServer);
			}
			catch (Exception ex)
			{
				InformationServiceConnectionProvider._log.Warn("Connection via certificate could not be created.", ex);
				throw;
			}
			return result;
		}

		public static ValteMex.InformationService.InformationServiceClient.InformationServiceConnection CreateConnectionForUserV3(string userName, string password)
		{
			return InformationServiceConnectionProvider.CreateConnectionForUserV3("localhost", userName, password);
		}

		/// <summary>
		/// Defaults to buffered transfer.
		/// </summary>
		private static InfoServiceProxy CreateProxyForUserInternal(string infoServiceUri, string userName, string password)
		{
			return InformationServiceConnectionProvider.CreateProxyForUserInternal(infoServiceUri, userName, password, false);
		}

		/// <summary>
		/// The binding is created with Transport security and then switched to
		/// TransportWithMessageCredential with user name message credentials. The message, buffer,
		/// array and string limits are raised to int.MaxValue so large query results are not
		/// rejected. The buffer size setting only applies in buffered mode.
		/// </summary>
		private static InfoServiceProxy CreateProxyForUserInternal(string infoServiceUri, string userName, string password, bool useStreamedWcfTransferMode)
		{
			NetTcpBinding netTcpBinding = new NetTcpBinding(SecurityMode.Transport);
			netTcpBinding.MaxReceivedMessageSize = 2147483647L;
			netTcpBinding.MaxBufferSize = int.MaxValue;
			netTcpBinding.Security.Mode = SecurityMode.TransportWithMessageCredential;
			netTcpBinding.Security.Message.ClientCredentialType = MessageCredentialType.UserName;
			netTcpBinding.ReaderQuotas.MaxArrayLength = int.MaxValue;
			netTcpBinding.ReaderQuotas.MaxStringContentLength = int.MaxValue;
			netTcpBinding.TransferMode = (useStreamedWcfTransferMode ? TransferMode.Streamed : TransferMode.Buffered);
			ServiceCredentials credentials = new UsernameCredentials(userName, password);
			return InformationServiceConnectionProvider.CreateProxyForUserInternal(infoServiceUri, netTcpBinding, credentials);
		}

		private static InfoServiceProxy CreateProxyForUserInternal(string infoServiceUri, Binding binding, ServiceCredentials credentials)
		{
			return new OrionInfoServiceProxy(new Uri(infoServiceUri), binding, credentials);
		}

		/// <summary>
		/// Same as the three-argument overload, but also sets the proxy's OperationTimeout to the
		/// given value.
		/// </summary>
		private static InfoServiceProxy CreateProxyForUserInternal(string infoServiceUri, Binding binding, ServiceCredentials credentials, TimeSpan operationTimeout)
		{
			return new OrionInfoServiceProxy(new Uri(infoServiceUri), binding, credentials)
			{
				OperationTimeout = operationTimeout
			};
		}

		public static InfoServiceProxy CreateProxyForUser(string infoServiceUri, Binding binding, ServiceCredentials credentials)
		{
			return InformationServiceConnectionProvider.CreateProxyForUserInternal(infoServiceUri, binding, credentials);
		}

		public static InfoServiceProxy CreateProxyForUser(string infoServiceUri, Binding binding, ServiceCredentials credentials, TimeSpan operationTimeout)
		{
			return InformationServiceConnectionProvider.CreateProxyForUserInternal(infoServiceUri, binding, credentials, operationTimeout);
		}

		public static InfoServiceProxy CreateProxyForUserV3(string targetServer, string userName, string password)
		{
			return InformationServiceConnectionProvider.CreateProxyForUserV3(targetServer, userName, password, false);
		}

		/// <summary>
		/// The streamed flag changes both the endpoint path (".../Orion/Streamed/ssl" instead of
		/// ".../Orion/ssl") and the binding's transfer mode, so client and endpoint always agree.
		/// </summary>
		public static InfoServiceProxy CreateProxyForUserV3(string targetServer, string userName, string password, bool useStreamedWcfTransferMode)
		{
			return InformationServiceConnectionProvider.CreateProxyForUserInternal(useStreamedWcfTransferMode ? string.Format("net.tcp://{0}:{1}/ValteMex/InformationService/v3/Orion/Streamed/ssl", targetServer, InformationServiceConnectionProvider.SwisConnectionPort) : string.Format("net.tcp://{0}:{1}/ValteMex/InformationService/v3/Orion/ssl", targetServer, InformationServiceConnectionProvider.SwisConnectionPort), userName, password, useStreamedWcfTransferMode);
		}

		/// <summary>
		/// Wraps a buffered user-credential proxy in a connection and opens it before returning.
		/// Any exception from Open reaches the caller.
		/// </summary>
		public static ValteMex.InformationService.InformationServiceClient.InformationServiceConnection CreateConnectionForUserV3(string targetServer, string userName, string password)
		{
			InformationServiceConnection informationServiceConnection = new InformationServiceConnection(InformationServiceConnectionProvider.CreateProxyForUserV3(targetServer, userName, password), true);
			DbConnection dbConnection = informationServiceConnection;
			dbConnection.Open();
			return informationServiceConnection;
		}

		public static InfoServiceProxy CreateProxyForCertificateV3(string targetServer, string bindingConfigurationName)
		{
			// Takes the transfer mode from the client settings singleton instead of from a
			// parameter.
			return InformationServiceConnectionProvider.CreateProxyForCertificateV3(targetServer, bindingConfigurationName, SwisClientSettings.Instance.TransferMode);
		}

		/// <summary>
		/// Uses the named binding configuration instead of building a binding in code.
		/// </summary>
		private static InfoServiceProxy CreateProxyForCertificateV3(string targetServer, string bindingConfigurationName, WcfTransferMode transferMode)
		{
			return InformationServiceConnectionProvider.CreateProxyForCertificateByUri(string.Format(InformationServiceConnectionProvider.GetCertificateV3EndpointTemplate(transferMode), targetServer, InformationServiceConnectionProvider.SwisConnectionPort), bindingConfigurationName, transferMode);
		}

		public static InfoServiceProxy CreateProxyForCertificateV3(string targetServer)
		{
			return InformationServiceConnectionProvider.CreateProxyForCertificateV3(targetServer, SwisClientSettings.Instance.TransferMode);
		}

		private static InfoServiceProxy CreateProxyForCertificateV3(string targetServer, WcfTransferMode transferMode)
		{
			return InformationServiceConnectionProvider.CreateProxyForCertificateByUri(string.Format(InformationServiceConnectionProvider.GetCertificateV3EndpointTemplate(transferMode), targetServer, InformationServiceConnectionProvider.SwisConnectionPort), transferMode);
		}

		/// <summary>
		/// Only Streamed and Buffered are accepted; any other value throws
		/// InvalidOperationException. In both templates {0} is the server and {1} is the port.
		/// </summary>
		private static string GetCertificateV3EndpointTemplate(WcfTransferMode transferMode)
		{
			if (transferMode == WcfTransferMode.Streamed)
			{
				return "net.tcp://{0}:{1}/ValteMex/InformationService/v3/Orion/Streamed/certificate";
			}
			if (transferMode != WcfTransferMode.Buffered)
			{
				throw new InvalidOperationException(string.Format("Unsupported transfer mode {0}", transferMode));
			}
			return "net.tcp://{0}:{1}/ValteMex/InformationService/v3/Orion/certificate";
		}

		/// <summary>
		/// The public by-URI overloads always use Buffered, whatever the client settings say.
		/// </summary>
		public static InfoServiceProxy CreateProxyForCertificateByUri(string uri, string bindingConfigurationName)
		{
			return InformationServiceConnectionProvider.CreateProxyForCertificateByUri(uri, bindingConfigurationName, WcfTransferMode.Buffered);
		}

		/// <summary>
		/// The binding comes from the named configuration. Only Streamed overrides its transfer
		/// mode; for Buffered, the configured mode stays in force.
		/// </summary>
		private static InfoServiceProxy CreateProxyForCertificateByUri(string uri, string bindingConfigurationName, WcfTransferMode transferMode)
		{
			NetTcpBinding netTcpBinding = new NetTcpBinding(bindingConfigurationName);
			if (transferMode == WcfTransferMode.Streamed)
			{
				netTcpBinding.TransferMode = TransferMode.Streamed;
			}
			ServiceCredentials credentials = new InformationServiceConnectionProvider.MyCertificateCredential("ValteMex-Orion", StoreLocation.LocalMachine, StoreName.My);
			return new OrionInfoServiceProxy(new Uri(uri), netTcpBinding, credentials);
		}

		public static InfoServiceProxy CreateProxyForCertificateByUri(string uri)
		{
			return InformationServiceConnectionProvider.CreateProxyForCertificateByUri(uri, WcfTransferMode.Buffered);
		}

		/// <summary>
		/// The binding is built in code with transport security and client certificate
		/// authentication, and the same int.MaxValue limits as the user-name binding.
		/// </summary>
		private static InfoServiceProxy CreateProxyForCertificateByUri(string uri, WcfTransferMode transferMode)
		{
			NetTcpBinding binding = new NetTcpBinding(SecurityMode.Transport)
			{
				MaxReceivedMessageSize = 2147483647L,
				MaxBufferSize = int.MaxValue,
				Security = 
				{
					Mode = SecurityMode.Transport, 
					Transport = 
					{
						ClientCredentialType = TcpClientCredentialType.Certificate
					}
				}, 
				ReaderQuotas = 
				{
					MaxArrayLength = int.MaxValue,
					MaxStringContentLength = int.MaxValue
				}
			};
			if (transferMode == WcfTransferMode.Streamed)
			{
				binding.TransferMode = TransferMode.Streamed;
			}
			ServiceCredentials credentials = new InformationServiceConnectionProvider.MyCertificateCredential("ValteMex-Orion", StoreLocation.LocalMachine, StoreName.My);
			return new OrionInfoServiceProxy(new Uri(uri), binding, credentials);
		}

		/// <summary>
		/// Always uses buffered transfer and ignores the client settings. If Open fails, the
		/// connection is disposed before the exception is rethrown, so no half-open connection is
		/// left behind.
		/// </summary>
		public static ValteMex.InformationService.InformationServiceClient.InformationServiceConnection CreateConnectionForCertificateV3(string targetServer)
		{
			InformationServiceConnection informationServiceConnection = new InformationServiceConnection(InformationServiceConnectionProvider.CreateProxyForCertificateV3(targetServer, WcfTransferMode.Buffered), true);
			try
			{
				DbConnection dbConnection = informationServiceConnection;
				dbConnection.Open();
			}
			catch (Exception)
			{
				informationServiceConnection.Dispose();
				throw;
			}
			return informationServiceConnection;
		}

		/// <summary>
		/// Looks up the main host in the database on every call; the name is not cached.
		/// </summary>
		public static ValteMex.InformationService.InformationServiceClient.InformationServiceConnection CreateConnectionForUserToMainHostV3(string userName, string password)
		{
			return InformationServiceConnectionProvider.CreateConnectionForUserV3(InformationServiceConnectionProvider.GetMainHostServerName(), userName, password);
		}

		public static ValteMex.InformationService.InformationServiceClient.InformationServiceConnection CreateSystemConnectionToMainHostV3()
		{
			string mainHostServerName = InformationServiceConnectionProvider.GetMainHostServerName();
			ValteMex.InformationService.InformationServiceClient.InformationServiceConnection result;
			try
			{
				result = InformationServiceConnectionProvider.CreateConnectionForCertificateV3(mainHostServerName);
			}
			catch (Exception ex)
			{
				InformationServiceConnectionProvider._log.Warn("Connection via certificate could not be created.", ex);
				throw;
			}
			return result;
		}

		/// <summary>
		/// Returns true only if a certificate connection to the main host opens. That connection is
		/// disposed at once. Any exception, including a failed main-host lookup, is logged and
		/// turns into false.
		/// </summary>
		public static bool CanReachMainInformationServiceV3()
		{
			bool result = false;
			try
			{
				using (ValteMex.InformationService.InformationServiceClient.InformationServiceConnection informationServiceConnection = InformationServiceConnectionProvider.CreateSystemConnectionToMainHostV3())
				{
					result = (informationServiceConnection != null);
				}
			}
			catch (Exception ex)
			{
				InformationServiceConnectionProvider._log.Error(ex);
			}
			return result;
		}

		/// <summary>
		/// Same check as the overload above, but also hands back the exception: null on success, or
		/// the caught exception on failure.
		/// </summary>
		public static bool CanReachMainInformationServiceV3(out Exception exception)
		{
			bool result = false;
			try
			{
				using (ValteMex.InformationService.InformationServiceClient.InformationServiceConnection informationServiceConnection = InformationServiceConnectionProvider.CreateSystemConnectionToMainHostV3())
				{
					result = (informationServiceConnection != null);
					exception = null;
				}
			}
			catch (Exception ex)
			{
				InformationServiceConnectionProvider._log.Error(ex);
				exception = ex;
			}
			return result;
		}

		/// <summary>
		/// Reads the server name of the 'Primary' engine with the latest KeepAlive. The transaction
		/// scope is suppressed, so the read runs outside any ambient transaction. NOLOCK lets it
		/// read without waiting on locks.
		/// </summary>
		public static string GetMainHostServerName()
		{
			string text = "SELECT TOP 1 ServerName FROM dbo.Engines WITH (NOLOCK) WHERE ServerType = 'Primary' ORDER BY KeepAlive DESC";
			using (new TransactionScope(TransactionScopeOption.Suppress))
			{
				using (SqlCommand textCommand = SqlHelper.GetTextCommand(text))
				{
					using (IDataReader dataReader = SqlHelper.ExecuteReader(textCommand))
					{
						// Returns on the first row, so this loop acts as an if. When there are no
						// rows, control falls through to the throw below.
						while (dataReader.Read())
						{
							return DatabaseFunctions.GetString(dataReader, 0);
						}
					}
				}
			}
			throw new InvalidOperationException("Unable to find a main host server.");
		}

		public static IndicationReporterProxy CreateReporterV3()
		{
			return InformationServiceConnectionProvider.CreateReporterV3("localhost");
		}

		/// <summary>
		/// Rejects null and empty server names before the MSMQ queue URI is built. The client
		/// certificate comes from the cached local certificate.
		/// </summary>
		public static IndicationReporterProxy CreateReporterV3(string targetServer)
		{
			if (string.IsNullOrEmpty(targetServer))
			{
				throw new ArgumentException("targetServer must be specified");
			}
			Uri uri = new Uri(string.Format("net.msmq://{0}/private/ValteMex/InformationService/Orion/IndicationReporter/ssl", targetServer));
			X509Certificate2 certificate = InformationServiceConnectionProvider.GetCertificate();
			return IndicationReporterProxy.CreateForCertificate(uri, certificate);
		}

		public static IndicationPublisherProxy CreatePublisherV3(string targetServer)
		{
			if (string.IsNullOrEmpty(targetServer))
			{
				throw new ArgumentException("targetServer must be specified");
			}
			Uri uri = new Uri(string.Format("net.msmq://{0}/private/ValteMex/InformationService/Orion/IndicationPublisher/ssl", targetServer));
			X509Certificate2 certificate = InformationServiceConnectionProvider.GetCertificate();
			return new IndicationPublisherProxy(uri, certificate);
		}

		public static IndicationReporterProxy CreateReporterToMainHostV3()
		{
			return InformationServiceConnectionProvider.CreateReporterV3(InformationServiceConnectionProvider.GetMainHostServerName());
		}

		public static IndicationPublisherProxy CreatePublisherToMainHostV3()
		{
			// A configured URL takes priority. That path skips both the database lookup and the
			// certificate, and uses the single-URI publisher constructor.
			if (InformationServiceConnectionProvider.PublisherToMainHostV3Url != null)
			{
				return new IndicationPublisherProxy(new Uri(InformationServiceConnectionProvider.PublisherToMainHostV3Url));
			}
			return InformationServiceConnectionProvider.CreatePublisherV3(InformationServiceConnectionProvider.GetMainHostServerName());
		}

		/// <summary>
		/// The first call loads the certificate; later calls return the cached instance.
		/// </summary>
		public static X509Certificate2 GetCertificate()
		{
			return InformationServiceConnectionProvider._orionCertificate2.Value;
		}

		/// <summary>
		/// Searches LocalMachine\My by subject DN without a validity filter, so expired
		/// certificates also match. OpenExistingOnly throws if the store does not exist. Single
		/// throws if there is no match or more than one.
		/// </summary>
		private static X509Certificate2 GetCertificateFromSystem()
		{
			X509Store x509Store = new X509Store(StoreName.My, StoreLocation.LocalMachine);
			X509Certificate2 result;
			x509Store.Open(OpenFlags.OpenExistingOnly);
			result = x509Store.Certificates.Find(X509FindType.FindBySubjectDistinguishedName, "CN=ValteMex-Orion", false).Cast<X509Certificate2>().Single<X509Certificate2>();
			x509Store.Close();
			return result;
		}

		private static readonly Log _log = new Log();

		/// <summary>
		/// With PublicationOnly, threads racing on the first access may each run the loader, but
		/// only one result is kept. Exceptions are not cached, so a failed load is tried again on
		/// the next call.
		/// </summary>
		private static Lazy<X509Certificate2> _orionCertificate2 = new Lazy<X509Certificate2>(() => InformationServiceConnectionProvider.GetCertificateFromSystem(), LazyThreadSafetyMode.PublicationOnly);

		/// <summary>
		/// Substituted as {1} in every net.tcp endpoint template; set it before creating proxies to
		/// use another port.
		/// </summary>
		public static int SwisConnectionPort { get; set; } = 17777;

		/// <summary>
		/// Leaving this null makes CreatePublisherToMainHostV3 look up the main host and use
		/// certificate authentication.
		/// </summary>
		public static string PublisherToMainHostV3Url { get; set; } = null;

		/// <summary>
		/// Adds server-certificate checking to the base client-certificate credential. The base
		/// settings are applied first, and then the validation mode is switched to Custom with
		/// CustomCertificateValidator.
		/// </summary>
		private class MyCertificateCredential : CertificateCredential
		{
			public MyCertificateCredential(string subjectName, StoreLocation storeLocation, StoreName storeName) : base(subjectName, storeLocation, storeName)
			{
			}

			public override void ApplyTo(ChannelFactory channelFactory)
			{
				base.ApplyTo(channelFactory);
				channelFactory.Credentials.ServiceCertificate.Authentication.CertificateValidationMode = System.ServiceModel.Security.X509CertificateValidationMode.Custom;
				channelFactory.Credentials.ServiceCertificate.Authentication.CustomCertificateValidator = new InformationServiceConnectionProvider.CustomCertificateValidator();
			}
		}

		private class CustomCertificateValidator : System.IdentityModel.Selectors.X509CertificateValidator
		{
			/// <summary>
			/// Only opens and closes a log block; the constructor sets no state.
			/// </summary>
			public CustomCertificateValidator()
			{
				using (log.Block())
				{
				}
			}

			/// <summary>
			/// A certificate whose thumbprint matches the local certificate's (compared
			/// case-insensitively) is accepted without a chain check. Any other certificate must
			/// pass ChainTrust, which throws on failure, so the trace line is reached only for
			/// accepted certificates. Fetching the local certificate can itself throw if it cannot
			/// be loaded.
			/// </summary>
			public override void Validate(X509Certificate2 certificate)
			{
				if (!string.Equals(certificate.Thumbprint, InformationServiceConnectionProvider.GetCertificate().Thumbprint, StringComparison.OrdinalIgnoreCase))
				{
					System.IdentityModel.Selectors.X509CertificateValidator.ChainTrust.Validate(certificate);
				}
				InformationServiceConnectionProvider.CustomCertificateValidator.log.TraceFormat("Allowing certificate {0}", new object[]
				{
					certificate
				});
			}

			private static readonly Log log = new Log();
		}
	}
}
