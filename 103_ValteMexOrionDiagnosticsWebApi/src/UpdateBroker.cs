/*
 * Broadcasts a diagnostics object to every client connected to the DiagnosticHub. The object is
 * serialized once with camel-case property names and wrapped in JRaw, so SignalR passes the
 * ready-made JSON through instead of serializing it again with its own settings.
 */
using System;
using Microsoft.AspNet.SignalR;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using ValteMex.Orion.Diagnostics.WebApi.Hubs;
using ValteMex.Orion.Diagnostics.WebApi.Models;

namespace ValteMex.Orion.Diagnostics.WebApi
{
	public class UpdateBroker : IUpdateBroker
	{
		/// <summary>
		/// Lazy builds the settings once, on first use, and shares them across calls.
		/// </summary>
		private static readonly Lazy<JsonSerializerSettings> serializerSettings = new Lazy<JsonSerializerSettings>(() => new JsonSerializerSettings
		    {
		        ContractResolver = new CamelCasePropertyNamesContractResolver()
		    });

		private static JsonSerializerSettings SerializerSettings => serializerSettings.Value;

	    public void ReportProgress(DiagnosticsObject diagObject)
	    {
	        var hubContext = GlobalHost.ConnectionManager.GetHubContext<DiagnosticHub>();
	        var serializeObject = JsonConvert.SerializeObject(diagObject, SerializerSettings);
	        hubContext.Clients.All.publishDiagnosticProgress(new JRaw(serializeObject));
	    }
	}
}
