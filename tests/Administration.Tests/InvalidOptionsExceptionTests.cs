using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using ValteMex.Administration.Common;
using ValteMex.Administration.Contract.Exceptions;
using ValteMex.Administration.Contract.Host.Options;
using ValteMex.Administration.Contract.Internationalization;
using ValteMex.Orion.Web.I18n;
using Xunit;

namespace Administration.Tests
{
    public class InvalidOptionsExceptionTests
    {
        // The options error as it crosses a service or domain boundary: the text and each failed
        // option come out as they went in.
        [Fact]
        public void OptionsErrorKeepsItsTextAndOptionsThroughSerialization()
        {
            var errors = new ValidationResult(new List<ValidationRuleResult> { new ValidationRuleResult("port", "Value is not a number.", false) });
            var stream = new MemoryStream();
            new BinaryFormatter().Serialize(stream, new InvalidOptionsException(errors));
            stream.Position = 0;
            var received = (InvalidOptionsException)new BinaryFormatter().Deserialize(stream);

            var culture = CultureInfo.InvariantCulture;
            received.Translate(new Translator(new ResourceLoader(culture, new[] { culture }), new HostConfiguration { CurrentCultureInfo = culture }, new string[0]));

            Assert.Equal(InvalidOptionsException.TextMessage + " port - Value is not a number.", received.Message);
        }
    }
}
