using UnityEngine;

[System.Serializable]
[AddComponentMenu("Network/Initialize Character Model")]
public class NetworkInitModel : MonoBehaviour {

	public virtual void OnNetworkInstantiate (NetworkMessageInfo msg) {
	
		// Remote copies lose their local control, animation and sound scripts, so only the owner
		// drives them. All three components must be present, or this throws.
		if (!networkView.isMine)
		{
			//Disable the network component of the remote player objects
			((ThirdPersonController)GetComponent(typeof(ThirdPersonController))).enabled = false;
			((PlayerAnimation)GetComponent(typeof(PlayerAnimation))).enabled = false;
			((PlayerSounds)GetComponent(typeof(PlayerSounds))).enabled = false;
		}
	
	}
	
	public virtual void OnModelInitialized () {
	
		//If this model belongs to the current player assign it as the target for the main camera. DO NOT USE FOR MULTIPLE CAMERA APPS
		if (networkView.isMine) {
			// The camera follows only the model that this peer owns.
			Camera.main.SendMessage("SetTarget",transform);
		}
	
	}

	public virtual void Main () {	}

}
