using System;
using System.Collections.Generic;
using ValteMex.Orion.Feature.Client.Context;
using ValteMex.Orion.Feature.Client.Filtering;
using ValteMex.Orion.Feature.Client.Utils;
using Xunit;

namespace OrionLicensing.Tests
{
    public class FeatureFilterTests
    {
        private sealed class Loader : IFeatureFilterLoader
        {
            public Dictionary<FeatureContext, IReadOnlySet<string>> LoadMapping() =>
                new Dictionary<FeatureContext, IReadOnlySet<string>>
                {
                    [new FeatureContext("UE")] = new ReadOnlySet<string>(new[] { "NetPath" }, StringComparer.InvariantCultureIgnoreCase)
                };
        }

        [Fact]
        public void AnAllowedFeatureIsKeptWhateverItsCase()
        {
            var filter = new FeatureFilter(new Loader());

            Assert.Equal(new[] { "NETPATH" }, filter.Filter(new FeatureContext("UE"), new[] { "NETPATH", "Other" }));
        }
    }
}
