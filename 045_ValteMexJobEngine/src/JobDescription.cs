/*
 * Holds the settings of one background job as a data contract and converts them to and from XML
 * through SerializationHelper. The job configuration text lives in one of two fields at a time.
 * Compress moves it into a gzip-compressed UTF-8 byte array and empties the string, and Decompress
 * reverses this. The JobDetailConfiguration setter discards any compressed copy. ToXml writes
 * whichever form is present, while ToUncompressedXml writes the plain form and then puts the
 * compressed state back. Equality and hashing look only at type name, timeout and configuration,
 * and several setters replace null with default instances.
 */
using System;
using System.IO;
using Compression=System.IO.Compression;
using System.Runtime.Serialization; 
using ValteMex.JobEngine;
using System.Text;
using ValteMex.JobEngine.Security;
using ValteMex.JobEngine.Serialization;

namespace ValteMex.JobEngine
{
    /// <summary>
    /// Job description is the most important part of every background job 
    /// </summary>
    [DataContract(Name = "JobDescription", Namespace = "http://schemas.valtemex.com/2007/10/jobengine")]
    public class JobDescription
    {
        /// <summary>
        /// Backed by typeName, which is serialized under the member name JobType. The value takes
        /// part in Equals and GetHashCode.
        /// </summary>
        public string TypeName
        {
            get
            {
                return typeName;
            }
            set
            {
                typeName = value;
            }
        }

        /// <summary>
        /// Defaults to five minutes from the field initializer. Equals and GetHashCode compare it,
        /// so two descriptions that differ only in timeout are unequal.
        /// </summary>
        public TimeSpan Timeout
        {
            get
            {
                return this.timeout;
            }

            set
            {
                this.timeout = value;
            }
        }

        /// <summary>
        /// Defaults to TimeSpan.Zero. Unlike Timeout, it is not compared in Equals, and its data
        /// member has no Order.
        /// </summary>
        public TimeSpan HungTimeout
        {
            get
            {
                return this.hungTimeout;
            }

            set
            {
                this.hungTimeout = value;
            }
        }

        /// <summary>
        /// Defaults to five minutes like Timeout, but it takes no part in equality or hashing.
        /// </summary>
        public TimeSpan ResultTTL
        {
            get
            {
                return this.resultTTL;
            }

            set
            {
                this.resultTTL = value;
            }
        }

        /// <summary>
        /// Returns the raw text field, so after Compress it reads as an empty string until
        /// Decompress runs. Setting it drops any compressed copy, keeping the two forms from
        /// disagreeing. For example, Compress followed by setting "b" leaves text "b" and no bytes,
        /// and a later Decompress does nothing.
        /// </summary>
        public string JobDetailConfiguration
        {
            get
            {
                return this.jobDetailConfiguration;
            }

            set
            {
                this.jobDetailConfiguration = value;
                this.compressedJobDetailConfiguration = null;
            }
        }

        /// <summary>
        /// Plain flag serialized as RunAs; nothing in this class reads it.
        /// </summary>
        public bool RunAs
        {
            get
            {
                return this.runas;
            }

            set
            {
                this.runas = value;
            }
        }

        /// <summary>
        /// Gets or sets the supported roles.
        /// </summary>
        /// <value>The supported roles.</value>
        public PackageType SupportedRoles
        {
            get
            {
                return this.supportedRoles;
            }
            set
            {
                this.supportedRoles = value;
            }
        }

        [Obsolete("Use the Credential property")]
        public JobCredential JobCredential
        {
            get
            {
                return jobCredential;
            }

            // Null is replaced by JobCredential.Empty rather than stored. Only deserialization can
            // leave this field null (see OnDeserializing).
            set
            {
                if (value == null)
                {
                    jobCredential = JobCredential.Empty;
                }
                else
                {
                    jobCredential = value;
                }
            }
        }

        public Credential Credential
        {
            get
            {
                return credential;
            }

            // Null is replaced by the shared static Credential.Empty instance, whose type is
            // CredentialTypeUri.None. Every description given null therefore refers to that same
            // object.
            set
            {
                if (value == null)
                {
                    this.credential = Credential.Empty;
                }
                else
                {
                    this.credential = value;
                }
            }
        }

        [Obsolete("use TargetNode")]
        public TargetNode OldTargetNode
        {
            get
            {
                return node;
            }

            // Null is replaced by a fresh TargetNode, so each such description gets its own node
            // object.
            set
            {
                if (value == null)
                {
                    node = new TargetNode();
                }
                else
                {
                    node = value;
                }
            }
        }

        public HostAddress TargetNode
        {
            get
            {
                return this.targetNode;
            }

            // Null is replaced by a new HostAddress, which starts with an empty address and
            // AddressType.None.
            set
            {
                if (value == null)
                {
                    targetNode = new HostAddress();
                }
                else
                {
                    targetNode = value;
                }
            }
        }

        /// <summary>
        /// Serialized as legacyEngine with Order 2; null is allowed and the value is not checked.
        /// </summary>
        public string LegacyEngine
        {
            get
            {
                return legacyEngine;
            }

            set
            {
                legacyEngine = value;
            }
        }


        /// <summary>
        /// Serialized as JobNamespace with Order 2; null is allowed and the value is not checked.
        /// </summary>
        public string JobNamespace
        {
            get
            {
                return jobNamespace;
            }

            set
            {
                jobNamespace = value;
            }
        }

        /// <summary>
        /// Gets or sets the job priority.
        /// </summary>
        /// <value>The job priority.</value>
        [DataMember(Name = "Priority", IsRequired = false, Order = 3, EmitDefaultValue = true)]
        public JobPriority Priority
        {
            get
            {
                return this.priority;
            }
            set
            {
                this.priority = value;
            }
        }


        /// <summary>
        /// Gets or sets a value indicating whether 64-bit execution engine is requested.
        /// </summary>
        /// <value><c>true</c> if [use 64 bit]; otherwise, <c>false</c>.</value>
        public bool Use64Bit
        {
            get
            {
                return this.use64Bit;
            }

            set
            {
                this.use64Bit = value;
            }
        }


        /// <summary>
        /// Gets or sets the job weight.
        /// </summary>
        /// <value>The job weight.</value>
        public float JobWeight
        {
            get
            {
                return jobWeight;
            }
            // Defaults to 1.0 from the field initializer. Any float, including zero or a negative
            // value, is stored as given.
            set
            {
                jobWeight = value;
            }
        }


        /// <summary>
        /// Gets or sets the throttle group.
        /// </summary>
        /// <value>The throttle group.</value>
        public string ThrottleGroup
        {
            get
            {
                return this.throttleGroup;
            }

            set
            {
                this.throttleGroup = value;
            }
        }

        /// <summary>
        /// Gets or sets the endpoint address.
        /// </summary>
        /// <value>The endpoint address.</value>
        public string EndpointAddress
        {
            get
            {
                return endpointAddress;
            }
            set
            {
                endpointAddress = value;
            }
        }

        /// <summary>
        /// Type of runner.
        /// </summary>
        /// <value>The type of worker.</value>
        public WorkerType WorkerType
        {
            get
            {
                return workerType;
            }
            set
            {
                workerType = value;
            }
        }

        /// <summary>
        /// Custom executable to use for job runner.  Must implement common worker runner interface
        /// </summary>
        /// <value>The custom worker command line.</value>
        public string CustomWorkerCommandLine
        {
            get
            {
                return customWorkerCommandLine;
            }
            set
            {
                customWorkerCommandLine = value;
            }
        }

        /// <summary>
        /// Stored as given alongside CustomWorkerCommandLine; null is allowed.
        /// </summary>
        public string CustomWorkerCommandArgs
        {
            get
            {
                return customWorkerCommandArgs;
            }
            set
            {
                customWorkerCommandArgs = value;
            }
        }

        /// <summary>
        /// Creates the shallow copy.
        /// </summary>
        /// <param name="description">The description.</param>
        /// <returns>The shallow copy.</returns>
        internal static JobDescription CreateShallowCopy(JobDescription description)
        {
            if (description == null)
            {
                throw new ArgumentNullException("description");
            }

            // MemberwiseClone copies field values only. The copy shares the Credential,
            // JobCredential, TargetNode, HostAddress and compressed byte array with the original,
            // so changing TargetNode.Address on one is seen by the other. Assigning a new value
            // through a setter affects only that instance.
            return (JobDescription)description.MemberwiseClone();
        }
               
        /// <summary>
        /// Converts to XML with the job configuration uncompressed.
        /// </summary>
        /// <param name="description">The description.</param>
        /// <returns>The XML string.</returns>
        public static string ToUncompressedXml(JobDescription description)
        {
            if (description == null)
            {
                throw new ArgumentNullException("description");
            }

            // The compressed bytes are saved before Decompress sets the field to null, so the
            // original state can be restored afterwards.
            var compressed = description.compressedJobDetailConfiguration;
            // Decompress fills the text from the bytes and nulls the array, so the serializer
            // writes the full JobConfiguration text and no compressed bytes.
            description.Decompress();
            string xml = SerializationHelper<JobDescription>.ToXmlString(description);
            // Only a description that started compressed is restored, with its text emptied and
            // the saved array reattached, exactly as Compress would leave it. One that started
            // uncompressed already has its text and no bytes, so it ends as it began.
            if (compressed != null)
            {
                description.jobDetailConfiguration = string.Empty;
                description.compressedJobDetailConfiguration = compressed;
            }
            return xml;
        }

        /// <summary>
        /// Converts to XML.
        /// </summary>
        /// <param name="description">The description.</param>
        /// <returns>The XML string.</returns>
        public static string ToXml(JobDescription description)
        {
            if (description == null)
            {
                throw new ArgumentNullException("description");
            }

            // Writes the current state as is, so a compressed description carries its bytes and an
            // empty JobConfiguration string.
            return SerializationHelper<JobDescription>.ToXmlString(description);
        }

        /// <summary>
        /// Froms the XML.
        /// </summary>
        /// <param name="xml">The XML.</param>
        /// <returns>The job description.</returns>
        public static JobDescription FromXml(string xml)
        {
            if (xml == null)
            {
                throw new ArgumentNullException("xml");
            }
            // Only null is checked here; any other string goes straight to SerializationHelper.
            return SerializationHelper<JobDescription>.FromXml(xml);
        }

        /// <summary>
        /// Perform compression of data in the <see cref="JobDescription.JobDetailConfiguration"/>
        /// </summary>
        public void Compress()
        {
            // Null or empty text returns early. A second Compress call therefore does nothing and
            // keeps the existing bytes.
            if (string.IsNullOrEmpty(this.jobDetailConfiguration))
            {
                return;
            }
            using (MemoryStream stream = new MemoryStream())
            {
                // The GZipStream owns the MemoryStream, so closing it also closes that stream.
                // ToArray still returns the bytes of a closed MemoryStream.
                var compressionStream = new Compression.GZipStream(stream, Compression.CompressionMode.Compress);
                var buffer = Encoding.UTF8.GetBytes(this.jobDetailConfiguration);
                compressionStream.Write(buffer, 0, buffer.Length);
                // Close must precede ToArray because it flushes the last compressed block and the
                // gzip trailer into the stream.
                compressionStream.Close();
                this.compressedJobDetailConfiguration = stream.ToArray();
                // Cleared to string.Empty rather than null, so the getter returns an empty string
                // while the data is compressed.
                this.jobDetailConfiguration = string.Empty;
            }
        }

        /// <summary>
        /// Perform decompression of data in the <see cref="JobDescription.JobDetailConfiguration"/>
        /// </summary>
        public void Decompress()
        {
            // Without compressed bytes the text is already current, so Decompress on an
            // uncompressed description does nothing.
            if (this.compressedJobDetailConfiguration == null)
            {
                return;
            }
            using (MemoryStream msin = new MemoryStream(this.compressedJobDetailConfiguration))
            {
                // Reads as UTF-8 to match Compress, so a Compress and Decompress round trip
                // returns the same string.
                var sr = new StreamReader(new Compression.GZipStream(msin, Compression.CompressionMode.Decompress), Encoding.UTF8);
                this.jobDetailConfiguration = sr.ReadToEnd();
            }
            // Cleared only after a successful read. If the bytes are not valid gzip, the exception
            // leaves both fields unchanged.
            this.compressedJobDetailConfiguration = null;
        }

        /// <summary>
        /// Determines clone equality among the job descriptions.
        /// </summary>
        /// <param name="obj">The object to compare with the current object.</param>
        /// <returns>True if clone equal to the current object; otherwise, false.         
        /// </returns>
        public override bool Equals(object obj)
        {
            // A null argument also returns false, because the is test fails for null.
            if (!(obj is JobDescription))
            {
                return false;
            }

            JobDescription jd = (JobDescription) obj;

            // When neither side has text, the compressed arrays decide, so two descriptions with
            // null or empty text and no bytes are equal. A compressed and an uncompressed
            // description of the same configuration are not equal. They fall to the second
            // comparison, where "" differs from the full string.
            if (String.IsNullOrEmpty(jobDetailConfiguration) && String.IsNullOrEmpty(jd.jobDetailConfiguration))
            {
                // Equality uses only type name, timeout and configuration, and GetHashCode uses
                // the same fields.
                return typeName == jd.typeName
                       && timeout == jd.timeout
                       && ByteArraysEqual(compressedJobDetailConfiguration, jd.compressedJobDetailConfiguration);
            }

            return typeName == jd.typeName
                   && timeout == jd.timeout
                   && jobDetailConfiguration == jd.jobDetailConfiguration;
        }

        /// <summary>
        /// Compares contents. The reference check is true for the same array and for two nulls, a
        /// single null gives false, and then lengths and each byte are compared. For example, {1,2}
        /// and {1,2} are equal, while {1,2} and {1,3} fail at index 1.
        /// </summary>
        internal static bool ByteArraysEqual(byte[] b1, byte[] b2)
        {
            if (b1 == b2) return true;

            if (b1 == null || b2 == null) return false;

            if (b1.Length != b2.Length) return false;

            for (int i = 0; i < b1.Length; i++)
            {
                if (b1[i] != b2[i])
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Takes the same branch as Equals: it hashes the compressed bytes when this instance has
        /// no text and the text otherwise. A null type name contributes 0.
        /// </summary>
        public override int GetHashCode()
        {
            // Multiply by 397 then XOR at each step over the fields Equals compares; the byte
            // array contributes a content hash.
            int hash = (typeName != null ? typeName.GetHashCode() : 0) * 397 ^ timeout.GetHashCode();
            if (String.IsNullOrEmpty(jobDetailConfiguration))
            {
                hash = hash * 397 ^ ByteArrayHash(compressedJobDetailConfiguration);
            }
            else
            {
                hash = hash * 397 ^ jobDetailConfiguration.GetHashCode();
            }
            return hash;
        }

        /// <summary>
        /// Null gives 0 and an empty array gives 17. Each byte then multiplies by 31 and adds,
        /// wrapping on overflow in the default unchecked context. For example, {1,2} gives 17*31+1
        /// = 528, then 528*31+2 = 16370.
        /// </summary>
        private static int ByteArrayHash(byte[] bytes)
        {
            if (bytes == null) return 0;
            int hash = 17;
            foreach (byte b in bytes)
            {
                hash = hash * 31 + b;
            }
            return hash;
        }

        /// <summary>
        /// Runs before any member is read and nulls both credential fields. A payload without
        /// Credential or JobCredential therefore yields null from those getters instead of the
        /// Empty instances the initializers and setters use.
        /// </summary>
        [OnDeserializing]
        private void OnDeserializing(StreamingContext context)
        {
            this.credential = null;
            this.jobCredential = null;
        }

        /// <summary>
        /// The Name and Order values below define the XML. Renaming a field leaves the XML
        /// unchanged, but changing a Name or Order alters it.
        /// </summary>
        [DataMember(Name = "JobType", Order = 1)]
        private string typeName;

        [DataMember(Name = "JobNamespace", Order = 2)] 
        private string jobNamespace;

        /// <summary>
        /// A data contract serializer creates the object without running field initializers. A
        /// payload read that way without Timeout therefore yields TimeSpan.Zero, not five minutes.
        /// </summary>
        [DataMember(Name = "Timeout", Order = 1)]
        private TimeSpan timeout = TimeSpan.FromMinutes(5);

        [DataMember(Name = "ResultTTL", Order = 1)]
        private TimeSpan resultTTL = TimeSpan.FromMinutes(5);

        [DataMember(Name = "RunAs", Order = 1)]
        private bool runas;

        [DataMember(Name = "JobCredential", Order = 1)]
        private JobCredential jobCredential = JobCredential.Empty;

        [DataMember(Name = "Credential", Order = 2)]
        private Credential credential = Credential.Empty;

        /// <summary>
        /// Two target fields coexist. This one backs the obsolete OldTargetNode property under the
        /// name TargetNode, while the next backs the TargetNode property under the name
        /// hostAddress.
        /// </summary>
        [DataMember(Name = "TargetNode", Order = 1)]
        private TargetNode node = new TargetNode();

        [DataMember(Name = "hostAddress", Order = 2)]
        private HostAddress targetNode = new HostAddress();

        [DataMember(Name = "legacyEngine", Order = 2)]
        private string legacyEngine;

        [DataMember(Name = "priority", EmitDefaultValue = true, IsRequired = false, Order = 3)]
        private JobPriority priority;

        /// <summary>
        /// Normally only this text or the compressed array below holds the configuration; Compress
        /// and Decompress move it between them.
        /// </summary>
        [DataMember(Name = "JobConfiguration", Order = 1)]
        private string jobDetailConfiguration;

        [DataMember(Name = "CompressedJobConfiguration", Order = 1)]
        private byte[] compressedJobDetailConfiguration;

        [DataMember(Name = "use64Bit", IsRequired = false, Order = 4)]
        private bool use64Bit;

        [DataMember(Name = "jobWeight", IsRequired = false, Order = 4)]
        private float jobWeight = 1.0f;

        [DataMember(Name = "throttleGroup", IsRequired = false, Order = 4)]
        private string throttleGroup;

        [DataMember(Name = "endpointAddress", Order = 5)]
        private string endpointAddress = null;

        [DataMember(Name = "workerType", EmitDefaultValue = true, IsRequired = false, Order = 6)]
        private WorkerType workerType;

        [DataMember(Name = "customWorkerCommandLine", EmitDefaultValue = true, IsRequired = false, Order = 6)]
        private string customWorkerCommandLine;

        [DataMember(Name = "customWorkerCommandArgs", EmitDefaultValue = true, IsRequired = false, Order = 6)]
        private string customWorkerCommandArgs;

        /// <summary>
        /// This member and SupportedRoles have no Order, so data contract ordering places them
        /// before all members that have one.
        /// </summary>
        [DataMember(Name = "HungTimeout", EmitDefaultValue = true, IsRequired = false)]
        private TimeSpan hungTimeout = TimeSpan.Zero;

        [DataMember(Name = "SupportedRoles", EmitDefaultValue = true, IsRequired = false)]
        private PackageType supportedRoles;
    }
}
