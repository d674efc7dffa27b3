/*
 * When a controller carries this attribute, its formatter list is replaced with a single JSON
 * formatter that uses camel-case property names.
 */
using Newtonsoft.Json.Serialization;
using System;
using System.Net.Http.Formatting;
using System.Web.Http.Controllers;

namespace ValteMex.Orion.Diagnostics.WebApi.Controllers
{
    class DiagnosticConfigurationAttribute : Attribute, IControllerConfiguration
    {
        public void Initialize(HttpControllerSettings settings, HttpControllerDescriptor descriptor)
        {
            // Clearing first leaves this JSON formatter as the only one, so these settings are the
            // only ones this controller uses to read requests and write responses.
            settings.Formatters.Clear();
            var jsonFormatter = new JsonMediaTypeFormatter()
            {
                SerializerSettings = new Newtonsoft.Json.JsonSerializerSettings
                {
                    ContractResolver = new CamelCasePropertyNamesContractResolver()
                }
            };
            settings.Formatters.Add(jsonFormatter);
        }
    }
}
