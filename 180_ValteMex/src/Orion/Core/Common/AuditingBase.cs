using System.Collections.Generic;
using ValteMex.Orion.Core.Common.Indications;

namespace ValteMex.Orion.Core.Common
{
	/// <summary>
	/// All plugins will inherit from this base class.
	/// </summary>
	public abstract class AuditingBase : IAuditing2, IAuditing
	{
		public abstract string SupportedIndicationType { get; }

		/// <summary>
		/// Collection of SupportedActionTypes Example: Dictionary.Add( IndicationCodes.Core.UserLogin, AuditType.Added );
		/// It describe the business action (AuditType enum) depending on the business event that is based on indication type.
		/// It is used to compose AuditDataContainer( by CompositeDataContainer function).
		/// </summary>
		public abstract IEnumerable<AuditActionType> SupportedActionTypes { get; }

		public abstract string PluginName { get; }

		/// <summary>
		///     Saying that event handler (mesage inspector) gets this indication notification it composes audit message by itself.
		///     This function is a part of event handler (mesage inspector), there is a responsible for registration, listening,
		///     persisting of audit message.
		///     Important note is that composing of message is the synchronous operation of the indication notification,
		///     so the size of audit information shuld be as low as possible.
		/// </summary>
		/// <param name="auditNotificationContainer">Save as tuple - indication type, properties in some format.</param>
		/// <returns></returns>
		public abstract IEnumerable<AuditDataContainer> ComposeDataContainers(AuditNotificationContainer auditNotificationContainer);

		/// <summary>
		///     Method translates audit data container (data) into readable information.
		///     It does not do any query to orion database because it is simple text representation.
		/// </summary>
		/// <param name="auditDataContainer"> </param>
		/// <returns>Message representation in text</returns>
		public abstract string GetMessage(AuditDataContainer auditDataContainer);

		public abstract string GetHTMLMessage(AuditDataContainer auditDataContainer);

		/// <summary>
		///     Returns a subscibtion query is used when registering to receive indications
		///     If it is a null or empty string, the internal composition will be used (SELECT ... FROM [SupportedInicationType»]).
		/// </summary>
		/// <returns>A properly escaped SubscriptionFilter e.g. 'SELECT account FROM Orion.AuditingEvents WHERE Account = 'SYSTEM'</returns>
		public abstract string GetSubscriptionQuery();
	}
}
