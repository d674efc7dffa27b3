/*
 * Declares the WCF contract for job engines: enumerating them, reading one by integer ID with or
 * without its polling settings, mapping a net object string to an engine ID, and sending poll,
 * job, cancel, remove and rediscover requests for net objects. Net objects are addressed by string
 * ID while engines and nodes use integers. Settings changes reach the engines either as a refresh
 * from the database or as explicit interval values.
 */
using System.Collections.Generic;
using System.ServiceModel;
using ValteMex.Orion.Core.Common.Models;
using ValteMex.Orion.Core.Common.Proxy.Audit;
using ValteMex.Orion.Core.Common.Proxy.Hubble;
using ValteMex.Orion.Core.Common.Proxy.I18N;

namespace ValteMex.Orion.Core.Common.BusinessLayer
{
	/// <exclude />
	[ServiceContract(Name = "CoreBusinessLayerJobEngine", Namespace = "http://schemas.valtemex.com/2008/Core")]
	[AuditAttribute]
	[Hubble]
	[I18N]
	public interface ICoreBusinessLayerJobEngine
    {
		[OperationContract(Name = "EnumerateJobEngines")]
		[NetDataContractFormat]
		[FaultContract(typeof(CoreFaultContract))]
		List<JobEngineInfo> EnumerateJobEngines();

		[OperationContract(Name = "GetEngine")]
		[NetDataContractFormat]
		[FaultContract(typeof(CoreFaultContract))]
		JobEngineInfo GetEngine(int engineId);

		[OperationContract(Name = "GetEngineWithPollingSettings")]
		[NetDataContractFormat]
		[FaultContract(typeof(CoreFaultContract))]
		JobEngineInfo GetEngineWithPollingSettings(int engineId);

		/// <summary>
		/// Maps a net object string to the integer engine ID that the engine-level operations in
		/// this contract accept.
		/// </summary>
		[OperationContract(Name = "GetEngineIdForNetObject")]
		[NetDataContractFormat]
		[FaultContract(typeof(CoreFaultContract))]
		int GetEngineIdForNetObject(string netObject);

		/// <summary>
		/// PollNow, JobNowByJobKey and CancelNow return nothing, so a caller learns of failure only
		/// through a CoreFaultContract fault; JobNowByJobKey adds a job key string alongside the
		/// net object ID.
		/// </summary>
		[OperationContract(Name = "PollNow")]
		[NetDataContractFormat]
		[FaultContract(typeof(CoreFaultContract))]
		void PollNow(string netObjectId);

		[OperationContract(Name = "JobNowByJobKey")]
		[NetDataContractFormat]
		[FaultContract(typeof(CoreFaultContract))]
		void JobNowByJobKey(string netObjectId, string jobKey);

		/// <summary>
		/// Unlike PollNow, this operation returns a string to the caller.
		/// </summary>
		[OperationContract(Name = "PollNodeNow")]
		[NetDataContractFormat]
		[FaultContract(typeof(CoreFaultContract))]
		string PollNodeNow(string netObjectId);

		[OperationContract(Name = "CancelNow")]
		[NetDataContractFormat]
		[FaultContract(typeof(CoreFaultContract))]
		void CancelNow(string netObjectId);

		[OperationContract(Name = "RemoveNetObject")]
		[NetDataContractFormat]
		[FaultContract(typeof(CoreFaultContract))]
		void RemoveNetObject(string netObjectId);

		/// <summary>
		/// List form of RemoveNetObject, taking many string IDs in one call.
		/// </summary>
		[OperationContract(Name = "RemoveNetObjects")]
		[NetDataContractFormat]
		[FaultContract(typeof(CoreFaultContract))]
		void RemoveNetObjects(List<string> netObjectIds);

		[OperationContract(Name = "Rediscover")]
		[NetDataContractFormat]
		[FaultContract(typeof(CoreFaultContract))]
		void Rediscover(string netObjectId);

		[OperationContract(Name = "RefreshSettingsFromDatabase")]
		[NetDataContractFormat]
		[FaultContract(typeof(CoreFaultContract))]
		void RefreshSettingsFromDatabase();

		/// <summary>
		/// The four int intervals are positional in the order node, interface, volume, rediscovery;
		/// the contract carries no unit, and swapping two of these same-typed arguments still
		/// compiles.
		/// </summary>
		[OperationContract(Name = "ApplyPollingIntervals")]
		[NetDataContractFormat]
		[FaultContract(typeof(CoreFaultContract))]
		void ApplyPollingIntervals(int nodePollInterval, int interfacePollInterval, int volumePollInterval, int rediscoveryInterval);

		/// <summary>
		/// Same positional order as ApplyPollingIntervals, without the rediscovery value.
		/// </summary>
		[OperationContract(Name = "ApplyStatPollingIntervals")]
		[NetDataContractFormat]
		[FaultContract(typeof(CoreFaultContract))]
		void ApplyStatPollingIntervals(int nodePollInterval, int interfacePollInterval, int volumePollInterval);

		/// <summary>
		/// Takes the target engine ID first, then an array of node IDs, and returns an int.
		/// </summary>
		[OperationContract(Name = "UpdateNodesPollingEngine")]
		[NetDataContractFormat]
		[FaultContract(typeof(CoreFaultContract))]
		int UpdateNodesPollingEngine(int engineId, int[] nodeIds);
    }
}
