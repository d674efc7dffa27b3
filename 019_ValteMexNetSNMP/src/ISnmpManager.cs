using System;
using System.Threading.Tasks;

namespace ValteMex.Net.SNMP
{
    /// <summary>
    /// ISnmpManager is an interface for issuing SNMP Queries using the SNMPManager, where only the Query & Async methods are required.
    /// </summary>
    public interface ISnmpManager : IDisposable
    {
        /// <summary>
        /// Quereies an SNMP agent using the specified SNMPRequest.
        /// </summary>
        /// <param name="request">The request to send.</param>
        /// <returns>SNMPResponse returned from agent. In case of a query failure, the response will contain an empty VarBind list.</returns>
        SNMPResponse Query(SNMPRequest request);

        /// <summary>
        /// Quereies an SNMP agent using the specified SNMPRequest.
        /// </summary>
        /// <param name="request">The request to send.</param>
        /// <param name="useDefaultInfo">When true, this parameter enables fallbacks to request modifications.</param>
        /// <returns>SNMPResponse returned from agent. In case of a query failure, the response will contain an empty VarBind list.</returns>
        SNMPResponse Query(SNMPRequest request, bool useDefaultInfo);

        /// <summary>
        /// Queries an SNMP agent with the specified SNMP Request as an aysnchronous Task.
        /// </summary>
        /// <param name="request">The request to send.</param>
        /// <returns>Task{SNMPResponse} Generic task containing an SNMPResponse</returns>
        Task<SNMPResponse> QueryAsync(SNMPRequest request);
    }
}
