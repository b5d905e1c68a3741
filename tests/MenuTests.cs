using UnityEngine;
using Xunit;

public class MenuTests
{
	[Fact]
	public void TheGameBootsIntoTheMenu()
	{
		TestGame.Start();
		TestGame.Run("seconds 2");

		Assert.Equal(StatManager.ELocalStateManager.MENU, Core.StatManager.LocalStateManager);
		Assert.Equal(0, EngineLoop.ExceptionCount);
	}
}
