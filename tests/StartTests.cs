/*
 * End-to-end tests that start scenes through Play and drive them with simulated key presses,
 * clicks, typing and frame steps through Host. Each test then checks scene objects, GUI text,
 * music and network state. One test launches a second copy of the program as a separate process
 * and scripts it over standard input. It reads that process's output until the hosted game
 * appears, then finds and joins that game from this process.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using StandIn;
using UnityEngine;
using Xunit;

public class StartTests
{
	[Fact]
	public void PlayerComesIntoALevel()
	{
		Play.Start("Arena Park", name: "Ann");
		// The step runs before the lookups, so the values compared are the ones after the first
		// frame.
		Host.Step();
		var player = Play.Find<PlayerAttributes>("Player");
		var local = Play.Find<PlayerAttributes>("Local Attributes");
		Assert.Equal(("Ann", local.playerColor, local.modelPrefab), (player.playerName, player.playerColor, player.modelPrefab));
		Assert.True(Play.Shows("button dock-pull"));
		Host.Press(KeyCode.Space);
		// A single Space press leaves the character unset; it exists only after the wait, the
		// second press and another half second.
		Assert.Null(player.character);
		Host.Run(1.5f);
		Host.Press(KeyCode.Space);
		Host.Run(0.5f);
		var model = player.character;
		Assert.Same(player.transform, model.parent);
		Assert.Equal(PlayerAttributes.PlayerStates.ALIVE, player.state);
		// The spawned model must sit within 0.1 units of the Respawn object, and the main camera
		// within 6 units of the model.
		Assert.True(Vector3.Distance(GameObject.Find("Respawn").transform.position, model.position) < 0.1f);
		Assert.True(Vector3.Distance(Camera.main.transform.position, model.position) < 6);
	}

	[Fact]
	public void HostAGameFromTheMultiplayerMenu()
	{
		Play.Start("NetworkConfig");
		Host.Click("Start a server...");
		Host.Type(1, "Ann's game");
		Host.Click("Start");
		// Three frames give the level load time before the server flag and the level name are
		// checked.
		Host.Step(3);
		Assert.True(Network.isServer);
		Assert.Equal("Arena Park", Application.loadedLevelName);
		Play.ListGames();
		Assert.True(Play.Shows(":  Ann's game (127.0.0.1)"));
		// Once OnApplicationQuit has reached every object, a refresh is expected to find no
		// servers.
		Host.SendToAll("OnApplicationQuit");
		Host.Click("Refresh");
		Host.Step();
		Assert.True(Play.Shows("label No servers found."));
	}

	[Fact]
	public void FindAndJoinAGameHostedByAnotherProcess()
	{
		Play.Start("NetworkConfig");
		// Nothing is hosting yet, so the connect fails, and the message is read by reflection from
		// the private status field of Game's NetworkController.
		Host.Click("Connect#2");
		Host.Step(5);
		var status = typeof(NetworkController).GetField("status", BindingFlags.NonPublic | BindingFlags.Instance);
		Assert.Equal("Unable to connect to the server.", status.GetValue(Play.Find<NetworkController>("Game")));

		// Example.dll from the test output folder is started on the NetworkConfig scene, with all
		// three streams redirected so it can be scripted.
		var other = Process.Start(new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Example.dll") + " NetworkConfig")
			{ RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true });
		try
		{
			other.StandardInput.WriteLine("click Start a server...\ntype 1 Bo's game\nclick Start\nwait 1\nscreen");
			// Lines are read until one contains dock-pull, which means the other process is in its
			// level. If its output ends first, ReadLine returns null and the Contains call throws.
			while (!other.StandardOutput.ReadLine().Contains("dock-pull")) { }
			Host.Click("Refresh");
			Host.Step();
			Assert.True(Play.Shows("label DALRINOR 1/32:  Bo's game (127.0.0.1)"));
			Host.Click("Join");
			Host.Step(5);
			Assert.True(Network.isClient);
			Assert.Equal("127.0.0.1", PlayerPrefs.GetString("host"));
		}
		finally
		{
			// Sending quit in the finally block asks the other process to stop even when an
			// assertion fails, with up to ten seconds allowed for it to exit.
			other.StandardInput.WriteLine("quit");
			other.WaitForExit(10000);
		}
	}

	[Fact]
	public void EscapeMenuTogglesLeavesAndQuits()
	{
		Play.Start("Arena Park", advanced: true);
		Host.Press(KeyCode.Escape);
		Assert.True(Play.Shows("button Main menu"));
		// The QuickLoader level list is hidden until BackQuote is pressed while the escape menu is
		// open.
		Assert.False(Play.Shows("label QuickLoader"));
		Host.Press(KeyCode.BackQuote);
		Host.Click("The Training Grounds");
		Host.Step(3);
		Assert.Equal("The Training Grounds", Application.loadedLevelName);
		Host.Press(KeyCode.Escape);
		Host.Press(KeyCode.BackQuote);
		Host.Click("Arena Park");
		Host.Step(3);
		Assert.Equal("Arena Park", Application.loadedLevelName);
		Host.Press(KeyCode.Escape);
		// The second Escape closes the menu that the first one opened.
		Host.Press(KeyCode.Escape);
		Assert.False(Play.Shows("button Main menu"));
		Host.Press(KeyCode.Escape);
		Host.Click("Main menu");
		Assert.Equal("Main", Application.loadedLevelName);
		Assert.False(Network.isServer);
		Host.Press(KeyCode.Escape);
		Host.Click("Quit");
		Assert.True(Host.Quit);
	}

	[Fact]
	public void QuickSceneLoaderStartsAServerAndLoadsItsLevel()
	{
		Play.Start("The Training Grounds");
		Assert.True(Network.isServer);
		Assert.Equal("The Training Grounds", Application.loadedLevelName);
	}

	[Fact]
	public void CreditsShowAndClose()
	{
		Play.Start();
		Assert.False(Play.Shows("label Credits"));
		Host.SendToAll("OnEnableCredits");
		Host.Step(2);
		Assert.True(Play.Shows("label Credits"));
		Host.Click("Close");
		Host.Step();
		Assert.False(Play.Shows("label Credits"));
	}

	[Fact]
	public void EachKindOfSceneGetsItsMusic()
	{
		Play.Start();
		var music = Play.Find<AudioSource>("Game");
		Assert.Equal("menu-music", music.clip.name);
		Host.Run(2);
		Assert.True(music.isPlaying);
		Application.LoadLevel("Tutorial");
		Host.Step();
		Assert.Equal("tutorial-music", music.clip.name);
		Application.LoadLevel("Arena Park");
		Host.Step();
		// The arena's clip also comes with a volume of 0.15.
		Assert.Equal(("arena-music", 0.15f), (music.clip.name, music.volume));
	}

	[Fact]
	public void DebugBannerOnlyInADebugBuild()
	{
		Play.Start();
		// The banner must be visible exactly when the build is a debug build.
		Assert.Equal(UnityEngine.Debug.isDebugBuild, Play.Shows("INTERNAL DEBUG BUILD"));
	}
}
