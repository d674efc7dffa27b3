using System;
using System.Linq;
using System.Threading.Tasks;
using ValteMex.Netflow.Common.Filters;
using ValteMex.Netflow.Common.LocalizedExceptions;
using Xunit;

namespace Netflow.Tests
{
    public class FiltersTests
    {
        /// <summary>
        /// The web layer's parser (not in the tree) derives from FiltersParserBase and adds the
        /// time-period filter that every collection carries.
        /// </summary>
        private sealed class WebFiltersParser : FiltersParserBase
        {
            protected override INetflowFilter GetFilterInstance(string prefix, string filterString) =>
                prefix == "TD" ? new TimePeriodDbFilter(filterString) : null;
        }

        [Fact]
        public void FilterString_IsParsedIntoItsFilters_AndWrittenBack()
        {
            var filters = new UniversalFilterCollection("TD:2026-12-01T00:00:00~2026-12-01T01:00:00,1,True,True;P:6,17;FD:Ingress", null, new WebFiltersParser());

            Assert.Equal(new[] { "6", "17" }, filters.GetFilter<ProtocolFilter>(true).Protocols.ToArray());
            Assert.Equal(FlowDirectionFilter.FlowDirectionType.Ingress, filters.FlowDirection);
            // Written back in the order parsed, with the IP version the collection adds when none was set.
            Assert.Equal("TD:2026-12-01T00:00:00~2026-12-01T01:00:00,1,True,True;P:6,17;FD:Ingress;IPV:Both", filters.FilterID);
        }

        [Fact]
        public void MalformedFilterItem_IsRefused()
        {
            var failure = Assert.Throws<ArgumentExceptionLocalized>(() => new WebFiltersParser().CreateFilter("P:tcp", null));

            Assert.Contains("NTA_FilterParser_WrongItemFormat", failure.Message);
        }

        [Fact]
        public void FilterString_WithoutTimePeriod_GivesItsFilters()
        {
            var filters = new UniversalFilterCollection("P:6,17", null, new WebFiltersParser());

            Assert.Equal(new[] { "6", "17" }, filters.GetFilter<ProtocolFilter>(true).Protocols.ToArray());
        }

        [Fact]
        public async Task LongNumberWithAStrayLetter_IsRefusedAtOnce()
        {
            var parse = Task.Run(() => Assert.Throws<ArgumentExceptionLocalized>(() =>
                new WebFiltersParser().CreateFilter("P:" + new string('1', 40) + "x", null)));

            // Still matching after ten seconds means the pattern backtracks over the digits.
            Assert.Same(parse, await Task.WhenAny(parse, Task.Delay(TimeSpan.FromSeconds(10))));
            await parse;
        }
    }
}
