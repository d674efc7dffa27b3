using ValteMex.Orion.Core.Models.Discovery;

namespace ValteMex.Orion.Core.Models.Interfaces
{
	/// <summary> A plug-in result that can take in the result of another scan. </summary>
	public interface IDiscoveryPluginResultMerge
	{
		/// <summary>
		/// Adds the objects of <paramref name="otherResults"/>, translating their ids through
		/// <paramref name="objectMapping"/>.
		/// </summary>
		void MergeResults(DiscoveryPluginResultBase otherResults, DiscoveryPluginResultObjectMapping objectMapping, int? profileId);
	}
}
