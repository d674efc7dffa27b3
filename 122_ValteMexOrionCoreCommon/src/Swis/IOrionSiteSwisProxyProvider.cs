namespace ValteMex.Orion.Core.Common.Swis
{
	/// <summary>
	/// SWIS connections per Orion site: the local site or a remote one through its connector.
	/// </summary>
	public interface IOrionSiteSwisProxyProvider
	{
		SwisConnectionProxy CreateProxy(int siteId);

		string GetImpersonatedUserName(int siteId);
	}
}
