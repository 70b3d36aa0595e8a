using Xunit;
namespace LorveZa.Tests
{
    public class Smoke { [Fact] public void Runs() { Assert.True(true); } }
}
