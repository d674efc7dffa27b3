/*
 * Signs files with Authenticode, and produces and checks signatures for JSON documents. Files are
 * signed either through a remote signing service over HTTP, when environment variables read once
 * in the constructor enable it, or locally with a certificate through the PowerShell
 * Set-AuthenticodeSignature cmdlet. A JSON signature is the Base64 hash of the serialized data,
 * placed in a small PowerShell data file that is itself Authenticode-signed. Validation verifies
 * that file, imports its hash and compares it with a fresh hash of the JSON whose signature field
 * is blanked. PowerShell calls go through the injected service, and temporary files come from the
 * injected temp-file service under one shared subdirectory.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IdentityModel.Selectors;
using System.IdentityModel.Tokens;
using System.Linq;
using System.Management.Automation;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Runtime.Serialization;
using System.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

using ValteMex.Administration.ProductCatalog.Model.JsonConverters;
using ValteMex.ReleaseManagement.Model.Services;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ValteMex.ReleaseManagement.Model.Security {

    /// <summary>
    /// The HTTP client and the remote-signing settings are built once per instance, so environment
    /// changes after construction do not reach CodeSign; GetAllowUnsigned, by contrast, rereads the
    /// environment on each call.
    /// </summary>
    public class AuthentiCodeService : IAuthentiCodeService {
        /// <summary>
        /// Writes UTF-8 without a byte order mark and throws on invalid bytes instead of
        /// substituting them, so hashed output has no BOM prefix and malformed input in
        /// GetRequestStatus or GetJsonContent fails.
        /// </summary>
        private readonly UTF8Encoding utf8 = new UTF8Encoding(false, true);
        /// <summary>
        /// The streaming context carries ToUpercaseConverter.Enabled as its context object, so
        /// converters used by signatureSerializer can read it while GetJsonSignature serializes a
        /// model.
        /// </summary>
        private readonly JsonSerializerSettings jsonSettings = new JsonSerializerSettings() {
            Context = new StreamingContext(StreamingContextStates.All, ToUpercaseConverter.Enabled)
        };

        private readonly ILoggerAdapter log;
        private readonly IPowerShellService powerShell;
        private readonly ITempFileService tempFiles;

        /// <summary>
        /// Relative subdirectory passed to the temp-file service; the temporary files and the .psd1
        /// files derived from them all live under it.
        /// </summary>
        private const string TempDir = "ValteMex\\SWA\\";

        private readonly HttpClient signPathClient;
        private readonly SignPathConfig signPathConfig;
        private readonly JsonSerializer signatureSerializer;

        /// <summary>
        /// Resolves through the nested Static class, so the default instance is built on first
        /// access rather than when this type loads.
        /// </summary>
        [Obsolete("use CreateWithLogger(ILoggerFactory)")]
        public static IAuthentiCodeService DefaultInstance { get { return Static.Instance; } }

        public AuthentiCodeService(ILoggerFactory log, IPowerShellService powerShell, ITempFileService tempFiles) {
            if (log == null) throw new ArgumentNullException("log");
            if (powerShell == null) throw new ArgumentNullException("powerShell");
            if (tempFiles == null) throw new ArgumentNullException("tempFiles");
            this.powerShell = powerShell;
            this.tempFiles = tempFiles;

            this.log = log.GetLogger<AuthentiCodeService>();
            signatureSerializer = JsonSerializer.Create(jsonSettings);
            // log is assigned above because CreateSignPathClient logs, and any failure it rethrows
            // makes the constructor fail.
            signPathClient = CreateSignPathClient(out signPathConfig);
        }

        /// <summary>
        /// Reads the base address, the encrypted configuration, the timeout, the artifact slug, the
        /// description and the enabled flag from environment variables, then returns a client whose
        /// timeout matches the one stored in the settings.
        /// </summary>
        private HttpClient CreateSignPathClient(out SignPathConfig signingConfig) {
            try {
                // An absent or relative SignPathBaseAddress falls back to the built-in base
                // address; a base without a trailing slash loses its last segment when the request
                // URI is combined below.
                if (!Uri.TryCreate(Environment.GetEnvironmentVariable("SignPathBaseAddress"), UriKind.Absolute, out Uri baseAddr)) {
                    baseAddr = new Uri("https://app.signpath.io/api/v1/", UriKind.Absolute);
                }

                var sp = new SignPath();
                string token = null;
                var configuration = Environment.GetEnvironmentVariable("SignPathConfiguration");

                if (!string.IsNullOrEmpty(configuration)) {
                    log.Info("SignPathConfiguration provided.");
                    // The variable holds CMS-encrypted content that Unprotect-CmsMessage decrypts;
                    // the first returned string is parsed as JSON shaped like SignPathSettings. An
                    // empty result or JSON without a SignPath member makes the following lines
                    // throw, which the catch logs and rethrows.
                    var decodedConfig = powerShell.Invoke<string>("Unprotect-CmsMessage", new Hashtable { { "Content", configuration } });
                    var settings = JsonConvert.DeserializeObject<SignPathSettings>(decodedConfig[0]);
                    sp = settings.SignPath;
                    token = sp.OrganizationId;
                }

                // Without an organization id from the configuration, a fixed default is used so
                // the request URI can still be formed.
                if (string.IsNullOrWhiteSpace(token)) {
                    token = "00000000-0000-0000-0000-000000000000";
                    log.Info("OrganizationId was not provided, using default one.");
                }

                var timeoutString = Environment.GetEnvironmentVariable("SignPathServiceTimeout");

                var minTimeout = TimeSpan.FromSeconds(1);
                var maxTimeout = TimeSpan.FromMilliseconds(int.MaxValue);

                const NumberStyles integerStyles = NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite;

                TimeSpan timeout;
                // SignPathServiceTimeout is read first as whole seconds and then as a TimeSpan
                // string, and otherwise defaults to 15 minutes; for example "90" gives 90 seconds
                // and "00:05:00" gives five minutes.
                if (uint.TryParse(timeoutString, integerStyles, CultureInfo.InvariantCulture, out uint timeoutSeconds)) {
                    timeout = TimeSpan.FromSeconds(timeoutSeconds);
                } else if (!TimeSpan.TryParse(timeoutString, CultureInfo.InvariantCulture, out timeout)) {
                    timeout = TimeSpan.FromMinutes(15);
                }

                // Values under one second, such as "0", or over int.MaxValue milliseconds (about
                // 24.8 days) also become 15 minutes; the upper bound keeps the millisecond cast
                // for ConnectionLeaseTimeout within int range.
                if (timeout < minTimeout || timeout > maxTimeout) {
                    timeout = TimeSpan.FromMinutes(15);
                }

                // Resolved against the base: with a base ending in /api/v1/ and id abc, the result
                // ends in /api/v1/abc/SigningRequests. This URI is both the POST target and the
                // key for the connection settings below.
                var servicePointId = new Uri(baseAddr, token + "/SigningRequests");
                var servicePoint = ServicePointManager.FindServicePoint(servicePointId);
                // Pooled connections to that endpoint get a lease as long as the service timeout,
                // expressed in milliseconds.
                servicePoint.ConnectionLeaseTimeout = (int)timeout.TotalMilliseconds;

                var client = new HttpClient {
                    Timeout = timeout
                };

                // Missing slugs and token become empty strings, so the form parts and bearer
                // header never receive null. Enabled is true only when SignPathEnabled parses as
                // boolean true, so an absent or malformed value keeps local certificate signing.
                signingConfig = new SignPathConfig {
                    SignPathUri = servicePointId.ToString(),
                    OrganizationId = token,
                    ProjectSlug = sp.ProjectSlug ?? "",
                    SigningPolicySlug = sp.SigningPolicy ?? "",
                    ArtifactConfigurationSlug = Environment.GetEnvironmentVariable("SignPathArtifactConfigurationSlug") ?? "PS_Files",
                    Description = Environment.GetEnvironmentVariable("SignPathDescription") ?? (GetType().Name),
                    AuthorizationToken = sp.CiToken ?? "",
                    Enabled = bool.TryParse(Environment.GetEnvironmentVariable("SignPathEnabled"), out bool enabled) && enabled,
                    ServiceTimeout = timeout
                };

                return client;
            } catch (Exception ex) {
                log.Error($"It was not possible to create a SignPath client, please contact TeamCity administrators. Exception: {ex}");
                throw;
            }
        }

        /// <summary>
        /// Shape of the decrypted configuration JSON: one SignPath object holding the organization
        /// id, project, signing policy and CI token.
        /// </summary>
        private class SignPathSettings {
            public SignPath SignPath { get; set; }
        }

        private class SignPath {
            public string OrganizationId {get;set;}
            public string ProjectSlug { get; set; }
            public string SigningPolicy { get; set; }
            public string CiToken { get; set; }
        }

        /// <summary>
        /// Settings used by every remote signing call. AuthorizationToken is excluded from JSON and
        /// data-contract serialization and is left out of ToString, whose text CodeSign writes to
        /// the log.
        /// </summary>
        private sealed class SignPathConfig {
            public bool Enabled { get; set; }
            public string SignPathUri { get; set; }
            public string OrganizationId { get; set; }
            public string ProjectSlug { get; set; }
            public string SigningPolicySlug { get; set; }
            public string ArtifactConfigurationSlug { get; set; }
            public string Description { get; set; }
            public TimeSpan ServiceTimeout { get; set; }

            [IgnoreDataMember]
            [JsonIgnore]
            public string AuthorizationToken { get; set; }

            /// <summary>
            /// Lists the settings one per line with four-space indentation; null strings print as
            /// null, and double quotes in Description become single quotes before it is quoted, so
            /// the quoting stays balanced.
            /// </summary>
            public override string ToString() {
                var sb = new StringBuilder(GetType().Name);
                sb.Append("{").AppendLine().Append("    ").Append(nameof(Enabled)).Append(": ").Append(this.Enabled).Append(", ");
                sb.AppendLine().Append("    ").Append(nameof(SignPathUri)).Append(": ").Append(this.SignPathUri.Quoted('"') ?? "null").Append(", ");
                sb.AppendLine().Append("    ").Append(nameof(OrganizationId)).Append(": ").Append(this.OrganizationId ?? "null").Append(", ");
                sb.AppendLine().Append("    ").Append(nameof(ProjectSlug)).Append(": ").Append(this.ProjectSlug ?? "null").Append(", ");
                sb.AppendLine().Append("    ").Append(nameof(SigningPolicySlug)).Append(": ").Append(this.SigningPolicySlug ?? "null").Append(", ");
                sb.AppendLine().Append("    ").Append(nameof(ArtifactConfigurationSlug)).Append(": ").Append(this.ArtifactConfigurationSlug ?? "null").Append(", ");
                sb.AppendLine().Append("    ").Append(nameof(Description)).Append(": ").Append(this.Description?.Replace('"', '\'').Quoted('"') ?? "null").Append(", ");
                sb.AppendLine().Append("    ").Append(nameof(ServiceTimeout)).Append(": ").Append(this.ServiceTimeout.ToString("g", CultureInfo.InvariantCulture)).Append(", ");
                sb.AppendLine().Append("}");
                return sb.ToString();
            }

            private string AppendAuthorizationTokenHash() {
                try {
                    const int hashIterations = 10000;
                    const int keyLength = 24;
                    const int saltLength = 24;

                    using (var pbkdf2 = new Rfc2898DeriveBytes(AuthorizationToken, saltLength, hashIterations, HashAlgorithmName.SHA256)) {
                        var key = pbkdf2.GetBytes(keyLength);
                        var salt = pbkdf2.Salt;
                        var keyHash = Convert.ToBase64String(key);
                        var saltBase64 = Convert.ToBase64String(salt);
                        return $"#sha256#{hashIterations:D}:{saltBase64}:{keyHash}";
                    }
                } catch (Exception ex) {
                    return "#ERROR:" + ex.GetType().FullName;
                }
            }
        }

        /// <summary>
        /// Holds the shared default instance; the static constructor builds it with a trace logger
        /// the first time Instance is read.
        /// </summary>
        protected static class Static {
            public static readonly IAuthentiCodeService Instance;

            static Static() {
                Instance = CreateWithLogger(new TraceLoggerFactory());
            }
        }

        /// <summary>
        /// Wires the concrete PowerShell and temp-file services; the constructor reads the
        /// remote-signing environment immediately.
        /// </summary>
        public static IAuthentiCodeService CreateWithLogger(ILoggerFactory loggerFactory) =>
            new AuthentiCodeService(loggerFactory, new PowerShellService(), new TempFileService());

        public static IAuthentiCodeService CreateWithConsoleLogger() =>
            CreateWithLogger(new ConsoleLoggerFactory());

        /// <summary>
        /// Every JSON hash in this class comes from here, so it is SHA-512 unless a subclass
        /// overrides it, which changes both produced and expected hashes. The CNG implementation is
        /// tried first, and the CryptoAPI one is used where CNG is not supported.
        /// </summary>
        public virtual HashAlgorithm CreateHashAlgorithm() {
            try {
                return new SHA512Cng();
            } catch (PlatformNotSupportedException) {
                return new SHA512CryptoServiceProvider();
            }
        }

        /// <summary>
        /// Signs the file in place. A null config becomes a default one; the working config layers
        /// environment values and defaults onto a copy, and its AllowUnsigned decides whether a
        /// signing failure is only warned about or rethrown.
        /// </summary>
        public virtual void CodeSign(FileInfo file, CodeSigningConfig config = null) {
            if (config == null) config = new CodeSigningConfig();
            var signConfig = config.Copy().AddEnvironment().AddDefaults();

            if (signPathConfig.Enabled) {
                log.Info($"Sign '{file}' using {signPathConfig} ...");
                try {
                    // Blocks on the async remote flow; GetAwaiter().GetResult() rethrows the
                    // original exception rather than an AggregateException.
                    CodeSignPath(file).GetAwaiter().GetResult();
                    log.Info($"'File '{file}' signed successfully");
                } catch (Exception ex) {
                    log.Warn($"CodeSign failed => {ex}");
                    if (!signConfig.AllowUnsigned) throw;
                }
            } else {
                try {
                    // The certificate carries an ephemeral private key and is disposed as soon as
                    // signing ends.
                    using (var certificate = GetSigningCertificate(signConfig)) {
                        log.Info($"Sign '{file}' using {certificate} ...");

                        try {
                            var result = CodeSignFile(file, certificate, signConfig);
                            log.Info(string.Join("\r\n", result));
                        } catch (Exception ex) when (signConfig.TimestampServer != null) {
                            log.Warn($"{signConfig}, re-trying w/o Timestamp, {ex}");
                            signConfig.TimestampServer = null;
                            var result = CodeSignFile(file, certificate, signConfig);
                            log.Info(string.Join("\r\n", result));
                        }
                    }
                } catch (Exception ex) {
                    log.Warn($"{signConfig}, {ex}");
                    if (!signConfig.AllowUnsigned) throw;
                }
            }
        }

        /// <summary>
        /// Runs the whole remote flow under one deadline: upload the file, poll the returned
        /// location once a second until the request completes, then write the signed artifact over
        /// the original file. Any HTTP error status, non-completed final status or expired deadline
        /// throws.
        /// </summary>
        private async Task CodeSignPath(FileInfo file) {
            if (file == null) {
                throw new ArgumentNullException(nameof(file));
            }

            using (var cancel = CreateTimeoutCancellationSource()) {
                var location = await PostSigningRequest(file, cancel.Token);
                var status = await GetRequestStatus(location, cancel.Token);

                while (await WaitableStatus(location, status, cancel.Token)) {
                    status = await GetRequestStatus(location, cancel.Token);
                }

                // A completed status must carry signedArtifactLink as an absolute URI; the Uri
                // constructor throws if it is missing or relative.
                var signedArtifactLink = new Uri(status.Value<string>("signedArtifactLink"));

                await GetSignedArtifact(file, signedArtifactLink, cancel.Token);
            }
        }

        private async Task GetSignedArtifact(FileInfo file, Uri artifact, CancellationToken cancel) {
            // The artifact is downloaded fully into a temp file first, so a failed or cancelled
            // download leaves the original file untouched.
            using (var signedFile = tempFiles.GetTempFile(TempDir)) {
                using (var request = new HttpRequestMessage(HttpMethod.Get, artifact)) {
                    AddRequestAuthorization(request);

                    using (var response = (await signPathClient.SendAsync(request, cancel)).EnsureSuccessStatusCode()) {
                        log.Info($"SignPath Artifact OK ({response.StatusCode}) : {response.Content.Headers.ContentLength}");
                        await response.Content.CopyToAsync(signedFile);
                    }
                }

                // FileMode.Create truncates the original before the signed bytes are copied in;
                // the temp stream is rewound first because the download left it at its end.
                using (var original = file.Open(FileMode.Create, FileAccess.Write, FileShare.Read)) {
                    signedFile.Position = 0;
                    await signedFile.CopyToAsync(original);
                    return;
                }
            }
        }

        /// <summary>
        /// Decides whether polling continues: false on Completed, an exception on any other final
        /// status or once the deadline has passed, and otherwise true after a one-second pause. The
        /// pause observes the token, so cancellation during the wait throws as well.
        /// </summary>
        private async Task<bool> WaitableStatus(Uri location, JToken result, CancellationToken cancel) {
            if (location == null) {
                throw new ArgumentNullException(nameof(location));
            }

            if (result == null) {
                throw new InvalidOperationException($"SignPath {location} is null");
            }

            string status = result.Value<string>("status");

            if (status == "Completed") {
                log.Info($"SignPath {location} is {result}");
                return false;
            }

            // A final status other than Completed stops polling with an error that carries the
            // whole status document.
            if (result.Value<bool>("isFinalStatus")) {
                throw new InvalidOperationException($"SignPath {location} is {result}");
            }

            if (cancel.IsCancellationRequested) {
                throw new OperationCanceledException($"SignPath {location} is {result}", cancel);
            }

            log.Info($"SignPath {location} is {status} ...");
            await Task.Delay(1000, cancel);
            return true;
        }

        /// <summary>
        /// Fetches the request's status document and parses it as one JSON token, decoded as strict
        /// UTF-8 whatever charset the response declares.
        /// </summary>
        private async Task<JToken> GetRequestStatus(Uri location, CancellationToken cancel) {
            using (var request = new HttpRequestMessage(HttpMethod.Get, location)) {
                AddRequestAuthorization(request);

                using (var response = (await this.signPathClient.SendAsync(request, cancel)).EnsureSuccessStatusCode()) {
                    log.Info($"SignPath Response OK ({response.StatusCode}) # {response.Content.Headers.ContentType}");

                    using (var reader = new StreamReader(await response.Content.ReadAsStreamAsync(), utf8))
                    using (var json = new JsonTextReader(reader)) {
                        return JToken.ReadFrom(json);
                    }
                }
            }
        }

        /// <summary>
        /// Posts the file as multipart form data together with the project, signing policy,
        /// artifact configuration and description fields, and returns the response's Location
        /// header, which addresses the created signing request.
        /// </summary>
        private async Task<Uri> PostSigningRequest(FileInfo file, CancellationToken cancel) {
            using (var formData = new MultipartFormDataContent()) {
                using (var fileStream = file.Open(FileMode.Open, FileAccess.Read, FileShare.Read))
                using (var request = new HttpRequestMessage(HttpMethod.Post, signPathConfig.SignPathUri)) {
                    request.Content = formData;
                    AddRequestAuthorization(request);

                    var fileContent = new StreamContent(fileStream);
                    fileContent.Headers.ContentType = new MediaTypeHeaderValue("application/octet-stream");
                    formData.Add(fileContent, "Artifact", file.Name);
                    // Part names come from nameof, so renaming these properties changes the form
                    // field names sent to the service.
                    formData.Add(new StringContent(signPathConfig.ProjectSlug), nameof(SignPath.ProjectSlug));
                    formData.Add(new StringContent(signPathConfig.SigningPolicySlug), nameof(SignPathConfig.SigningPolicySlug));
                    formData.Add(new StringContent(signPathConfig.ArtifactConfigurationSlug), "ArtifactConfigurationSlug");
                    formData.Add(new StringContent(signPathConfig.Description), nameof(signPathConfig.Description));
                    log.Info($"SignPath Request Content Length = {fileStream.Length}");

                    using (var response = (await this.signPathClient.SendAsync(request, cancel)).EnsureSuccessStatusCode()) {
                        log.Info($"SignPath Response OK ({response.StatusCode}) @ {response.Headers.Location}");
                        // A relative Location is resolved against the request URI; for example
                        // SigningRequests/42 after posting to .../abc/SigningRequests becomes
                        // .../abc/SigningRequests/42.
                        return response.Headers.Location.IsAbsoluteUri
                            ? response.Headers.Location
                            : new Uri(request.RequestUri, response.Headers.Location);
                    }
                }
            }
        }

        /// <summary>
        /// One token caps the whole post, poll and download sequence, while the client timeout
        /// applies to each request on its own; with the 15-minute default the sequence may run 15
        /// minutes and one second in total.
        /// </summary>
        private CancellationTokenSource CreateTimeoutCancellationSource() {
            // buffer by 1 second to let the client handle the actual timing out
            return new CancellationTokenSource(signPathConfig.ServiceTimeout + TimeSpan.FromSeconds(1));
        }

        /// <summary>
        /// Sends the CI token as a bearer token on each request; when none was configured, the
        /// header carries an empty value.
        /// </summary>
        private void AddRequestAuthorization(HttpRequestMessage request) {
            request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", signPathConfig.AuthorizationToken);
        }

        /// <summary>
        /// Signs in place through Set-AuthenticodeSignature, embedding the certificate chain except
        /// the root; a null TimestampServer leaves the signature without a timestamp. CodeSign logs
        /// the returned strings.
        /// </summary>
        private string[] CodeSignFile(FileInfo file, X509Certificate2 certificate, CodeSigningConfig signConfig) {
            return powerShell.Invoke<string>("Set-AuthenticodeSignature", new Hashtable {
                { "FilePath", file.FullName },
                { "IncludeChain", "NotRoot" },
                { "Certificate", certificate },
                { "TimestampServer", signConfig.TimestampServer },
            });
        }

        /// <summary>
        /// Loads the certificate and its key from the configured data and password, keeping the key
        /// in memory only. Both the user and the machine chains are checked so each result is
        /// logged; failing both only warns, the certificate is still returned and the caller
        /// disposes it.
        /// </summary>
        public virtual X509Certificate2 GetSigningCertificate(CodeSigningConfig config) {
            var certificate = new X509Certificate2(config.Certificate, config.KeyPassword, X509KeyStorageFlags.EphemeralKeySet);
            bool hmValid = ValidateCertificate(certificate, localMachine: false);
            bool lmValid = ValidateCertificate(certificate, localMachine: true);
            if (!(hmValid || lmValid)) {
                log.Warn("Timestamping may not work as the certificate is not considered valid in current context.");
            }
            return certificate;
        }

        /// <summary>
        /// Validates the chain in the chosen store context with revocation checked offline for
        /// every certificate, so only locally cached revocation data counts. A rejected chain logs
        /// a warning and returns false instead of throwing; the logged identity is the
        /// certificate's short text with line breaks turned into commas.
        /// </summary>
        public virtual bool ValidateCertificate(X509Certificate2 certificate, bool localMachine) {
            var chainContext = localMachine ? "Machine Context" : "User Context";
            var certificateThumprint = certificate.ToString(false).Replace("\r\n", ",");
            try {
                X509CertificateValidator.CreateChainTrustValidator(localMachine, new X509ChainPolicy {
                    RevocationMode = X509RevocationMode.Offline,
                    RevocationFlag = X509RevocationFlag.EntireChain
                }).Validate(certificate);

                log.Info($"{chainContext}: {{{certificateThumprint}}} is Valid");
                return true;
            } catch (SecurityTokenException stEx) {
                log.Warn($"{chainContext}: {{{certificateThumprint}}} {stEx.Message}");
                return false;
            } catch (Exception ex) {
                log.Warn($"{chainContext}: {{{certificateThumprint}}} {ex}");
                return false;
            }
        }

        /// <summary>
        /// Serializes the model with signatureSerializer, hashes it, writes the Base64 hash into a
        /// one-entry PowerShell data file and Authenticode-signs that file. The returned string is
        /// the whole signed file including its signature block, which ValidateJsonSignature later
        /// expects in the document's signature field.
        /// </summary>
        public virtual string GetJsonSignature<T>(T jsonDataModel) {
            string signature;
            string signFileName;
            using (var schemaFile = tempFiles.GetTempFile(TempDir)) {
                // The signing file takes the temp file's full name plus .psd1, so it sits in the
                // same temp directory.
                signFileName = schemaFile.FileInfo.FullName + ".psd1";
                // leaveOpen keeps the temp stream usable for hashing after the writer flushes on
                // dispose.
                using (var writer = new StreamWriter(schemaFile, utf8, 4096, true)) {
                    signatureSerializer.Serialize(writer, jsonDataModel);
                }
                schemaFile.Position = 0;
                using (var sha256 = CreateHashAlgorithm()) {
                    signature = Convert.ToBase64String(sha256.ComputeHash(schemaFile), Base64FormattingOptions.None);
                }
            }

            var signFile = new FileInfo(signFileName);
            try {
                using (var signFs = signFile.Open(FileMode.Create, FileAccess.ReadWrite, FileShare.Read))
                using (var signSw = new StreamWriter(signFs, utf8, 4096, true)) {
                    signSw.Write("@{'hash'='");
                    signSw.Write(signature);
                    signSw.Write("'}; ");
                }
                // If signing fails while AllowUnsigned is set, CodeSign returns normally and the
                // unsigned text is returned.
                CodeSign(signFile);
                using (var sr = new StreamReader(signFile.OpenRead(), utf8, false)) {
                    return sr.ReadToEnd();
                }
            } finally {
                // The .psd1 is deleted whether signing and reading succeed or not.
                signFile.Delete();
            }
        }

        /// <summary>
        /// The signature field must hold a validly signed data file whose hash equals the hash of
        /// the document with that field blanked; a mismatch throws SecurityException. The stream
        /// must be seekable because its position is restored after a successful check; when an
        /// exception is thrown it stays where reading stopped.
        /// </summary>
        public virtual void ValidateJsonSignature(Stream jsonStream, string signField) {
            if (jsonStream == null) {
                throw new ArgumentNullException("jsonStream");
            }
            if (!jsonStream.CanRead || !jsonStream.CanSeek) {
                throw new ArgumentException("Stream Read and Seek N/A.", "jsonStream");
            }
            if (string.IsNullOrEmpty(signField)) {
                signField = "Signature";
            }
            long startPosition = jsonStream.Position;
            var json = GetJsonContent(jsonStream);
            // A missing field yields null, and GetValidSignature then writes an empty data file
            // for verification.
            var signature = json[signField]?.ToString();
            var signContent = GetValidSignature(signature);
            // Ordinal comparison of Base64 text, so both hashes must come from CreateHashAlgorithm
            // over identical bytes.
            if (!GetSignedContentHash(json, signField).Equals(signContent, StringComparison.Ordinal)) {
                throw new SecurityException("Catalog Signature does not match content.");
            }
            jsonStream.Position = startPosition;
        }

        /// <summary>
        /// Sets the signature field to an empty string on the passed token itself, adding it when
        /// absent, so callers see that change. Writes compact JSON to a temp file and returns its
        /// Base64 hash; comments kept by GetJsonContent are written back and so count toward the
        /// hash.
        /// </summary>
        protected virtual string GetSignedContentHash(JToken json, string signField) {
            json[signField] = string.Empty;
            string result;
            using (var jsonFile = tempFiles.GetTempFile(TempDir)) {
                using (var streamWriter = new StreamWriter(jsonFile, utf8, bufferSize: 4096, leaveOpen: true))
                using (var jsonWriter = new JsonTextWriter(streamWriter)) {
                    json.WriteTo(jsonWriter);
                }
                // Cuts off anything past the written JSON so the hash covers exactly those bytes,
                // then rewinds for hashing.
                jsonFile.SetLength(jsonFile.Position);
                jsonFile.Position = 0;
                using (var sha256 = CreateHashAlgorithm()) {
                    result = Convert.ToBase64String(sha256.ComputeHash(jsonFile), Base64FormattingOptions.None);
                }
            }
            return result;
        }

        /// <summary>
        /// Writes the signature text to a randomly named .psd1 in the temp directory, verifies and
        /// imports it through GetDataFileContent, and returns its hash entry, or null when that
        /// entry is absent. The file is deleted in every case.
        /// </summary>
        protected virtual string GetValidSignature(string signContent) {
            string signature;
            var signFileName = Path.Combine(tempFiles.GetTempDir(TempDir).FullName, Path.GetRandomFileName()) + ".psd1";
            var signFile = new FileInfo(signFileName);
            try {
                using (var signFs = signFile.Open(FileMode.Create, FileAccess.ReadWrite, FileShare.Read))
                using (var signSw = new StreamWriter(signFs, utf8)) {
                    signSw.Write(signContent);
                }
                signature = GetDataFileContent(signFile)["hash"]?.ToString();
            } finally {
                signFile.Delete();
            }
            return signature;
        }

        /// <summary>
        /// Loads one JSON token, keeping comments and line information; leaveOpen keeps the
        /// caller's stream open so ValidateJsonSignature can reset its position.
        /// </summary>
        protected virtual JToken GetJsonContent(Stream contentStream) {
            using (var streamReader = new StreamReader(contentStream, utf8, false, 4096, leaveOpen: true))
            using (var jsonTextReader = new JsonTextReader(streamReader)) {
                return JToken.Load(jsonTextReader, new JsonLoadSettings() {
                    CommentHandling = CommentHandling.Load,
                    LineInfoHandling = LineInfoHandling.Load
                });
            }
        }

        /// <summary>
        /// Verification runs before import, so a bad signature throws before the file is read,
        /// unless unsigned files are allowed. Import-LocalizedData reads the file by name from its
        /// directory, or from the application base directory when it has none; First throws if no
        /// hashtable comes back.
        /// </summary>
        public virtual Hashtable GetDataFileContent(FileInfo signedFile) {
            VerifyAuthenticodeSignature(signedFile);
            return powerShell.Invoke<Hashtable>("Import-LocalizedData", new Hashtable {
                { "FileName", signedFile.Name },
                { "BaseDirectory", signedFile.Directory?.FullName ?? AppDomain.CurrentDomain.BaseDirectory },
                { "UICulture", string.Empty },
            }).First();
        }

        /// <summary>
        /// Accepts the file as soon as any returned signature is Valid. Otherwise each result adds
        /// its status to a summary: UnknownError without a signer becomes NotSigned, HashMismatch
        /// ends the scan, signer certificates become inner exceptions, and non-signature objects
        /// are summarized as JSON. The reason is only logged when GetAllowUnsigned is true, and
        /// thrown otherwise.
        /// </summary>
        public virtual void VerifyAuthenticodeSignature(FileInfo signedFile) {
            log.Debug($"Verify Signature \"{signedFile}\" Authenticode ...");

            var results = powerShell.Invoke<PSObject>("Get-AuthenticodeSignature", new Hashtable {
                {"LiteralPath", signedFile.FullName}
            });

            var summary = new List<string>();
            var details = new List<Exception>();

            foreach (var result in results) {
                var signature = result.BaseObject as Signature;

                if (signature != null) {
                    var status = signature.Status;

                    log.Info($"Verify Signature \"{signedFile}\": {status:F}. {PrettyPrint(signature)}");

                    if (status == SignatureStatus.Valid) {
                        log.Info($"Verify Signature \"{signedFile}\": Valid.");
                        return;
                    }

                    if (status == SignatureStatus.UnknownError && signature.SignerCertificate == null) {
                        status = SignatureStatus.NotSigned;
                    }

                    summary.Add($"{status:F}");

                    if (status == SignatureStatus.HashMismatch) {
                        break;
                    }

                    if (signature.SignerCertificate != null) {
                        details.Add(new SecurityTokenException(PrettyPrint(signature.SignerCertificate)));
                    }
                } else {
                    summary.Add($"Verify Signature \"{signedFile}\": {PrintAsJson(result)}.");
                }
            }
            // For an unsigned file this reads: "path": Authenticode verification NotSigned. With
            // no results at all, the status list is empty.
            var reason = $"\"{signedFile}\": Authenticode verification {string.Join(", ", summary)}.";

            if (GetAllowUnsigned()) {
                log.Warn("Verify Signature " + reason);
            } else {
                log.Error("Verify Signature " + reason);

                if (details.Count > 0)
                    throw new SecurityException(reason, new AggregateException(details));

                throw new SecurityException(reason);
            }
        }

        /// <summary>
        /// Formats the signature over several lines for the log; if reading any property fails, the
        /// quoted type name is returned and the error goes to the debug log.
        /// </summary>
        private string PrettyPrint(Signature signature) {
            if (signature == null) return "null";
            try {
                var builder = new StringBuilder("{");
                builder.AppendLine().Append("    ").Append(nameof(signature.Path)).Append(": ").Append((signature.Path).Quoted('"') ?? "null").Append(", ");
                builder.AppendLine().Append("    ").Append(nameof(signature.Status)).Append(": ").AppendFormat("{0:F}", signature.Status).Append(", ");
                builder.AppendLine().Append("    ").Append(nameof(signature.StatusMessage)).Append(": ").Append(signature.StatusMessage?.Replace('"', '\'').Quoted('"') ?? "null").Append(", ");
                builder.AppendLine().Append("    ").Append(nameof(signature.SignerCertificate)).Append(": ").Append(PrettyPrint(signature.SignerCertificate)).Append(", ");
                builder.AppendLine().Append("    ").Append(nameof(signature.TimeStamperCertificate)).Append(": ").Append(PrettyPrint(signature.TimeStamperCertificate));
                builder.AppendLine().Append("}");
                return builder.ToString();
            } catch (Exception ex) {
                var type = signature.GetType().FullName;
                log.Debug($"({type}): {ex}");
                return type.Quoted('"');
            }
        }

        /// <summary>
        /// Formats the certificate on one line with subject, thumbprint, validity dates in sortable
        /// format and, when set, the friendly name; failures fall back the same way as the
        /// signature overload.
        /// </summary>
        private string PrettyPrint(X509Certificate2 certificate) {
            if (certificate == null) return "null";
            try {
                var builder = new StringBuilder("{ ");
                builder.Append(nameof(certificate.Subject)).Append(": ").Append(certificate.Subject.Quoted('"') ?? "null");
                builder.Append(", ").Append(nameof(certificate.Thumbprint)).Append(": ").Append(certificate.Thumbprint.Quoted('"') ?? "null");
                builder.Append(", ").Append(nameof(certificate.NotBefore)).Append(": ").Append(certificate.NotBefore.ToString("s").Quoted('"'));
                builder.Append(", ").Append(nameof(certificate.NotAfter)).Append(": ").Append(certificate.NotAfter.ToString("s").Quoted('"'));
                var name = certificate.FriendlyName;
                if (name != null && name.Length > 0) {
                    builder.Append(", ").Append(nameof(certificate.FriendlyName)).Append(": ").Append(name.Quoted('"'));
                }
                builder.Append(" }");
                return builder.ToString();
            } catch (Exception ex) {
                var type = certificate.GetType().FullName;
                log.Debug($"({type}): {ex}");
                return type.Quoted('"');
            }
        }

        /// <summary>
        /// Renders any pipeline result through ConvertTo-Json at depth 2; a single result prints as
        /// itself, several are joined inside brackets, and a failure falls back to the quoted type
        /// name.
        /// </summary>
        private string PrintAsJson(object value) {
            if (value == null) return "null";
            try {
                var json = powerShell.Invoke<JToken>("ConvertTo-Json", new Hashtable {
                    { "Compress", true },
                    { "Depth", 2 }
                }, new[] { value });

                if (json.Length == 1) return json[0].ToString(Formatting.None);

                return "[" +
                    string.Join(", ", json.Select(r => r.ToString(Formatting.None))) +
                    "]";
            } catch (Exception ex) {
                var type = value.GetType().FullName;
                log.Debug($"({type}): {ex}");
                return type.Quoted('"');
            }
        }

        /// <summary>
        /// This method makes it possible to test without code-signing to be defined.
        /// (Primarily for subclass unit tests.)
        /// </summary>
        /// <returns><code>true</code> if unsigned code is allowed; <code>false</code> otherwise. </returns>
        protected virtual bool GetAllowUnsigned() {
            // Reads only the environment layer of a fresh config, so tolerance during verification
            // is independent of the config passed to CodeSign.
            return new CodeSigningConfig().AddEnvironment().AllowUnsigned;
        }
    }
}
