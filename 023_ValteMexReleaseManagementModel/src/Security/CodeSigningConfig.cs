namespace ValteMex.ReleaseManagement.Model.Security
{
    using System;
    using System.IO;
    using System.Runtime.Serialization;
    using System.Text;

    using Newtonsoft.Json;

    /// <summary>
    /// Each filling step sets only properties that are still null. Values already set win, so
    /// whichever of AddEnvironment or AddDefaults runs first takes precedence.
    /// </summary>
    public class CodeSigningConfig
    {
        private const string DefaultStore = @"\\fileserver.example\files\Security$\CodeSigningCertificate";

        private string keyPassword;

        /// <summary>Gets or sets a value indicating whether is allowed production of packages without code signing or not.</summary>
        public bool AllowUnsigned { get; set; }

        /// <summary>Gets or sets directory storage for the signing certificate and it's password.</summary>
        public string SecureStore { get; set; }

        /// <summary>Gets or sets file name of pfx signing certificate.</summary>
        public string Certificate { get; set; }

        /// <summary>Gets or sets certificate password.</summary>
        [IgnoreDataMember]
        [JsonIgnore]
        public string KeyPassword
        {
            // While the field is null, every read goes back to PasswordFile and the result is not
            // cached. If the file is absent, the getter returns null.
            get { return this.keyPassword ?? this.GetKeyPassword(); }
            set { this.keyPassword = value; }
        }

        /// <summary>Gets or sets path to file containing certificate password.</summary>
        public string PasswordFile { get; set; }

        /// <summary>Gets or sets timestamp server providing time stamped code signature.</summary>
        public string TimestampServer { get; set; }

        /// <summary>
        /// Json.NET calls this by naming convention. Returning false keeps the password out of
        /// serialized output even without the ignore attributes.
        /// </summary>
        private bool ShouldSerializeKeyPassword()
        {
            return false;
        }

        /// <summary>
        /// Copies the backing field rather than KeyPassword, so copying never reads the password
        /// file.
        /// </summary>
        public virtual CodeSigningConfig Copy()
        {
            return new CodeSigningConfig
            {
                SecureStore = this.SecureStore,
                Certificate = this.Certificate,
                PasswordFile = this.PasswordFile,
                AllowUnsigned = this.AllowUnsigned,
                TimestampServer = this.TimestampServer,
                keyPassword = this.keyPassword
            };
        }

        /// <summary>Adds code signing defaults if needed</summary>
        /// <returns>resulting code signing configuration</returns>
        public virtual CodeSigningConfig AddDefaults()
        {
            // Certificate and PasswordFile defaults are built from SecureStore.
            // Setting a custom SecureStore moves them.
            this.SecureStore = this.SecureStore ?? DefaultStore;
            this.Certificate = this.Certificate ?? Path.Combine(this.SecureStore, "valtemex.pfx");
            this.PasswordFile = this.PasswordFile ?? Path.Combine(this.SecureStore, "private key.txt");
            this.TimestampServer = this.TimestampServer ?? "http://timestamp.digicert.com";
            return this;
        }

        /// <summary>Adds code signing configuration from environment if needed.</summary>
        /// <returns>resulting code signing configuration</returns>
        public virtual CodeSigningConfig AddEnvironment()
        {
            // This can only turn the flag on. The variable must parse as a bool equal to true; a
            // missing or unparsable value leaves the current value.
            this.AllowUnsigned = this.AllowUnsigned ||
                                 Environment.GetEnvironmentVariable("_SWI_ALLOW_UNSIGNED") is string p && bool.TryParse(p, out var q) && q;
            this.SecureStore = this.SecureStore ?? Environment.GetEnvironmentVariable("CodeSigningSecureStore");
            this.Certificate = this.Certificate ?? Environment.GetEnvironmentVariable("CodeSigningCertificate");
            // Reading KeyPassword may read PasswordFile, and it runs before PasswordFile is taken
            // from the environment. Only a file path that is already set is used, and its content
            // is then stored in the field.
            this.KeyPassword = this.KeyPassword ?? Environment.GetEnvironmentVariable("CodeSigningKeyPassword");
            this.PasswordFile = this.PasswordFile ?? Environment.GetEnvironmentVariable("CodeSigningPasswordFile");
            this.TimestampServer = this.TimestampServer ?? Environment.GetEnvironmentVariable("CodeSigningTimestampServer");
            return this;
        }

        private string GetKeyPassword()
        {
            // File.Exists returns false for a null path, so an unset PasswordFile yields null
            // rather than an exception.
            if (!File.Exists(this.PasswordFile))
            {
                return null;
            }

            // The whole file is decoded, so a trailing newline becomes part of the password.
            return Encoding.UTF8.GetString(File.ReadAllBytes(this.PasswordFile));
        }

        /// <summary>
        /// Reports only null, empty or masked, and reads the field rather than the property, so
        /// ToString never shows the password or touches the file.
        /// </summary>
        private string GetPasswordToString()
        {
            string p = this.keyPassword;
            if (p == null)
            {
                return "null";
            }

            if (p.Length < 1)
            {
                return "empty";
            }

            return "******";
        }

        public override string ToString()
        {
            return $@"#{this.GetType().Name}{{ SecureStore={this.SecureStore.Quoted('"') ?? "null"}, Certificate={this.Certificate.Quoted('"') ?? "null"}, KeyPassword={this.GetPasswordToString()}, PasswordFile={this.PasswordFile.Quoted('"') ?? "null"}, TimestampServer={this.TimestampServer.Quoted('"') ?? "null"}}}";
        }
    }
}
