/*
 * Applies slam momentum to a ThirdPersonController. Only the server can start a slam, and it runs
 * on the peer that owns the object, where Start has cached the controller.
 */
using UnityEngine;

[System.Serializable]
[AddComponentMenu("Network/Kinematic Attributes")]
public class NetworkKinematicController : MonoBehaviour {

	public ThirdPersonController controller;

	public virtual void Start () {
	
		if (networkView.isMine)
			controller = (ThirdPersonController)GetComponent(typeof(ThirdPersonController));
	
	}
	
	public virtual void TransmitSlam (Vector3 momentum) {
	
		if (!Network.isServer)
            return;
    
        // Non-owned objects are reached by an RPC sent to their owner alone.
        if (networkView.isMine && Network.isServer)
            SlamRPC(momentum);
        else
            networkView.RPC("SlamRPC", networkView.owner, momentum);
	
	}
	
	[RPC]
	public virtual void SlamRPC (Vector3 momentum) {

		controller.Slam(momentum);
	
	}

	public virtual void Main () {	}

}
