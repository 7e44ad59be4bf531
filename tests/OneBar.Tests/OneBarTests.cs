using Xunit;

namespace OneBar_2.Tests
{
    public class OneBarTests
    {
        [Fact]
        public void Placeholder()
        {
        }
    }
}
