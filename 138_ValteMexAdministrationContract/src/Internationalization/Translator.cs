/*
 * Translates strings into the host's current culture through an injected translation provider. The
 * constructor copies the host's i18n debug flag onto the provider. When the provider is a
 * ResourceLoader, the constructor also loads the given resource names into it; any other provider
 * is used as given. The culture is read from the host configuration on every call, so a culture
 * change takes effect without rebuilding the translator.
 */
using System.Collections.Generic;
using System.Globalization;
using Castle.Core;
using ValteMex.Administration.Contract.Installer.i18n;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Orion.Web.I18n;

namespace ValteMex.Administration.Contract.Internationalization
{
    public class Translator : ITranslator
    {
        private readonly ITranslationProvider translationProvider;
        private readonly IHostConfiguration hostConfiguration;
        private readonly string[] resources;

        public Translator(ITranslationProvider translationProvider, IHostConfiguration hostConfiguration, string[] resources)
        {
            Require.NotNull(translationProvider, nameof(translationProvider));
            Require.NotNull(hostConfiguration, nameof(hostConfiguration));
            Require.NotNull(resources, nameof(resources));

            this.translationProvider = translationProvider;
            this.hostConfiguration = hostConfiguration;
            this.resources = resources;

            this.translationProvider.DebugTranslations = this.hostConfiguration.DebugI18n;
            InitializeTranslationProvider(translationProvider);
        }

        /// <summary>
        /// Without args, the translation is returned as is, so any braces in it are left alone.
        /// With args, it goes through string.Format; for example, "Port {0}" with 80 gives "Port
        /// 80".
        /// </summary>
        public string Translate(string input, params object[] args)
        {
            var translation = translationProvider.Translate(input, GetCurrentCulture());
            if (args == null || args.Length == 0)
                return translation;
            return string.Format(translation, args);
        }


        public IDictionary<string, string> GetAllTranslations()
        {
            return translationProvider.GetAllResources(GetCurrentCulture());
        }

        private CultureInfo GetCurrentCulture()
        {
            return hostConfiguration.CurrentCultureInfo;
        }

        private void InitializeTranslationProvider(ITranslationProvider provider)
        {
            if (!(provider is ResourceLoader resourceLoader))
                return;

            resourceLoader.LoadResources(resources);
        }
    }
}
