/*
 * Attaches this model to the PlayerAttributes object of the player who sent the RPC, then
 * broadcasts OnModelInitialized so child components such as PlayerAnimation can pick up their
 * attributes.
 */
using UnityEngine;
using System.Collections;
using System;
[Serializable]

public class FindModelParent : MonoBehaviour
{

	void FindParent (NetworkPlayer owner)
	{
		networkView.RPC("FindParentRPC", RPCMode.AllBuffered, Network.player);
	}

	[RPC]
	IEnumerator FindParentRPC (NetworkPlayer owner)
	{
		yield return new WaitForSeconds(0.2f);
		var attributes = FindObjectsOfType(typeof(PlayerAttributes)) as PlayerAttributes[];
		for(var a = 0; a < attributes.Length; a++){
			if (attributes[a].gameObject.name == "Local Attributes") continue;
			NetworkPlayer sender = owner;
			// A sender whose string form is "-1" is matched as the local player; Local Attributes
			// is skipped and only the first match is used.
			if (sender.ToString() == "-1") sender = Network.player;
			if (attributes[a].player == sender)
			{
				transform.parent = attributes[a].transform;
				attributes[a].character = transform;
				attributes[a].BroadcastMessage("OnModelInitialized", SendMessageOptions.DontRequireReceiver);
				
				break;
			}
		}
	}
}
