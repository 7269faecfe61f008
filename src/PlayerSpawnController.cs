/*
 * After each level load, network-instantiates a player, keeps it NotInitialized for 1.5 seconds
 * while OnPlayerInitialized is broadcast, then sets it Idle; from then on any key press while Idle
 * or Disconnected calls Spawn.
 */
using System;
using System.Collections;
using UnityEngine;

[AddComponentMenu("Network/Player Spawn Controller")]
[Serializable]
public class PlayerSpawnController : MonoBehaviour
{
	public Transform playerPrefab;

	public RevisedOrbitCamera followCamera;

	private Transform player;

	private PlayerStateController playerController;

	private PlayerAttributes attributes;

	public virtual IEnumerator OnLevelWasLoaded()
	{
		player = CreatePlayer();
		playerController = (PlayerStateController) player.GetComponent(typeof(PlayerStateController));
		attributes = (PlayerAttributes) player.GetComponent(typeof(PlayerAttributes));
		attributes.state = PlayerAttributes.PlayerStates.NotInitialized;
		GameHelper.SendMessageToAll("OnPlayerInitialized", null, SendMessageOptions.DontRequireReceiver);
		// Update ignores input during this wait because NotInitialized is neither Idle nor
		// Disconnected.
		yield return new WaitForSeconds(1.5f);
		attributes.state = PlayerAttributes.PlayerStates.Idle;
		yield break;
	}

	public virtual void Update()
	{
		if (attributes && (attributes.state == PlayerAttributes.PlayerStates.Idle || attributes.state == PlayerAttributes.PlayerStates.Disconnected) && Input.anyKeyDown)
		{
			playerController.Spawn();
		}
	}

	public virtual Transform CreatePlayer()
	{
		// Drops this player's buffered RPCs in group 10, the group the new instance uses, before
		// instantiating.
		Network.RemoveRPCs(Network.player, 10);
		return (Transform) Network.Instantiate(playerPrefab, Vector3.zero, Quaternion.identity, 10);
	}

	public virtual void Main()
	{
	}

	public PlayerSpawnController() {}
}
