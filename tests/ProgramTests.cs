using Xunit;

namespace DaldaRel.Tests
{
    public class ProgramTests
    {
        [Fact]
        public void UnknownCallIsRefused()
        {
            Assert.Equal(1, DaldaRel.App.Program.Execute(new[] { "mes", "NoSuchCall" }));
        }
    }
}
