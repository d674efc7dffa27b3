using System;

using ValteMex.Licensing.Gen4.Models;

namespace ValteMex.Licensing.Gen4.Extensions
{
	/// <summary>
	/// Extension methods to help with Proxy parsing
	/// </summary>
	public static class CommunicationExtensions
	{
		/// <summary>
		/// Get Port from Proxy URI
		/// </summary>
		/// <param name="details"></param>
		/// <returns></returns>
		public static int? GetPort(this ProxyDetails details)
			=> details?.ProxyUri != null ? (int?) new Uri(details.ProxyUri).Port : null;

		/// <summary>
		/// Get host or IP from Proxy URI
		/// </summary>
		/// <param name="details"></param>
		/// <returns></returns>
		public static string GetHost(this ProxyDetails details)
			=> details?.ProxyUri != null ? new Uri(details.ProxyUri).Host : null;

		/// <summary>
		/// Clone <see cref="ProxyDetails"/>
		/// </summary>
		/// <param name="details"><see cref="ProxyDetails"/></param>
		/// <returns>A clone of <see cref="ProxyDetails"/></returns>
		public static ProxyDetails Clone(this ProxyDetails details)
		{
			// A null argument throws here, unlike GetPort and GetHost, which return null.
			return new ProxyDetails
			{
				DisallowProxyUse = details.DisallowProxyUse,
				ProxyUri = details.ProxyUri,
				Username = details.Username,
				Password = details.Password
			};
		}
	}
}
