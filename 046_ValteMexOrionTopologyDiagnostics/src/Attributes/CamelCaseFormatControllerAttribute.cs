/*
 * Controller-level configuration that replaces the controller's response formatters with a single
 * JSON formatter that writes property names in camel case; Web API applies it when it builds the
 * controller descriptor.
 */
using System;
using System.Net.Http.Formatting;
using System.Web.Http.Controllers;
using Newtonsoft.Json.Serialization;

namespace ValteMex.Orion.TopologyDiagnostics.WebApi.Attributes
{
    internal sealed class CamelCaseFormatControllerAttribute : Attribute, IControllerConfiguration
    {
        public void Initialize(HttpControllerSettings settings,
                               HttpControllerDescriptor descriptor)
        {
            // Clearing first drops the default formatters, including XML, so the controller only
            // ever answers in JSON.
            settings.Formatters.Clear();
            settings.Formatters.Add(new JsonMediaTypeFormatter
            {
                SerializerSettings = new Newtonsoft.Json.JsonSerializerSettings
                {
                    ContractResolver = new CamelCasePropertyNamesContractResolver()
                }
            });
        }
    }
}
