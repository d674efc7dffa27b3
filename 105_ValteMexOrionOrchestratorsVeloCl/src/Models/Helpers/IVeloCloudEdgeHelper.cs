/*
 * Declares helpers that pull IP and MAC address lists out of edge details and rewrite a MAC string
 * into one consistent format.
 */
using System.Collections.Generic;
using ValteMex.Orion.Orchestrators.VeloCloud.Api.Models.ResultModels;

namespace ValteMex.Orion.Orchestrators.VeloCloud.Api.Models.Helpers
{
    public interface IVeloCloudEdgeHelper
    {
        IEnumerable<string> GetEdgeIps(EdgeDetailsModel edgeDevice);
        IEnumerable<string> GetEdgeMacAddresses(EdgeDetailsModel edgeDevice);
        string NormalizeMacFormat(string mac);
    }
}
