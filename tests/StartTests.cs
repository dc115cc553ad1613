using UnityEngine;
using Xunit;

public class StartTests
{
	[Fact]
	public void TheSceneStartsAndTheFirstFramesDraw()
	{
		Scene.Start();
		Host.Run(1);
		Assert.True(Scene.Shows("Core"));
		Assert.Contains(Host.Screen, d => d.Kind == "Button" && d.Style == "TabButtonOpen");
		Assert.Equal("1", Scene.Value("Stove 1 Hot Blast Valve.Valve State"));
		Assert.NotNull(Camera.main.GetComponent<InteractionSystem>());
	}
}
