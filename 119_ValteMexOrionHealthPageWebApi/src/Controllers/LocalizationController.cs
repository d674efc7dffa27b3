/*
 * Serves UI translations in two ways. Data returns the translator's map through the normal
 * formatter. Get returns a JavaScript snippet that puts the debug flag, the culture name and the
 * same map on a global object. The global's name comes from the module query value, which
 * VerifyModuleName limits to URL-safe characters and otherwise replaces with swOHP.
 */
using Microsoft.AspNet.SignalR.Json;
using Newtonsoft.Json;
using ValteMex.Administration.Contract;
using ValteMex.Administration.Contract.Installer.i18n;
using ValteMex.Administration.Contract.Utils;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Web.Http;
using System.Web.Security.AntiXss;

namespace ValteMex.Orion.HealthPage.WebApi.Controllers
{
    [RoutePrefix("api/healthpage/l10n")]
    public class LocalizationController : ApiController
    {
        private readonly ITranslator translator;
        private readonly IHostConfiguration hostConfiguration;

        public LocalizationController(ITranslator translator, IHostConfiguration hostConfiguration)
        {
            Require.NotNull(translator, nameof(translator));
            Require.NotNull(hostConfiguration, nameof(hostConfiguration));

            this.translator = translator;
            this.hostConfiguration = hostConfiguration;
        }

        [HttpGet]
        [Route("data")]
        public IDictionary<string, string> Data(string lang)
        {
            return GetAllTranslations();
        }

        [HttpGet]
        [Route("get")]
        public HttpResponseMessage Get(string module = null)
        {
            // JsonConvert.True, JsonConvert.False and JsonConvert.ToString give literal JavaScript
            // tokens, and the culture name becomes a quoted, escaped string.
            var debugI18n = hostConfiguration.DebugI18n ? JsonConvert.True : JsonConvert.False;
            var culture = JsonConvert.ToString(hostConfiguration.CurrentCultureInfo.Name);
            var moduleVariable = VerifyModuleName(module);

            var builder = new StringBuilder();
            // Each $ before an interpolation hole is literal, so the global gets a leading $, for
            // example $swOHP. The doubled braces emit an empty object literal, and an existing
            // global is reused.
            builder.Append($@"
var ${moduleVariable} = window.${moduleVariable} = window.${moduleVariable} || {{}};
${moduleVariable}.debugI18n={debugI18n};
${moduleVariable}.language={culture};
${moduleVariable}.translations=");

            // The writer appends straight into builder. The semicolon is added after the using
            // block so the JSON object is complete first.
            using (JsonWriter jsonWriter = new JsonTextWriter(new StringWriter(builder)))
            {
                jsonWriter.Formatting = Formatting.None;
                jsonWriter.WriteStartObject();
                foreach (var kvp in GetAllTranslations())
                {
                    jsonWriter.WritePropertyName(kvp.Key);
                    jsonWriter.WriteValue(kvp.Value);
                }
                jsonWriter.WriteEndObject();
            }
            builder.Append(";");

            var response = new HttpResponseMessage()
            {
                StatusCode = HttpStatusCode.OK,
                Content = new StringContent(builder.ToString(), Encoding.UTF8)
            };
            // Typed as a script so a page can load it directly.
            response.Content.Headers.ContentType = new MediaTypeHeaderValue("application/javascript");
            return response;
        }

        /// <summary>
        /// The as cast yields null when the translator's result is not a Dictionary&lt;string,
        /// string&gt;.
        /// </summary>
        private Dictionary<string, string> GetAllTranslations()
        {
            return translator.GetAllTranslations() as Dictionary<string, string>;
        }
        
        private string VerifyModuleName(string module)
        {
            if (string.IsNullOrEmpty(module))
            {
                return "swOHP";
            }
            //Do not allow multiple lines in 'module' name
            module = module.Replace("\r", "").Replace("\n", "").Trim();
            // URL encoding leaves letters and digits unchanged, so a name it alters, such as one
            // with a space or quote, is replaced by the default.
            if (!AntiXssEncoder.UrlEncode(module).Equals(module))
            {
                return "swOHP";
            }
            return module;
        }
    }
}
