/*
 * Declares what an SNMP manager exposes: default request settings, an outstanding-query count, two
 * query methods, cancellation and disposal.
 */
using System.Net.Sockets;

namespace ValteMex.Net.SNMP
{
	#region definition of ISNMPManager

	public interface ISNMPManager
	{
		SNMPRequest DefaultInfo
		{
			get;
		}

		int OutstandingQueries
		{
			get;
		}

		/// <summary>
		/// Unlike Query, this returns a bool and passes error details back through out parameters.
		/// </summary>
		bool BeginQuery(SNMPRequest snmpRequest, bool useDefaultInfo, out int errorNumber, out string errorDescription);

		SNMPResponse Query(SNMPRequest snmpRequest, bool useDefaultInfo);

		void Cancel();

		void Dispose();
	}

	#endregion

}
