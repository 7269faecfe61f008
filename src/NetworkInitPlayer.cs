using UnityEngine;

[System.Serializable]
[AddComponentMenu("Network/Initialize Player")]
public class NetworkInitPlayer : MonoBehaviour {

	public virtual void OnNetworkInstantiate (NetworkMessageInfo msg) {
		
		//Simple flag to determine whether the player is owned by the Master (initial player) or a remote client
		if (networkView.isMine)
			name = "Player";
		else {
		
			name += " Remote";
			
			//Disable the network components for remote characters
			((AttributeController)GetComponent(typeof(AttributeController))).enabled = false;
			
		}
				
	}
	
	public virtual void Main () {	}

}
