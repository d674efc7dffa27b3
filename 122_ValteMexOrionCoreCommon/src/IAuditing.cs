/*
 * Contract for an audit plugin that names the indication and action types it handles, splits a
 * notification into data containers, and renders each container as plain or HTML text.
 */
using System.Collections.Generic;
using ValteMex.Orion.Core.Common.Indications;

namespace ValteMex.Orion.Core.Common
{
	public interface IAuditing
	{
		string SupportedIndicationType { get; }

		IEnumerable<AuditActionType> SupportedActionTypes { get; }

		string PluginName { get; }

		IEnumerable<AuditDataContainer> ComposeDataContainers(AuditNotificationContainer auditNotificationContainer);

		string GetMessage(AuditDataContainer auditDataContainer);
		string GetHTMLMessage(AuditDataContainer auditDataContainer);
	}
}
