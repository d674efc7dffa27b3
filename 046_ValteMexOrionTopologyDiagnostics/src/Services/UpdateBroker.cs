/*
 * Pushes a diagnostic result to SignalR clients of TopologyDiagnosticsHub. The target group is
 * named after the result's source and destination nodes, which are read from InputData. The result
 * is serialized with camel-cased property names and sent as raw JSON.
 */
using System;
using Microsoft.AspNet.SignalR;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Logging;
using ValteMex.Orion.TopologyDiagnostics.WebApi.Hubs;
using ValteMex.Orion.TopologyDiagnostics.WebApi.Models;

namespace ValteMex.Orion.TopologyDiagnostics.WebApi.Services
{
    public class UpdateBroker : IUpdateBroker
    {
        private static readonly Log s_logger = new Log(typeof(UpdateBroker));
        private static readonly Lazy<JsonSerializerSettings> s_serializerSettings = new Lazy<JsonSerializerSettings>(
            () => new JsonSerializerSettings
            {
                ContractResolver = new CamelCasePropertyNamesContractResolver()
            });


        private static JsonSerializerSettings SerializerSettings => s_serializerSettings.Value;

        public void PublishDiagnosticResult(ActiveDiagnosticResult result)
        {
            // A result whose InputData does not yield two node ids is dropped without being sent.
            if (!TryParseInputData(result.InputData, out var sourceNodeId, out var destinationNodeId))
            {
                return;
            }

            IHubContext hubContext = GlobalHost.ConnectionManager.GetHubContext<TopologyDiagnosticsHub>();
            string json = JsonConvert.SerializeObject(result, SerializerSettings);
            // For source 5 and destination 7 the group is src:5.dest:7.
            string group = $"src:{sourceNodeId}.dest:{destinationNodeId}";
            // JRaw sends the JSON text as an object rather than as a quoted string; the client
            // method name is resolved dynamically at call time.
            hubContext.Clients.Group(group).publishDiagnosticResult(new JRaw(json));
        }

        private static bool TryParseInputData(string json, out int sourceNodeId, out int destinationNodeId)
        {
            if (!string.IsNullOrEmpty(json))
            {
                try
                {
                    // For [5,7] this yields 5 and 7. For [5] the count check fails and the method
                    // returns false. Extra elements are ignored, and text that is not JSON is
                    // logged and also returns false.
                    var array = JArray.Parse(json);
                    if (array.Count >= 2)
                    {
                        sourceNodeId = array[0].Value<int>();
                        destinationNodeId = array[1].Value<int>();
                        return true;
                    }
                }
                catch (JsonException e)
                {
                    s_logger.Error("An exception occured while parsing Topology Test InputData.", e);
                }
            }

            sourceNodeId = 0;
            destinationNodeId = 0;
            return false;
        }
    }
}
