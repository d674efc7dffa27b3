/*
 * Serves a JavaScript snippet that merges the current culture's translation strings and the
 * branding labels into the global Fdk object. The language comes from the host configuration's
 * current culture, the translation JSON from LocalizationExtractor reading the resource provider,
 * and the branding JSON from the injected options. All three are spliced into one script template
 * and returned as a UTF-8 application/javascript response.
 */
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Web.Http;
using ValteMex.Administration.Common.Options;
using ValteMex.Administration.Contract;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Installer.ErrorHandler;
using ValteMex.Administration.Installer.Utils.Resources;

namespace ValteMex.Administration.Installer.WebApi
{
    [RoutePrefix("api/l10n")]
    public class L10nController : BaseApiController
    {
        public L10nController(IOptions options, IResourceProvider resourceProvider, IHostConfiguration hostConfiguration,
            IHttpResponseAdapter httpResponseAdapter)
            : base(httpResponseAdapter)
        {
            // All three dependencies are checked here, so GetTranslations uses the fields without
            // further null checks.
            Require.NotNull(hostConfiguration, nameof(hostConfiguration));
            Require.NotNull(resourceProvider, nameof(resourceProvider));
            Require.NotNull(options, nameof(options));

            this.hostConfiguration = hostConfiguration;
            this.resourceProvider = resourceProvider;
            this.options = options;
        }

        private readonly IHostConfiguration hostConfiguration;
        private readonly IResourceProvider resourceProvider;
        private readonly IOptions options;

        [HttpGet, Route("get")]
        public HttpResponseMessage GetTranslations()
        {
            return HandleExecution(() =>
            {
                // Only the two-letter language is kept, so de-DE and de-AT both give "de". The
                // same code is also written into Fdk.translationsLocale.
                string localeCode = this.hostConfiguration.CurrentCultureInfo.TwoLetterISOLanguageName;
                // Any code starting with "en" gets an empty object. No English keys are added, and
                // existing Fdk.translations entries stay as they are.
                string translations = localeCode.StartsWith("en")
                    ? "{}"
                    : LocalizationExtractor.GetKeyValuePairsJson(localeCode, this.resourceProvider);

                string brandigLabels = LocalizationExtractor.GetKeyValuePairsJsonBranding(options);

                // Doubled braces are literal braces in the interpolated string. translations and
                // brandigLabels are inserted as raw object literals, so they must be valid
                // JavaScript. The script copies keys one by one onto existing objects, so loading
                // it again overwrites matching keys and keeps all others.
                var string_creation = $@"var Fdk;
                  (function(Fdk) {{
                      'use strict';
                      Fdk.translations = Fdk.translations || {{}};
                      Fdk.branding = Fdk.branding || {{}};
                      Fdk.translationsLocale = '{localeCode}';
                      var translations = {translations};
                      var branding = {brandigLabels};
                      for (var key in translations) {{
                          Fdk.translations[key] = translations[key];
                      }}
                      for (var key in branding) {{
                          Fdk.branding[key] = branding[key];
                      }}
                  }})(Fdk||(Fdk={{}}));";

                var result = new HttpResponseMessage();
                result.StatusCode = HttpStatusCode.OK;
                var stringContent = new StringContent(string_creation, Encoding.UTF8);
                result.Content = stringContent;
                result.Content.Headers.ContentType = new MediaTypeHeaderValue("application/javascript");

                return result;
            });
        }
    }
}
