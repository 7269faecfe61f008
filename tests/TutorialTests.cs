/*
 * Tutorial tests that spawn into The Training Grounds and walk with held keys. They use objects
 * through their dock buttons, then wait with Host.Run or Host.StepUntil for the messages and
 * objects each stage adds or removes. The post-flight tests hold S until the arena loads or the
 * multiplayer failure prompt appears, and check which answer leads to a local single-player
 * server.
 */
using StandIn;
using UnityEngine;
using Xunit;

public class TutorialTests
{
	/// <summary>
	/// Holds the key down for the given number of frames, then releases it.
	/// </summary>
	static void Walk(KeyCode key, int frames) { Host.Down(key); Host.Step(frames); Host.Up(key); }

	// Clicks the object on screen and picks the weapon's dock button.
	static void Use(string target, string weapon) { Play.Select(target); Host.Click(weapon); }

	[Fact]
	public void TrainingGroundsStepByStep()
	{
		Play.Spawned("The Training Grounds");
		Assert.True(Play.Shows("label Push"));
		Walk(KeyCode.W, 90);
		Host.Run(0.5f);
		Assert.False(Play.Shows("label Push"));

		// Headset attention is set to 60 on the ThinkGear DataController before the push is used.
		Play.Find<DataController>("ThinkGear").headsetData.attention = 60;
		Use("Push Block", "dock-push");
		Assert.True(Host.StepUntil(() => Play.Shows("label Well done!")));
		Assert.True(GameObject.Find("Stepping Stone(Clone)"));
		Host.Run(2.4f);
		Assert.False(GameObject.Find("burn infobox(Clone)"));
		Host.Run(0.2f);
		// The burn infobox appears between 2.4 and 2.6 seconds after the stepping stone exists.
		Assert.True(GameObject.Find("burn infobox(Clone)"));
		Assert.False(GameObject.Find("Barrier"));
		Assert.False(GameObject.Find("Push Block"));

		// A second of burning reaches the crate on every physics step.
		Use("Crate", "dock-burn");
		Host.Run(1);
		Assert.True(Play.Shows("label Well done!"));
		// Exactly one RemoveAfterDelay component lies under Burn Barrier at this point.
		Assert.Single(GameObject.Find("Burn Barrier").GetComponentsInChildren(typeof(RemoveAfterDelay)));
		Host.Run(2.6f);
		Assert.False(GameObject.Find("Crate"));
		Assert.False(GameObject.Find("burn infobox(Clone)"));
		Assert.True(GameObject.Find("exit infobox(Clone)"));
	}

	[Fact]
	public void PostFlightStartsASinglePlayerArena()
	{
		Play.Spawned("The Training Grounds");
		Host.Down(KeyCode.S);
		Assert.True(Host.StepUntil(() => Application.loadedLevelName == "Arena Park"));
		Assert.True(Network.isServer);
		Play.ListGames();
		Assert.True(Play.Shows(":  Singleplayer Game ("));
	}

	[Fact]
	public void FailedMultiplayerConnectOffersRetryAndSinglePlayer()
	{
		Play.Spawned("The Training Grounds");
		// With enableSinglePlayerOnly off, the post-flight goes to the multiplayer path, and the
		// test expects the main-server failure prompt.
		Play.Find<TutorialPostFlight>("Post Flight").enableSinglePlayerOnly = false;
		Host.Down(KeyCode.S);
		Assert.True(Host.StepUntil(() => Play.Shows("Couldn't find main server")));
		Host.Up(KeyCode.S);
		Assert.False(Network.isServer);
		// "No, retry" shows the connecting message and leads to the same failure, while "Yes"
		// loads Arena Park as a local server.
		Host.Click("No, retry");
		Host.Step();
		Assert.True(Play.Shows("Connecting to multiplayer server..."));
		Assert.True(Host.StepUntil(() => Play.Shows("Couldn't find main server")));
		Host.Click("Yes");
		Host.Step();
		Assert.Equal("Arena Park", Application.loadedLevelName);
		Assert.True(Network.isServer);
	}
}
