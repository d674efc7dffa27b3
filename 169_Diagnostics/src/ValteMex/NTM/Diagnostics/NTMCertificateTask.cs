/*
 * Checks the revocation status of installed certificates whose issuer name contains a fixed text,
 * and packs the results as a CSV into the diagnostics zip. Run scans the current-user store and
 * then the local-machine store. It builds each matching certificate's chain with online revocation
 * checks and appends records to crlRecords. During the scans it also hooks the process-wide server
 * certificate callback, so certificates met in TLS handshakes are checked and recorded too. The
 * records are then written under a header to a temp file, zipped under the configured name, and
 * the temp file is deleted.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Xml;

using ValteMex.Logging;

using ICSharpCode.SharpZipLib.Zip;

using ValteMex.Diagnostics;
using ValteMex.Diags.Extensions.Common;
using Task = ValteMex.Diagnostics.Task;

namespace ValteMex.NTM.Diagnostics
{
	internal class NTMCertificateTask : Task
	{
        /// <summary>
        /// Builds the task itself: the plug-in container creates public tasks only.
        /// </summary>
        public class TaskMetadata : ITaskMetadata
        {
            /// <summary>
            /// Registers the task under the machine-definitions extension, keyed by the class name.
            /// </summary>
            public IEnumerable<TaskServiceKey> PluginKeys
                => new[] { new TaskServiceKey(FileExtensionSettings.MachineDefinitionsExtension, nameof(NTMCertificateTask)) };

            public Diags.Extensions.Common.Task CreateTask(XmlNode node)
            {
                return new NTMCertificateTask(node);
            }
        }
        private static readonly Log log = new Log();
        private string description;
        private string outputFile;
        /// <summary>
        /// Matched case-insensitively as a substring of each certificate's Issuer; certificates
        /// that don't match are only traced, never checked.
        /// </summary>
        private static string issuer = "valtemex";
        /// <summary>
        /// Filled by ValidateCert from both store scans and from any handshake callbacks; this
        /// class only adds to it.
        /// </summary>
        private List<CertificateCheckInfo> crlRecords = new List<CertificateCheckInfo>();

        public NTMCertificateTask(XmlNode node)
        {
            description = GetAttribute(node, "Description", false);
            outputFile = GetAttribute(node, "OutputFile", false);
        }

        public override string Description
        {
            get
            {
                return description;
            }
        }

        /// <summary>
        /// Holds one CSV row: the certificate text, a chain status name and that status's
        /// description.
        /// </summary>
        class CertificateCheckInfo
        {
            public string CertificateName
            {
                get;
                set;
            }
            public string CertificateErrorStatus
            {
                get;
                set;
            }
            public string CertificateErrorStatusInfo
            {
                get;
                set;
            }

            public CertificateCheckInfo(string cn, string es, string esi)
            {
                this.CertificateName = cn;
                this.CertificateErrorStatus = es;
                this.CertificateErrorStatusInfo = esi;  
            }

            /// <summary>
            /// Produces one record under the "Certificate,Status,Value" header; a field holding a
            /// comma, quote or line break is quoted. Null or empty fields become empty columns, so
            /// ("CN=A", "Revoked", null) gives "CN=A,Revoked,".
            /// </summary>
            public override string ToString()
            {
                StringBuilder sb = new StringBuilder();


                if (string.IsNullOrEmpty(this.CertificateName))
                {
                    sb.Append(string.Empty);
                }
                else
                {
                    sb.Append(CsvField(CertificateName));
                }
                // Separators are always written, so every row has three columns even when all
                // fields are empty.
                sb.Append(",");

                if (string.IsNullOrEmpty(this.CertificateErrorStatus))
                {
                    sb.Append(string.Empty);
                }
                else
                {
                    sb.Append(CsvField(CertificateErrorStatus));
                }
                sb.Append(",");
                if (string.IsNullOrEmpty(this.CertificateErrorStatusInfo))
                {
                    sb.Append(string.Empty);
                }
                else
                {
                    sb.Append(CsvField(CertificateErrorStatusInfo));
                }
                return sb.ToString();
            }

            /// <summary>
            /// Quotes a field only when it needs it and doubles any inner quote, so a,"b" becomes
            /// "a,""b""".
            /// </summary>
            private static string CsvField(string value)
            {
                if (value.IndexOfAny(new char[] { ',', '"', '\r', '\n' }) < 0)
                {
                    return value;
                }
                return "\"" + value.Replace("\"", "\"\"") + "\"";
            }
        }
        

        /// <summary>
        /// The callback is removed in finally so the global hook never outlives the scan. A scan
        /// failure is not caught here, so Run exits and no CSV is written.
        /// </summary>
        public override void Run(ZipOutputStream zipStream, IDictionary<string, string> dupWatcher)
        {
            ServicePointManager.ServerCertificateValidationCallback += RemoteCertificateValidate;

            try
            {
                CheckCerts(StoreLocation.CurrentUser);
                CheckCerts(StoreLocation.LocalMachine);
            }
            finally
            {
                ServicePointManager.ServerCertificateValidationCallback -= RemoteCertificateValidate;
            }
            // GetTempFileName creates an empty file, and OpenOrCreate reopens it for writing from
            // the start.
            string tempFile = System.IO.Path.GetTempFileName();
            try
            {
                using (StreamWriter writer = new StreamWriter(System.IO.File.Open(tempFile, FileMode.OpenOrCreate), Encoding.UTF8))
                {
                    writer.WriteLine("Certificate,Status,Value");
                    foreach (CertificateCheckInfo infos in crlRecords)
                    {
                        // WriteLine(object) calls CertificateCheckInfo.ToString, producing the
                        // quoted CSV row.
                        writer.WriteLine(infos);
                    }
                }
                this.AddFileToZip(tempFile, this.outputFile, zipStream);
            }
            catch (Exception ex)
            {
                log.Error("Failed to check Certificate revocation list on our certificates.", ex);
            }
            finally
            {
                // A failed delete of the temp file is ignored, so it cannot replace the outcome
                // logged above.
                try
                {
                    File.Delete(tempFile);
                }
                catch { }
            }
        }

        /// <summary>
        /// This X509Store constructor opens the personal ("My") store at the given location,
        /// read-only. It is closed in finally even when enumeration throws.
        /// </summary>
        internal void CheckCerts(StoreLocation location)
        {
            X509Store store = new X509Store(location);
            try
            {
                log.TraceFormat("Loading certificates in location: {0}", location.ToString());
                store.Open(OpenFlags.ReadOnly);
                foreach (X509Certificate2 cert in store.Certificates)
                {
                    log.TraceFormat("Found certificate {0}", cert.ToString());
                    if (cert.Issuer.IndexOf(issuer, StringComparison.OrdinalIgnoreCase) >= 0)
                    {
                        ValidateCert(cert);
                    }
                }
            }
            finally
            {
                if (store != null)
                {
                    store.Close();
                }
            }
        }

        /// <summary>
        /// Checks revocation online for every certificate in the chain, waiting up to 15 seconds
        /// per retrieval, with no verification errors ignored. The return value of Build is not
        /// used; the result comes only from ChainStatus. Each status adds one record and the method
        /// returns false. A chain with two statuses, such as RevocationStatusUnknown and
        /// OfflineRevocation, gives two rows. An empty status list adds a single success row and
        /// returns true.
        /// </summary>
        internal bool ValidateCert(X509Certificate2 cert)
        {
            X509Chain chain = new X509Chain();
            chain.ChainPolicy.RevocationFlag = X509RevocationFlag.EntireChain;
            chain.ChainPolicy.RevocationMode = X509RevocationMode.Online;
            chain.ChainPolicy.UrlRetrievalTimeout = new TimeSpan(0, 0, 15);
            chain.ChainPolicy.VerificationFlags = X509VerificationFlags.NoFlag;
            chain.Build(cert);
            if (chain.ChainStatus.Length != 0)
            {
                log.InfoFormat(string.Format("Certificate's {0} - CRL check failed ", cert.ToString()));
                foreach (X509ChainStatus chainStatus in chain.ChainStatus)
                {
                    log.InfoFormat(string.Format("{0} - {1}", chainStatus.Status.ToString(), chainStatus.StatusInformation.ToString()));
                    this.crlRecords.Add(new CertificateCheckInfo(cert.ToString(), chainStatus.Status.ToString(), chainStatus.StatusInformation.ToString()));
                }
                return false;
            }
            this.crlRecords.Add(new CertificateCheckInfo(cert.ToString(), "Chain test finished", "No errors"));
            return true;
        }
        /// <summary>
        /// Records the server certificate's chain check as a side effect. Acceptance still depends
        /// only on SslPolicyErrors, never on ValidateCert's result.
        /// </summary>
        private bool RemoteCertificateValidate(object sender, X509Certificate cert, X509Chain chain, SslPolicyErrors error)
        {
            if (cert != null)
            {
                this.ValidateCert(new X509Certificate2(cert));
            }
            return error == SslPolicyErrors.None;
        }
		
	}
}
