/*
 * Spawns the local player in Arena Park and drives it with keys, mouse and preset headset
 * readings. It checks movement, the camera, weapon choice, selection, the force weapons and their
 * tethers, burns, punting, damage, death and respawn, and other players' name labels. Readings are
 * written straight into the DataController, so no device is needed, and blocks are thrown by
 * setting their position and velocity.
 */
using System.Collections.Generic;
using System.Linq;
using StandIn;
using UnityEngine;
using Xunit;
using W = PlayerAttributes.WeaponStates;

public class PlayerTests
{
	// The headset's readings, as ConnectionController stores them from its packets.
	static void Readings(int attention, int meditation)
	{
		// Writing the values in place with poor signal 0 stands for a good reading; one second of
		// play lets the player take them up.
		var data = Play.Find<DataController>("ThinkGear").headsetData;
		data.attention = attention; data.meditation = meditation; data.poorSignalValue = 0;
		Host.Run(1);
	}
	// A block flying flat at the model.
	static void Throw(string name, Transform model, float speed)
	{
		var block = GameObject.Find(name);
		// Two units ahead along z and one up; velocity -speed on z sends the block flat into the
		// model, and ten frames let it land the hit.
		block.transform.position = model.position + new Vector3(0, 1, 2);
		block.rigidbody.velocity = new Vector3(0, 0, -speed);
		Host.Step(10);
	}
	// Records the burn that each TriggerBurn message carries.
	class Burns : MonoBehaviour { public List<int> taken = new List<int>(); void TriggerBurn(int burn) { taken.Add(burn); } }
	static void Near(Vector3 expected, Vector3 actual) { Assert.True(Vector3.Distance(expected, actual) < 0.05f, expected + " != " + actual); }

	[Fact]
	public void WalksRunsJumpsAndLands()
	{
		var model = Play.Spawned().character;
		var controller = model.GetComponent<ThirdPersonController>();
		var animation = model.GetComponent<Animation>();
		Host.Down(KeyCode.W);
		Host.Run(1);
		// Holding W for a second walks, with the walk animation and its looping sound.
		Assert.Equal(MovementState.walking, controller.movement);
		Assert.True(animation.IsPlaying("walk") && model.audio.isPlaying && model.audio.clip.name == "walk");
		float z = model.position.z;
		Host.Down(KeyCode.LeftShift);
		Host.Run(1);
		// Shift turns the walk into a run that covers 5.8 to 6.1 units in the next second.
		Assert.InRange(model.position.z - z, 5.8f, 6.1f);
		Assert.True(animation.IsPlaying("run") && model.audio.isPlaying && model.audio.clip.name == "run");
		Host.Up(KeyCode.W); Host.Up(KeyCode.LeftShift);
		Host.Press(KeyCode.Space);
		Host.Step(5);
		Assert.Equal(MovementState.in_air, controller.movement);
		// Five frames after Space the model is airborne; the jump sound plays once as a one-shot
		// while the step loop stops.
		Assert.True(model.position.y > 0.3f && animation.IsPlaying("jump") && !model.audio.isPlaying);
		Assert.Equal("jump", model.audio.oneShots.Single().name);
		// The jump goes through jumpfall to jumpland and ends on the ground at y 0.
		Assert.True(Host.StepUntil(() => animation.IsPlaying("jumpfall")));
		Assert.True(Host.StepUntil(() => !controller.IsJumping()));
		Assert.True(animation.IsPlaying("jumpland"));
		Assert.Equal(0, model.position.y, 3);
	}

	[Fact]
	public void CameraFollowsZoomsOrbitsSnapsAndTurnsToTheTarget()
	{
		var model = Play.Spawned().character;
		var camera = Camera.main.transform;
		float Distance() { return Vector3.Distance(camera.position, model.position + Vector3.up * 1.9f); }
		Host.Down(KeyCode.W);
		Host.Run(1);
		Host.Up(KeyCode.W);
		Host.Run(1);
		// At rest the camera sits 3 units back along its forward from a point 1.9 above the model,
		// at yaw 0.
		Near(model.position + new Vector3(0, 1.9f, 0) - camera.forward * 3, camera.position);
		Assert.Equal(0, camera.eulerAngles.y, 1);
		// Scrolling down by 0.2 moves the camera out to 6 units.
		Host.Scroll(-0.2f);
		Host.Run(1);
		Assert.Equal(6, Distance(), 1);
		// With the right button held, a 100-pixel drag to the right orbits the yaw to 50 degrees.
		Host.Down(KeyCode.Mouse1);
		Host.Step();
		Host.Mouse(600, 384); Host.Step();
		Host.Mouse(700, 384); Host.Step();
		Host.Up(KeyCode.Mouse1);
		Host.Run(1);
		Assert.Equal(50, camera.eulerAngles.y, 0);
		// A right click on its own snaps back to yaw 0 at distance 3.
		Host.Press(KeyCode.Mouse1);
		Host.Run(1);
		Assert.InRange(Mathf.DeltaAngle(0, camera.eulerAngles.y), -1, 1);
		Assert.Equal(3, Distance(), 1);
		// Selecting a block turns the camera to the yaw from model to block, the atan2 of the x
		// and z offsets.
		Play.Select("Block 3");
		Host.Run(1);
		var toBlock = GameObject.Find("Block 3").transform.position - model.position;
		Assert.Equal(Mathf.Atan2(toBlock.x, toBlock.z) * Mathf.Rad2Deg, camera.eulerAngles.y, 0);
	}

	[Fact]
	public void NumberKeysAndDockButtonsChooseWeapons()
	{
		var player = Play.Spawned();
		var keys = new[] { KeyCode.Alpha1, KeyCode.Alpha2, KeyCode.Alpha3, KeyCode.Alpha4 };
		var weapons = new[] { W.PULL, W.PUNT, W.LIFT, W.BURN };
		for (int i = 0; i < 4; i++)
		{
			Host.Press(keys[i]);
			Assert.Equal(weapons[i], player.activeWeapon);
		}
		// Pressing the active weapon's key again clears the choice.
		Host.Press(KeyCode.Alpha4);
		Assert.Equal(W.NONE, player.activeWeapon);
		// The dock button picks push and is redrawn as its active variant; clicking that clears
		// the choice.
		Host.Click("dock-push");
		Assert.Equal(W.PUSH, player.activeWeapon);
		Assert.True(Play.Shows("button dock-push-active"));
		Host.Click("dock-push-active");
		Assert.Equal(W.NONE, player.activeWeapon);
	}

	[Fact]
	public void HoverHighlightsAndClicksSelectAndDeselect()
	{
		var player = Play.Spawned();
		var block = GameObject.Find("Block 1");
		var plane = GameObject.Find("Selection Plane");
		Play.Aim(block.transform.position);
		// Hovering raises the block's alpha to 1.2; clicking selects it and shows the selection
		// plane under it at (-2, 0, 8).
		Assert.Equal(1.2f, block.renderer.material.color.a, 3);
		Host.Press(KeyCode.Mouse0);
		Assert.Equal(block, player.selectedObject);
		Assert.True(plane.renderer.enabled);
		Near(new Vector3(-2, 0, 8), plane.transform.position);
		// A click where no block lies deselects, hides the plane and restores alpha 1.
		Host.Mouse(512, 760);
		Host.Press(KeyCode.Mouse0);
		Assert.Null(player.selectedObject);
		Assert.False(plane.renderer.enabled);
		Assert.Equal(1, block.renderer.material.color.a, 3);
		Play.Select("Block 1");
		Assert.Equal(block, player.selectedObject);
		// Moving the selected block far off to z 60 drops the selection on the next frame, without
		// a click.
		block.transform.position = new Vector3(-2, 0.5f, 60);
		Host.Step();
		Assert.Null(player.selectedObject);
		Assert.False(plane.renderer.enabled);
	}

	[Fact]
	public void PushPullAndLiftMoveTheBlockAlongATether()
	{
		var player = Play.Spawned();
		// Attention 70 and meditation 100.
		Readings(70, 100);
		var block = Play.Select("Block 1").transform;
		Host.Click("dock-push");
		// Push drives the block past z 10 at above 4 units a second.
		Host.Run(1);
		Assert.True(block.position.z > 10 && block.rigidbody.velocity.z > 4);
		var tether = GameObject.Find("push tether(Clone)");
		var hand = GameObject.Find("neuroboy_rt_middle_a_jnt").transform.position;
		// The tether spans hand joint to block: centered at their midpoint, z scale equal to their
		// distance, alpha 0.5.
		Near((hand + block.position) / 2, tether.transform.position);
		Assert.Equal(Vector3.Distance(hand, block.position), tether.transform.localScale.z, 2);
		Assert.Equal(0.5f, tether.renderer.material.color.a, 2);
		Host.Press(KeyCode.Alpha1);
		float v = block.rigidbody.velocity.z;
		Host.Run(1);
		// Pull cuts the z velocity by more than 4 within a second and replaces the push tether
		// with a pull tether.
		Assert.True(block.rigidbody.velocity.z < v - 4);
		// A destroyed Unity object compares false, so this checks that the push tether is gone.
		Assert.False(tether);
		Assert.NotNull(GameObject.Find("pull tether(Clone)"));
		Host.Press(KeyCode.Alpha3);
		Host.Run(1);
		// Lift raises the block above height 1.
		Assert.True(block.position.y > 1);
	}

	[Fact]
	public void BlocksBeyondTheCutoffAreNotPushedOrPulled()
	{
		Play.Spawned();
		Readings(100, 100);
		// The cutoff of 5 is nearer than Block 1, so neither push nor pull moves it.
		Play.Find<NetworkServerForceController>("Server Force Controller").pushPullCutoffDistance = 5;
		var block = Play.Select("Block 1").transform;
		var start = block.position;
		Host.Click("dock-push");
		Host.Run(1);
		Host.Press(KeyCode.Alpha1);
		Host.Run(1);
		Near(start, block.position);
	}

	[Fact]
	public void EachBurnReachesOnlyItsOwnTargetWithItsOwnValue()
	{
		var model = Play.Spawned().character;
		var values = new Dictionary<string, int> { { "Block 1", 30 }, { "Block 2", 50 }, { "Block 3", 60 } };
		foreach (var block in values.Keys)
		{
			var other = (PlayerAttributes)new GameObject("Other Player").AddComponent(typeof(PlayerAttributes));
			other.character = model; other.state = PlayerAttributes.PlayerStates.ALIVE; other.eSenseValue = values[block];
			other.selectedObject = GameObject.Find(block);
			other.activeWeapon = block == "Block 3" ? W.PUSH : W.BURN;
			other.selectedObject.AddComponent(typeof(Burns));
		}
		Host.Run(1.1f);
		List<int> Taken(string block) { return GameObject.Find(block).GetComponent<Burns>().taken; }
		// Burns repeat over 1.1 s, so Distinct checks that each target only ever got its own
		// value.
		Assert.Equal(new[] { 30 }, Taken("Block 1").Distinct());
		Assert.Equal(new[] { 50 }, Taken("Block 2").Distinct());
		Assert.Empty(Taken("Block 3"));
	}

	[Fact]
	public void HeldFireChargesTheKickAndReleasePuntsTheBlock()
	{
		var player = Play.Spawned();
		// Attention 100 and meditation 0; key 2 picks punt.
		Readings(100, 0);
		Host.Press(KeyCode.Alpha2);
		var block = GameObject.Find("Block 1");
		Play.Aim(block.transform.position);
		Host.Down(KeyCode.Mouse0);
		Host.Run(1);
		// One second of held fire charges to 25, and the pow fill is redrawn as the charge rises.
		Assert.Equal(25, player.chargeValue, 0);
		string Fill() { return Host.Drawn.Single(l => l.StartsWith("texture pow-fill")); }
		var fill = Fill();
		Assert.True(Play.Shows("texture pow "));
		Host.Run(1);
		Assert.NotEqual(fill, Fill());
		// Release punts the aimed block at 36 to 38 units a second, clears the selection and
		// resets the charge.
		Host.Up(KeyCode.Mouse0);
		Host.Step();
		Assert.Null(player.selectedObject);
		Assert.Equal(0, player.chargeValue);
		Assert.InRange(block.rigidbody.velocity.magnitude, 36, 38);
	}

	[Fact]
	public void HardHitsDamageWeakOnesDoNot()
	{
		var player = Play.Spawned();
		var model = player.character;
		// A block at speed 5 does no damage and raises no damage label.
		Throw("Block 1", model, 5);
		Host.Run(1);
		Assert.Equal(100, player.health);
		Assert.Null(GameObject.Find("Damage Label(Clone)"));
		var bar = Host.Drawn.Single(l => l.StartsWith("texture health-meter-bar"));
		// At speed 15 the hit takes 22 health, shows "22", plays the damage one-shot and knocks
		// the model back past z -1; the health bar is redrawn within a second.
		Throw("Block 2", model, 15);
		Assert.InRange(player.health, 77, 78);
		Assert.Equal("22", GameObject.Find("Damage Label(Clone)").GetComponent<TextMesh>().text);
		Assert.Equal("damage", model.audio.oneShots.Single().name);
		Assert.True(model.position.z < -1);
		Host.Run(1);
		Assert.NotEqual(bar, Host.Drawn.Single(l => l.StartsWith("texture health-meter-bar")));
	}

	[Fact]
	public void DiesOnceLeavesAFadingRagdollAndRespawnsFromIdle()
	{
		var player = Play.Spawned();
		var model = player.character;
		var selected = Play.Select("Block 2");
		var spine = model.Find("neuroboy_Skeleton_grp/neuroboy_spine_low_jnt");
		// The spine is bent 40 degrees so the ragdoll can be checked for copying the pose.
		spine.localRotation = Quaternion.Euler(0, 0, 40);
		player.health = 5;
		// With 5 health the hit kills: the model is destroyed, the selected block loses its
		// highlight and the die sound plays.
		Throw("Block 1", model, 15);
		Assert.Equal(PlayerAttributes.PlayerStates.Dead, player.state);
		Assert.False(model);
		Assert.Equal(1, selected.renderer.material.color.a, 3);
		var sound = GameObject.Find("Death Sound(Clone)").audio;
		Assert.True(sound.isPlaying && sound.clip.name == "die");
		var ragdoll = GameObject.Find("Ragdoll(Clone)").transform;
		Assert.Equal(spine.localRotation, ragdoll.Find("neuroboy_Skeleton_grp/neuroboy_spine_low_jnt").localRotation);
		// BackQuote shows the chat history, where the death line is drawn and can be counted.
		Host.Press(KeyCode.BackQuote);
		Host.Run(2);
		// Two seconds in, the ragdoll is partly faded; by 3.2 s it is gone and the player is idle.
		Assert.InRange(ragdoll.GetChild(0).renderer.material.color.a, 0.1f, 0.9f);
		Host.Run(1.2f);
		Assert.False(ragdoll);
		Assert.Equal(PlayerAttributes.PlayerStates.Idle, player.state);
		// The death is announced exactly once.
		Assert.Single(Host.Drawn, l => l.Contains("Player has died"));
		// E respawns a new model, alive and at full health.
		Host.Press(KeyCode.E);
		Host.Step();
		Assert.True(player.character && player.character != model);
		Assert.Equal(PlayerAttributes.PlayerStates.ALIVE, player.state);
		Assert.Equal(100, player.health);
	}

	[Fact]
	public void OtherPlayersCarryTheirNameUntilTheyDie()
	{
		var player = Play.Spawned();
		var bob = new NetworkPlayer(1, "127.0.0.2");
		Transform Arrive(Transform prefab)
		{
			// Copies a prefab at (3, 0, 3), gives it to Bob and delivers the instantiation message
			// as the network would.
			var copy = (Transform)Object.Instantiate(prefab, new Vector3(3, 0, 3), Quaternion.identity);
			copy.networkView.owner = bob;
			copy.SendMessage("OnNetworkInstantiate", new NetworkMessageInfo { sender = bob });
			return copy;
		}
		var remote = Arrive(Play.Find<PlayerSpawnController>("Player Spawn Controller").playerPrefab);
		var attributes = remote.GetComponent<PlayerAttributes>();
		attributes.player = bob; attributes.playerName = "Bob"; attributes.playerColor = new Color(1, 0, 0, 0.5f);
		var model = Arrive(player.modelPrefab);
		// FindParentRPC ties the model to Bob's player object.
		model.SendMessage("FindParentRPC", bob);
		Host.Run(0.5f);
		var label = remote.Find("Name Label(Clone)");
		Assert.Equal("Bob", label.GetComponent<TextMesh>().text);
		// The label's alpha is 1 although Bob's color has 0.5, since Color.red is opaque.
		Assert.Equal(Color.red, label.renderer.material.color);
		// The label floats 2.2 above the model, and the local player gets none.
		Near(model.position + Vector3.up * 2.2f, label.position);
		Assert.Null(player.transform.Find("Name Label(Clone)"));
		// Bob's death RPC destroys his label.
		remote.networkView.RPC("PlayerDiedRPC", RPCMode.All, bob);
		Host.Step();
		Assert.False(label);
	}
}
