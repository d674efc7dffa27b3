using System.Collections.Generic;
using ValteMex.Orion.Core.Common.Models;

namespace ValteMex.Orion.Core.Common.Notification
{
    /// <summary>
    /// Notification that will be generated when a database change occurs on a Interfaces table.
    /// Table is part of core, but the notification is defined here mainly for testing purpose. 
    /// This class can be used directly only in case that a interface is not going to be altered also in future. For extensibility should be extended.
    /// </summary>
    public sealed class InterfaceNotification : CommonNotification
    {
        private readonly Interface _interface;

        /// <summary>
        /// Constructor which accepts the local system name and change data as parameters
        /// </summary>
        /// <param name="indicationType"></param>
        /// <param name="interface"></param>
        public InterfaceNotification(string indicationType, Interface @interface) : base(indicationType)
        {
            // A null interface is accepted here but throws NullReferenceException when
            // SourceInstanceProperties is read.
            _interface = @interface;
        }

        /// <summary>
        /// Dictionary of key value pairs that represents entity that was changed.
        /// </summary>
        protected override IDictionary<string, object> GetSourceInstanceProperties()
        {
            // With no source dictionary, the base returns a new empty one, so these keys make up
            // the whole result.
            var result = base.GetSourceInstanceProperties();
            result["InstanceType"] = "Orion.NPM.Interfaces";
            result["NodeID"] = _interface.NodeID;
            result["InterfaceID"] = _interface.InterfaceID;
            return result;
        }
    }
}
