/*
 * Declares the WCF service contract through which clients read event types, events and event
 * summaries as DataTable results and acknowledge events by integer ID. Each operation is published
 * under an explicit wire name in the contract's namespace, and each declares that it may return a
 * SOAP fault carrying CoreFaultContract detail.
 */
using ValteMex.Orion.Core.Models.Events;
using ValteMex.Orion.Core.Common.Proxy.Audit;
using ValteMex.Orion.Core.Common.Proxy.Hubble;
using ValteMex.Orion.Core.Common.Proxy.I18N;
using System;
using System.Collections.Generic;
using System.Data;
using System.ServiceModel;

namespace ValteMex.Orion.Core.Common.BusinessLayer
{
	/// <exclude />
	[ServiceContract(Name = "CoreBusinessLayerEvent", Namespace = "http://schemas.valtemex.com/2008/Core")]
	[AuditAttribute]
	[Hubble]
	[I18N]
	public interface ICoreBusinessLayerEvent
	{
		[OperationContract(Name = "GetEventTypesTable")]
		[NetDataContractFormat]
		[FaultContract(typeof(CoreFaultContract))]
		DataTable GetEventTypesTable();

		[OperationContract(Name = "GetEventsTable")]
		[NetDataContractFormat]
		[FaultContract(typeof(CoreFaultContract))]
		DataTable GetEventsTable(GetEventsParameter param);

        /// <summary>
        /// GetEventsTable and GetEvents take the same GetEventsParameter and both return a
        /// DataTable, but they are separate operations with separate wire names, so changing either
        /// Name breaks clients bound to it.
        /// </summary>
        [OperationContract(Name = "GetEvents")]
		[NetDataContractFormat]
		[FaultContract(typeof(CoreFaultContract))]
		DataTable GetEvents(GetEventsParameter param);

		[OperationContract(Name = "AcknowledgeEvents")]
		[NetDataContractFormat]
		[FaultContract(typeof(CoreFaultContract))]
		void AcknowledgeEvents(List<int> events);

		/// <summary>
		/// The summary is scoped by one object ID together with its type string and a from/to date
		/// range, and the limitation IDs travel as a plain List&lt;int&gt;.
		/// </summary>
		[OperationContract(Name = "GetEventSummaryTable")]
		[NetDataContractFormat]
		[FaultContract(typeof(CoreFaultContract))]
		DataTable GetEventSummaryTable(int netObjectID, string netObjectType, DateTime fromDate, DateTime toDate, List<int> limitationIDs);
	}
}
