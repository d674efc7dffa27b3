namespace ValteMex.Orion.Core.Common.Swis
{
	/// <summary>
	/// Opens SWIS connections to remote Orion sites of one kind, named by Tag. Exported through MEF
	/// by the module that links such sites; OrionSiteSwisProxyProvider picks it by the site's tag.
	/// </summary>
	public interface IOrionSiteSwisConnector
	{
		string Tag { get; }

		SwisConnectionProxy GetProxy(int siteId);

		string GetImpersonatedUserName(int siteId);
	}
}
