/*
 * Declares the WCF contract for listing technologies and their polling variants, and for managing
 * the assignments that tie a polling variant to net objects. Assignments can be read for one
 * polling ID, for one polling ID limited to chosen net objects, or through a filter across several
 * dimensions. They can be switched on or off for listed objects or for a polling ID as a whole.
 * Both switch operations answer with an int array.
 */
using ValteMex.Orion.Core.Common.Models;
using ValteMex.Orion.Core.Common.Models.Technology;
using ValteMex.Orion.Core.Common.Proxy.Audit;
using ValteMex.Orion.Core.Common.Proxy.Hubble;
using ValteMex.Orion.Core.Common.Proxy.I18N;
using ValteMex.Orion.Core.Models.Technology;
using System.Collections;
using System.Collections.Generic;
using System.ServiceModel;

namespace ValteMex.Orion.Core.Common.BusinessLayer
{
    [ServiceContract(Name = "CoreBusinessLayerTechnology", Namespace = "http://schemas.valtemex.com/2008/Core")]
    [Audit]
    [Hubble]
    [I18N]
    public interface ICoreBusinessLayerTechnology
    {
        [OperationContract(Name = "GetTechnologyList")]
        [NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        IEnumerable<Technology> GetTechnologyList();

        [OperationContract(Name = "GetTechnologyPollingList")]
        [NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        IEnumerable<TechnologyPolling> GetTechnologyPollingList();

        [OperationContract(Name = "EnableDisableTechnologyPollingAssignmentOnNetObjects")]
        [NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        int[] EnableDisableTechnologyPollingAssignmentOnNetObjects(string technologyPollingID, bool enable, int[] netObjectIDs);

        /// <summary>
        /// Takes no net object list, unlike the variant above, so it applies to the polling ID
        /// without restricting to chosen objects.
        /// </summary>
        [OperationContract(Name = "EnableDisableTechnologyPollingAssignment")]
        [NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        int[] EnableDisableTechnologyPollingAssignment(string technologyPollingID, bool enable);
        
        [OperationContract(Name = "GetTechnologyPollingAssignmentsOnNetObjects")]
        [NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        IEnumerable<TechnologyPollingAssignment> GetTechnologyPollingAssignmentsOnNetObjects(string technologyPollingID, int[] netObjectIDs);

        [OperationContract(Name = "GetTechnologyPollingAssignments")]
        [NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        IEnumerable<TechnologyPollingAssignment> GetTechnologyPollingAssignments(string technologyPollingID);

        /// <summary>
        /// Each filter is an array, so a caller can pass several values per dimension. The result
        /// is an ICollection, so unlike the IEnumerable reads, its count is available without
        /// enumerating it.
        /// </summary>
        [OperationContract(Name = "GetTechnologyPollingAssignmentsFiltered")]
        [NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        ICollection<TechnologyPollingAssignment> GetTechnologyPollingAssignmentsFiltered(string[] technologyPollingIDsFilter, int[] netObjectIDsFilter, string[] targetEntitiesFilter, bool[] enabledFilter);
    }
}
