using System.Collections.Generic;
using System.ServiceModel;
using ValteMex.Orion.Core.Common.DALs;
using ValteMex.Orion.Core.Common.Proxy.Audit;
using ValteMex.Orion.Core.Common.Proxy.Hubble;
using ValteMex.Orion.Core.Common.Proxy.I18N;

namespace ValteMex.Orion.Core.Common.BusinessLayer
{
    /// <summary>
    /// Interface for CoreBusinessLayerCustomProperty Service
    /// </summary>
    [Audit]
    [I18N]
    [Hubble]
    [ServiceContract(Namespace = "http://schemas.vendor.example/2008/Core", Name = "CoreBusinessLayerCustomProperty")]
    public interface ICoreBusinessLayerCustomProperty
    {
        /// <summary>
        /// Gets list of pre-defined custom properties
        /// </summary>
        [OperationContract(Name = "GetPredefinedCustomProperties")]
        [NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        IList<PredefinedCustomProperty> GetPredefinedCustomProperties(string targetEntity, bool includeAdvanced);

        /// <summary>
        /// Returns whether the specified property name is a system column in the specified table
        /// </summary>
        [OperationContract(Name = "IsSystemProperty")]
        [NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        bool IsSystemProperty(string tableName, string propName);

        /// <summary>
        /// Returns <b>true</b> if the specified sql keyword is in the current list.
        /// </summary>
        [OperationContract(Name = "IsReservedWord")]
        [NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        bool IsReservedWord(string propName);

        /// <summary>
        /// Returns true if the column already exists.
        /// </summary>
        [OperationContract(Name = "IsColumnExists")]
        [NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        bool IsColumnExists(string table, string name);

        /// <summary>
        /// Gets system column names from the database
        /// </summary>
        [OperationContract(Name = "GetSystemPropertyNamesFromDb")]
        [NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        List<string> GetSystemPropertyNamesFromDb(string table);
    }
}
