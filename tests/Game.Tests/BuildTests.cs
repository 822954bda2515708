using Xunit;

public class BuildTests
{
	[Fact]
	public void GameAssemblyIsNamedAssemblyCSharp()
	{
		Assert.Equal("Assembly-CSharp", typeof(Solmevio.FileSystem.CompressionType).Assembly.GetName().Name);
	}
}
