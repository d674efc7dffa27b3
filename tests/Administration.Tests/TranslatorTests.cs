using System.Globalization;
using ValteMex.Administration.Common;
using ValteMex.Administration.Contract.Internationalization;
using ValteMex.Orion.Web.I18n;
using Xunit;

namespace Administration.Tests
{
    public class TranslatorTests
    {
        [Fact]
        public void FinalTextWithBracesAndNoArgumentsIsReturnedAsItIs()
        {
            var culture = CultureInfo.InvariantCulture;
            var translator = new Translator(new ResourceLoader(culture, new[] { culture }),
                new HostConfiguration { CurrentCultureInfo = culture }, new string[0]);

            Assert.Equal("Install {ProductName} now", translator.Translate("Install {ProductName} now"));
        }
    }
}
