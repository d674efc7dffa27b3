using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Newtonsoft.Json;
using ValteMex.Orion.Web.I18n;
using Xunit;

namespace Translation.Tests
{
    public class TranslationTests
    {
        private static readonly CultureInfo German = new CultureInfo("de-DE");

        private static ResourceLoader LoaderOver(params string[] files)
        {
            var loader = new ResourceLoader(German, new[] { German });
            loader.LoadResources(files);
            return loader;
        }

        [Fact]
        public void TextsAndJsonAreTranslatedFromTheResourceAssembly()
        {
            ResourceLoader loader = LoaderOver(typeof(TranslationTests).Assembly.Location);

            Assert.Equal("Speichern", loader.Translate("Save"));
            Assert.Equal("Cancel", loader.Translate(" Cancel "));

            var json = "{ \"button\": \"_t(Save)\", \"title\": \"Save\" }";
            var values = JsonSerializer.Create().Deserialize<Dictionary<string, string>>(new i18nJsonReader(new StringReader(json), loader));
            Assert.Equal("Speichern", values["button"]);
            Assert.Equal("Save", values["title"]);
        }

        [Fact]
        public void AnAssemblyThatFailsToLoadIsSkipped()
        {
            ResourceLoader loader = LoaderOver(Path.Combine(Path.GetTempPath(), "no-such-resources.dll"), typeof(TranslationTests).Assembly.Location);

            Assert.Equal("Speichern", loader.Translate("Save"));
        }
    }
}
