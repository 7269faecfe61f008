using System.Linq;
using StandIn;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the start's scenes in a fresh world, as the start program does, and reads what they drew.
/// </summary>
static class Play
{
	public static void Start(string scene = "Main", bool advanced = false, string name = "Player")
	{
		Host.Reset();
		Scenes.Start(scene, advanced, name);
		Host.Step();
	}

	public static bool Shows(string text) { return Host.Drawn.Any(line => line.Contains(text)); }

	public static T Find<T>(string name) where T : Component { return GameObject.Find(name).GetComponent<T>(); }

	// Points the mouse at a place in the world, as the player sees it.
	public static void Aim(Vector3 at) { var s = Camera.main.WorldToScreenPoint(at); Host.Mouse(s.x, s.y); Host.Step(); }
	// Clicks the object on screen.
	public static GameObject Select(string name)
	{
		var target = GameObject.Find(name);
		Aim(target.transform.position);
		Host.Press(KeyCode.Mouse0);
		return target;
	}

	// Opens the multiplayer menu over the current scene; it lists the games the master server knows.
	public static void ListGames()
	{
		new GameObject("Multiplayer menu").AddComponent(typeof(NetworkConfigMenu));
		Host.Step();
	}

	// Starts a level on a server and spawns the local player's model with a key, as a player does.
	public static PlayerAttributes Spawned(string level = "Arena Park")
	{
		Start(level);
		Host.Run(2);
		Host.Press(KeyCode.Space);
		Host.Step(20);
		return Find<PlayerAttributes>("Player");
	}
}
