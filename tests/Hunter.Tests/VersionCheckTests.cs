using Galletor.Hunter.Model.Upgrade.Utils;
using Xunit;

namespace Hunter.Tests
{
    public class VersionCheckTests
    {
        [Fact]
        public void NewerServerVersionIsNotOlderOrEqual()
        {
            Assert.True(VersionCompareUtil.compare("1.2.3", "1.2.3"));
            Assert.True(VersionCompareUtil.compare("1.10.0", "1.9.9"));
            Assert.False(VersionCompareUtil.compare("1.2.3", "1.3"));
            Assert.Equal(0, VersionCompareUtil.getIntFromVerison(""));
        }
    }
}
