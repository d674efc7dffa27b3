/*
 * Declares the WCF contract for module queries: whether a module is installed, looked up by tag or
 * by tab name, the installed module list, license and saturation information, and a module's
 * Version. It also carries node note operations, adding a note for a node with an account ID and a
 * caller-supplied modification time, and reading notes one page at a time through a
 * PageableNodeNoteRequest.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using ValteMex.Orion.Core.Common.Models;
using ValteMex.Orion.Core.Common.Proxy.Audit;
using ValteMex.Orion.Core.Common.Proxy.Hubble;
using ValteMex.Orion.Core.Common.Proxy.I18N;

namespace ValteMex.Orion.Core.Common.BusinessLayer
{
	/// <exclude />
	[ServiceContract(Name = "CoreBusinessLayerModule", Namespace = "http://schemas.valtemex.com/2008/Core")]
	[AuditAttribute]
	[Hubble]
	[I18N]
	public interface ICoreBusinessLayerModule
	{
		[OperationContract(Name = "IsModuleInstalled")]
		[NetDataContractFormat]
		[FaultContract(typeof(CoreFaultContract))]
		bool IsModuleInstalled(string moduleTag);

		/// <summary>
		/// Answers the installed question from a tab name string instead of a module tag.
		/// </summary>
		[OperationContract(Name = "IsModuleInstalledbyTabName")]
		[NetDataContractFormat]
		[FaultContract(typeof(CoreFaultContract))]
		bool IsModuleInstalledbyTabName(string moduleTabName);

		[OperationContract(Name = "GetInstalledModules")]
		[NetDataContractFormat]
		[FaultContract(typeof(CoreFaultContract))]
		List<ModuleInfo> GetInstalledModules();

		[OperationContract(Name = "GetModuleLicenseInformation")]
		[NetDataContractFormat]
		[FaultContract(typeof(CoreFaultContract))]
		List<ModuleLicenseInfo> GetModuleLicenseInformation();

		[OperationContract(Name = "GetModuleVersion")]
		[NetDataContractFormat]
		[FaultContract(typeof(CoreFaultContract))]
		Version GetModuleVersion(string moduleTag);

        [OperationContract(Name = "GetModuleSaturationInformation")]
        [NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        List<ModuleLicenseSaturationInfo> GetModuleSaturationInformation();

        /// <summary>
        /// The modification time is passed in by the caller as a DateTime, not set by the contract,
        /// and the result is a bool.
        /// </summary>
        [OperationContract(Name = "AddNodeNote")]
        [NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        bool AddNodeNote(int nodeId, string accountId, string note, DateTime modificationDateTime);

        /// <summary>
        /// The paging inputs travel inside PageableNodeNoteRequest and the page comes back as a
        /// NodeNotesPage.
        /// </summary>
        [OperationContract(Name = "GetNodeNotes")]
        [NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        NodeNotesPage GetNodeNotes(PageableNodeNoteRequest request);
    }
}
