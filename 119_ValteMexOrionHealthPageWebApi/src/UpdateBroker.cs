/*
 * Pushes a diagnostic result to every client connected to the activediagnostic hub, serialized
 * once with camel-cased property names.
 */
using Microsoft.AspNet.SignalR;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using ValteMex.Orion.HealthPage.WebApi.Hubs;
using ValteMex.Orion.HealthPage.WebApi.Models;
using System;

namespace ValteMex.Orion.HealthPage.WebApi
{
    public class UpdateBroker : IUpdateBroker
    {
        /// <summary>
        /// The settings are built once, on first use, and are shared by all calls.
        /// </summary>
        private static readonly Lazy<JsonSerializerSettings> _serializerSettings = new Lazy<JsonSerializerSettings>(() =>
        {
            return new JsonSerializerSettings() { ContractResolver = new CamelCasePropertyNamesContractResolver() };
        });

        private static JsonSerializerSettings SerializerSettings => _serializerSettings.Value;

        public void PublishDiagnosticResult(ActiveDiagnosticResult result)
        {
            var hubContext = GlobalHost.ConnectionManager.GetHubContext<ActiveDiagnosticsHub>();
            var json = JsonConvert.SerializeObject(result, SerializerSettings);
            // Wrapping the JSON in JRaw makes SignalR send it as an object instead of encoding it
            // again as a string.
            hubContext.Clients.All.publishDiagnosticResult(new Newtonsoft.Json.Linq.JRaw(json));
        }
    }
}
