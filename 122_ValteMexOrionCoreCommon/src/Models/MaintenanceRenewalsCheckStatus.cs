using System;
using System.Runtime.Serialization;

namespace ValteMex.Orion.Core.Common.Models
{
	/// <summary>
	/// State of the maintenance-renewals check (ICoreBusinessLayerMaintenanceRenewalStatus).
	/// </summary>
	[Serializable]
	[DataContract(Name = "MaintenanceRenewalsCheckStatus", Namespace = "http://schemas.valtemex.com/2008/Core")]
	public class MaintenanceRenewalsCheckStatus
	{
	}
}
