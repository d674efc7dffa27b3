/*
 * Declares the WCF contract for volume records. It covers creating, reading, updating and deleting
 * single volumes, fetching several by ID, reading selected custom properties, and changing the
 * polling interval in bulk. Single-volume writes take the whole Volume model, and InsertVolume
 * returns an int.
 */
using ValteMex.Orion.Core.Common.Models;
using ValteMex.Orion.Core.Common.Proxy.Audit;
using ValteMex.Orion.Core.Common.Proxy.Hubble;
using ValteMex.Orion.Core.Common.Proxy.I18N;
using System.Collections;
using System.Collections.Generic;
using System.ServiceModel;

namespace ValteMex.Orion.Core.Common.BusinessLayer
{
    [ServiceContract(Name = "CoreBusinessLayerVolume", Namespace = "http://schemas.valtemex.com/2008/Core")]
    [Audit]
    [Hubble]
    [I18N]
    public interface ICoreBusinessLayerVolume
    {
        /// <summary>
        /// Takes the full Volume rather than just its ID.
        /// </summary>
        [OperationContract(Name = "DeleteVolume")]
        [NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        void DeleteVolume(Volume volume);

        [OperationContract(Name = "InsertVolume")]
        [NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        int InsertVolume(Volume volume);

        [OperationContract(Name = "UpdateVolume")]
        [NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        void UpdateVolume(Volume volume);

        [OperationContract(Name = "GetVolume")]
        [NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        Volume GetVolume(int volumeID);

        /// <summary>
        /// Scoped by an engine ID rather than a list of volumes.
        /// </summary>
        [OperationContract(Name = "BulkUpdateVolumePollingInterval")]
        [NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        void BulkUpdateVolumePollingInterval(int pollInterval, int engineId);
        
        /// <summary>
        /// Requests only the property names given in properties. The result is keyed by string with
        /// object values.
        /// </summary>
        [OperationContract(Name = "GetVolumeCustomProperties")]
        [NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        Dictionary<string, object> GetVolumeCustomProperties(int volumeId, ICollection<string> properties);

        /// <summary>
        /// Fetches several volumes in one call from an array of IDs and returns them as a Volumes
        /// collection.
        /// </summary>
        [OperationContract(Name = "GetVolumesByIds")]
        [NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        Volumes GetVolumesByIds(int[] volumeIds);
    }
}
