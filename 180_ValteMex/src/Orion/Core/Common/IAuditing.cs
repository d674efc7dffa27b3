using System.Collections.Generic;
using ValteMex.Orion.Core.Common.Indications;

namespace ValteMex.Orion.Core.Common
{
	/// <summary>
	///     All plugins has to implements this interface.
	/// </summary>
	public interface IAuditing
	{
		string SupportedIndicationType { get; }

		/// <summary>
		/// Collection of SupportedActionTypes Example: Dictionary.Add( IndicationCodes.Core.UserLogin, AuditType.Added );
		/// It describe the business action (AuditType enum) depending on the business event that is based on indication type.
		/// It is used to compose AuditDataContainer( by CompositeDataContainer function).
		/// </summary>
		IEnumerable<AuditActionType> SupportedActionTypes { get; }

		string PluginName { get; }

		/// <summary>
		///     Saying that event handler (mesage inspector) gets this indication notification it composes audit message by itself.
		///     This function is a part of event handler (mesage inspector), there is a responsible for registration, listening,
		///     persisting of audit message.
		///     Important note is that composing of message is the synchronous operation of the indication notification,
		///     so the size of audit information shuld be as low as possible.
		/// </summary>
		/// <param name="auditNotificationContainer">Save as tuple - indication type, properties in some format.</param>
		/// <returns></returns>
		IEnumerable<AuditDataContainer> ComposeDataContainers(AuditNotificationContainer auditNotificationContainer);

		/// <summary>
		///     Method translates audit data container (data) into readable information.
		///     It does not do any query to orion database because it is simple text representation.
		/// </summary>
		/// <param name="auditDataContainer"> </param>
		/// <returns>Message representation in text</returns>
		string GetMessage(AuditDataContainer auditDataContainer);

		string GetHTMLMessage(AuditDataContainer auditDataContainer);
	}
}
