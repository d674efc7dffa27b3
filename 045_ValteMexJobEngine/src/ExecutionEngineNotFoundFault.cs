using System.Runtime.Serialization;

namespace ValteMex.JobEngine
{
	/// <summary>
	/// This fault is thrown when job enginge doesn't have requested execution engine
	/// </summary>
	[DataContract(Name="ExecutionEngineNotFoundFault", Namespace="http://schemas.valtemex.com/2008/03/jobengine")]
	[System.Serializable]
	public class ExecutionEngineNotFoundFault
	{
        /// <summary>
        /// Initializes a new instance of the <see cref="ExecutionEngineNotFoundFault"/> class.
        /// </summary>
        /// <param name="uri">The engine URI.</param>
        public ExecutionEngineNotFoundFault(System.Uri uri)
        {
            // A null URI is accepted here, unlike in ExecutionEngineInfo, so EngineUri may be null
            // on the receiving side.
            this.uri = uri;
        }

        /// <summary>
        /// Gets the engine URI.
        /// </summary>
        public System.Uri EngineUri
        {
            get
            {
                return this.uri;
            }
        }

        /// <summary>
        /// Serialized under the name "Uri", so the member name on the wire differs from the
        /// property name.
        /// </summary>
        [DataMember(Name = "Uri", Order = 1)]
        private System.Uri uri;
	}
}
