using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ValteMex.InformationService.Contract2
{
    /// <summary>
    /// Settings for the information service calls made on this thread while the context is open
    /// (the innermost open context is Current); InfoServiceProxy sends them with each call.
    /// Disposing the context makes the one it replaced current again.
    /// </summary>
    [DataContract(Name = "SwisSettings", Namespace = InformationServiceNamespace.Value)]
    public class SwisSettingsContext : IDisposable
    {
        [ThreadStatic]
        private static Stack<SwisSettingsContext> open;

        public SwisSettingsContext()
        {
            (open ?? (open = new Stack<SwisSettingsContext>())).Push(this);
        }

        public static SwisSettingsContext Current => open != null && open.Count > 0 ? open.Peek() : null;

        /// <summary>Whether the query is run on the federated servers too; unset leaves it to the service.</summary>
        [DataMember]
        public bool? FederationEnabled { get; set; }

        /// <summary>Whether errors of federated servers are appended to the result instead of failing it.</summary>
        [DataMember]
        public bool? AppendErrors { get; set; }

        /// <summary>How long the service may take over the query; unset leaves it to the service.</summary>
        [DataMember]
        public TimeSpan? DataProviderTimeout { get; set; }

        public void Dispose()
        {
            if (open != null && open.Contains(this))
            {
                while (open.Pop() != this)
                {
                }
            }
        }
    }
}
