/*
 * Exposes the translator's strings to the browser in two forms. The first is a plain dictionary.
 * The second is a script that sets $swAdmin.debugI18n, $swAdmin.language and $swAdmin.translations
 * on window. Both forms go through GetAllTranslations, and the script form also reads the debug
 * flag and the current culture from the host configuration.
 */
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Web.Http;
using Newtonsoft.Json;
using ValteMex.Administration.Contract.Installer.i18n;
using ValteMex.Administration.Contract;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Installer.ErrorHandler;

namespace ValteMex.Administration.Installer.WebApi
{
    [RoutePrefix("api/i18n")]
    public class LanguageController : BaseApiController
    {
        public LanguageController(ITranslator translator, IHostConfiguration hostConfiguration, IHttpResponseAdapter httpResponseAdapter)
            : base(httpResponseAdapter)
        {
            Require.NotNull(translator, nameof(translator));
            Require.NotNull(hostConfiguration, nameof(hostConfiguration));

            this.translator = translator;
            this.hostConfiguration = hostConfiguration;
        }

        private readonly ITranslator translator;
        private readonly IHostConfiguration hostConfiguration;

        [HttpGet, Route("data")]
        public Dictionary<string, string> Data(string lang)
        {
            // Returns the same dictionary that Javascript writes into its script; Web API content
            // negotiation picks the response format.
            return GetAllTranslations();
        }

        [HttpGet, Route("get")]
        public HttpResponseMessage Javascript()
        {
            return HandleExecution(() =>
                {
                    // JsonConvert.True and JsonConvert.False are the literals true and false, so
                    // the flag lands in the script as a JavaScript boolean.
                    string isDebugEnabled = hostConfiguration.DebugI18n ? JsonConvert.True : JsonConvert.False;
                    // JsonConvert.ToString quotes and escapes the name, so de-DE becomes a quoted
                    // string literal and can follow the equals sign directly.
                    string langName = JsonConvert.ToString(hostConfiguration.CurrentCultureInfo.Name);

                    var data = new StringBuilder();
                    data.Append($@"
var $swAdmin = window.$swAdmin = window.$swAdmin || {{}};
$swAdmin.debugI18n={isDebugEnabled};
$swAdmin.language={langName};
$swAdmin.translations=");
                    // The writer appends straight into the same StringBuilder, after the
                    // "translations=" prefix. Disposing it at the end of the using block flushes
                    // the closing brace before the semicolon is appended.
                    using (JsonWriter print = new JsonTextWriter(new System.IO.StringWriter(data)))
                    {
                        print.Formatting = Formatting.None;
                        print.WriteStartObject();
                        // The writer escapes each key and value. With Formatting.None, a map
                        // holding a→b produces {"a":"b"} on a single line.
                        foreach (var item in GetAllTranslations())
                        {
                            print.WritePropertyName(item.Key);
                            print.WriteValue(item.Value);
                        }
                        print.WriteEndObject();
                    }

                    data.Append(";");

                    var result = new HttpResponseMessage();
                    result.StatusCode = HttpStatusCode.OK;
                    var stringContent = new StringContent(data.ToString(), Encoding.UTF8);
                    result.Content = stringContent;
                    result.Content.Headers.ContentType = new MediaTypeHeaderValue("application/javascript");

                    return result;
                }
            );
        }

        private Dictionary<string, string> GetAllTranslations()
        {
            return translator.GetAllTranslations() as Dictionary<string, string>;
        }
    }
}
