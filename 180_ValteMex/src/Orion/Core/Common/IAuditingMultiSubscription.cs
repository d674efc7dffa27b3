namespace ValteMex.Orion.Core.Common
{
	/// <summary>
	///     This interface should be implemented by plugins that subscribe to multiple types of indications instead of just
	///     one as specified in IAuditing.SupportedIndicationType
	/// </summary>
	public interface IAuditingMultiSubscription
	{
		string[] GetSubscriptionQueries();
	}
}
