using System.Net;
using System.Threading.Tasks;

namespace ValteMex.Orion.LogMgmt.Shared.Utility
{
	/// <summary>
	/// With checkCache false the cache is bypassed for reading but the fresh result is still
	/// stored.
	/// </summary>
	public interface IDnsWrapper
	{
		Task<IPAddress[]> GetHostAddressesAsync(string hostNameOrAddress, bool checkCache);
		IPAddress[] GetHostAddresses(string hostNameOrAddress, bool checkCache);
		string[] GetHostAddressStrings(string hostNameOrAddress, bool checkCache);

		IPAddress[] GetLocalAddresses(bool checkCache);
		string[] GetLocalAddressStrings(bool checkCache);

		bool CacheContains(string hostNameOrAddress);
	}
}
