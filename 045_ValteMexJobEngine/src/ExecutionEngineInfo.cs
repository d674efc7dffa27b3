using System;
using System.Runtime.Serialization;

namespace ValteMex.JobEngine
{
    /// <summary>
    /// Contains information about execution engine
    /// </summary>
    [DataContract(Name = "ExecutionEngineInfo", Namespace = "http://schemas.valtemex.com/2008/03/jobengine")]
    public class ExecutionEngineInfo
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ExecutionEngineInfo"/> class.
        /// </summary>
        /// <param name="uri">The URI.</param>
        /// <param name="enabled">if set to <c>true</c> [enabled].</param>
        public ExecutionEngineInfo(Uri uri, bool enabled)
        {
            // Only the URI is checked; an engine can be described as disabled but never without an
            // address.
            if (uri == null)
            {
                throw new ArgumentNullException("uri");
            }
            // Both fields are serialized private members, so the values survive the wire without
            // public setters.
            this.uri = uri;
            this.enabled = enabled;
        }

        /// <summary>
        /// Gets the engine URI.
        /// </summary>
        /// <value>The URI.</value>
        public Uri Uri
        {
            get
            {
                return this.uri;
            }
        }

        /// <summary>
        /// Gets a value indicating whether engine is enabled.
        /// </summary>
        /// <value><c>true</c> if engine is enabled; otherwise, <c>false</c>.</value>
        public bool Enabled
        {
            get
            {
                return this.enabled;
            }
        }

        /// <summary>
        /// Engine URI
        /// </summary>
        [DataMember(Name = "uri", Order = 1)]
        private Uri uri;

        /// <summary>
        /// Enabled flag
        /// </summary>
        [DataMember(Name = "enabled", Order = 1)]
        private bool enabled;
    }
}
