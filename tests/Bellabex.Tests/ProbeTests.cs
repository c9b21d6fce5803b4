using Xunit;
namespace Bellabex.Tests
{
    public class ProbeTests
    {
        [Fact]
        public void Probe() { Assert.Equal(1.0, new MapControl.Location(1, 2).Latitude); }
    }
}
