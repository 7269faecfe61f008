/*
 * Runs a networked player's death and respawn on the owning peer, with the PlayerAttributes on the
 * same object as shared state. LateUpdate starts Die once health is gone, and Spawn recreates the
 * model at a Respawn-tagged object. Awake must run first to cache both.
 */
using UnityEngine;
using System.Collections;

// C# version of the PlayerStateController

[System.Serializable]
[RequireComponent(typeof(PlayerAttributes))]
public class PlayerStateController : MonoBehaviour
{

	private PlayerAttributes attributes;
	private GameObject[] spawnPoints;

	
	public PlayerStateController () {}
	
	public void Awake ()
	{
		attributes = (PlayerAttributes)GetComponent(typeof(PlayerAttributes));
		spawnPoints = GameObject.FindGameObjectsWithTag("Respawn");
	}

	public void LateUpdate ()
	{
		if (networkView.isMine && attributes.hasNoHealth)
		{
			StartCoroutine_Auto (Die ());
		}
	}
	
	public void Spawn ()
	{
		// Uses only the first Respawn-tagged object, so a scene with none makes this index fail.
		Transform spawnPoint = spawnPoints[0].transform;
		// Clears this player's buffered RPCs in group 11 before the new instantiate is sent in
		// that same group.
		Network.RemoveRPCs(Network.player, 11);
		Transform trans = (Transform)Network.Instantiate(attributes.modelPrefab, spawnPoint.position, spawnPoint.rotation, 11);
		trans.SendMessage ("FindParent", Network.player);
		attributes.Reset ();
		attributes.character = trans;
		foreach (GameObject go in (GameObject[])FindObjectsOfType(typeof(GameObject))) {
			go.SendMessage ("OnPlayerSpawned", null, SendMessageOptions.DontRequireReceiver);
		}
	}
	
	public void OnPlayerDamaged(float damage)
	{
		// Only the owning peer lowers health, so other peers' copies are not changed here.
		if (networkView.isMine) attributes.health -= damage;
	}
	
	public IEnumerator Die ()
	{
		attributes.state = PlayerAttributes.PlayerStates.Dead;

		foreach (GameObject go in (GameObject[])FindObjectsOfType(typeof(GameObject))) {
			go.SendMessage ("OnPlayerDied", null, SendMessageOptions.DontRequireReceiver);
		}

		networkView.RPC ("PlayerDiedRPC", RPCMode.All, Network.player);
		yield return new WaitForSeconds (3f); // Respawn delay
		attributes.state = PlayerAttributes.PlayerStates.Idle;
	}

	[RPC]
	public void PlayerDiedRPC (NetworkPlayer player)
	{
		BroadcastMessage ("PlayerDied", player, SendMessageOptions.DontRequireReceiver);
	}

}
