namespace ValteMex.Orion.Core.Common
{
	public interface IAuditing2 : IAuditing
	{
		/// <summary>
		///     Returns a subscibtion query is used when registering to receive indications
		///     If it is a null or empty string, the internal composition will be used (SELECT ... FROM [SupportedInicationType»]).
		/// </summary>
		/// <returns>A properly escaped SubscriptionFilter e.g. 'SELECT account FROM Orion.AuditingEvents WHERE Account = 'SYSTEM'</returns>
		string GetSubscriptionQuery();
	}
}
