using ValteMex.NTM.Client.UserControls.IpAddress;
using Xunit;

namespace NTM.Tests
{
    public class IpRangeExTests
    {
        /// <summary>
        /// A range with its end address left blank is an error, and ValidateRange says so.
        /// </summary>
        [Fact]
        public void RangeWithBlankEndAddressFailsValidation()
        {
            using (var range = new IpRangeEx("10.0.0.1", string.Empty))
            {
                Assert.False(range.ValidateRange());
                Assert.Equal(IpRangeState.Error, range.State);
            }
        }
    }
}
