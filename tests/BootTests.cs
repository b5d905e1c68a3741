/*
 * Builds the GameManager object by hand and checks that one frame sets up Core and every manager.
 * It then ends the app with OnApplicationQuit and boots again to show that a saved name is read
 * back.
 */
using UnityEngine;
using Xunit;

public class BootTests
{
	private static GameManager Boot()
	{
		GameObject go = new GameObject("GameManager");
		// The object stays inactive while the components are added, so ObjectManager is set before
		// it is activated.
		go.SetActive(false);
		GameManager gameManager = go.AddComponent<GameManager>();
		gameManager.ObjectManager = go.AddComponent<ObjectManager>();
		go.SetActive(true);
		EngineLoop.Frame();
		return gameManager;
	}

	[Fact]
	public void GameManagerBootsEveryManagerAndSavedValuesSurviveARebuiltCore()
	{
		TestGame.NewSaveFolder();
		TestGame.Clear();
		GameManager gameManager = Boot();

		Assert.Equal(0, EngineLoop.ExceptionCount);
		Assert.Same(gameManager, Core.GameManager);
		Assert.True(Core.HasBeenFullyInitialized);
		Assert.NotNull(Core.StatManager);
		Assert.NotNull(Core.ActorManager);
		Assert.NotNull(Core.AnalyticsManager);
		Assert.NotNull(Core.AnimalJamManager);
		Assert.NotNull(Core.UIManager);
		Assert.NotNull(Core.GCManager);

		Core.StatManager.SetName("Hopper");
		Core.OnApplicationQuit();

		TestGame.Clear();
		Boot();
		Assert.Equal("Hopper", Core.StatManager.GetName());
	}
}
