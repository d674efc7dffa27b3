using System;
using System.Runtime.Serialization;

namespace ValteMex.AgentManagement.Messaging.Contract.MessageResponses
{
    /// <summary>
    /// Message data for responses to MessagingService ping requests. Everything is optional from the protocol point of view.
    /// </summary>
    [Serializable]
    [DataContract(Namespace = Namespaces.Default, Name = "PingResponse")]
    public sealed class PingResponse
    {
        /// <summary>
        /// The status that CreateUpResponse puts in the response.
        /// </summary>
        public const string StatusUp = "up";

        /// <summary>
        /// Creates instance.
        /// </summary>
        public PingResponse()
        {
            
        }

        /// <summary>
        /// Creates instance with status information.
        /// </summary>
        /// <param name="status">Status of the server to send in the response.</param>
        /// <exception cref="System.ArgumentException">If given <c>status</c> is not specified (i.e. null or empty string).</exception>
        public PingResponse(string status)
        {
            // Only a non-null, non-empty status is accepted here. The parameterless constructor
            // leaves Status null, and the setter accepts any value.
            if (string.IsNullOrEmpty(status))
            {
                throw new ArgumentException("Status can't be empty", "status");
            }

            Status = status;
        }

        /// <summary>
        /// Creates instance with status information and product version.
        /// </summary>
        /// <param name="status">Status of the server to send in the response.</param>
        /// <param name="version">Product version to send in the response.</param>
        public PingResponse(string status, Version version) : this(status)
        {
            Version = version;
        }

        /// <summary>
        /// Status of the server (e.g. up). Put your statuses to constants.
        /// </summary>
        [DataMember(Name = "status")]
        public string Status { get; set; }

        /// <summary>
        /// Product version. It serializes as string that is intended to be used only for presentation purposes. 
        /// For any compare and math operation, manipulate only with this <see cref="Version"/>.
        /// </summary>
        public Version Version
        {
            get
            {
                return _version;
            }
            set
            {
                _version = value;
                _versionString = _version == null ? null : _version.ToString();
            }
        }

        /// <summary>
        /// Value of <see cref="Version"/> to serialize.
        /// </summary>
        [DataMember(Name = "version")]
        private string _versionString;

        /// <summary>
        /// Not a data member. After deserialization only the version string is set, and Version
        /// returns null.
        /// </summary>
        private Version _version;

        #region Static methods

        /// <summary>
        /// Simple factory method to create response for <c>up</c> status. 
        /// </summary>
        /// <returns>Returns the response object with status <c>up</c>.</returns>
        public static PingResponse CreateUpResponse()
        {
            return new PingResponse(StatusUp);
        }


        /// <summary>
        /// Simple factory method to create response for <c>up</c> status with product version information. 
        /// </summary>
        /// <param name="version">Product version to send in the response.</param>
        /// <returns>Returns the response object with status <c>up</c> and specified <c>version</c> </returns>
        public static PingResponse CreateUpResponse(Version version)
        {
            return new PingResponse(StatusUp, version);
        }
        #endregion
    }
}
