/*
 * Replaces the response formatters of the controller it decorates with a single JSON formatter
 * that writes camelCase property names. Other controllers keep the global formatters.
 */
using System;
using System.Net.Http.Formatting;
using System.Web.Http.Controllers;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace ValteMex.Orion.HealthPage.WebApi.Controllers
{
    internal class ActiveDiagnosticConfigurationAttribute : Attribute, IControllerConfiguration
    {
        public void Initialize(HttpControllerSettings settings, HttpControllerDescriptor descriptor)
        {
            // Clearing first leaves JSON as the only formatter content negotiation can pick.
            settings.Formatters.Clear();

            var jsonSettings = new JsonMediaTypeFormatter
            {
                SerializerSettings = new JsonSerializerSettings() { ContractResolver = new CamelCasePropertyNamesContractResolver() }
            };

            settings.Formatters.Add(jsonSettings);
        }
    }
}
