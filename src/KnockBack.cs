/*
 * Turns collisions with objects carrying a NetworkKinematicController into a slam force sent to
 * that object, and applies punt impulses on every networked copy through an RPC.
 */
using UnityEngine;

[System.Serializable]
[RequireComponent(typeof(NetworkView))]
[RequireComponent(typeof(Rigidbody))]
public class KnockBack : MonoBehaviour {
	public bool damagePlayer = true;
	
	public void OnCollisionEnter(Collision collision) {
		if (collision.gameObject.GetComponent(typeof(NetworkKinematicController))) {
			Vector3 direction = collision.transform.position - transform.position;
			// When the relative velocity points downward, the vertical part is dropped so the push
			// stays horizontal.
			if (collision.relativeVelocity.y < 0) direction.y = 0;
			direction = direction.normalized;
			float speed = collision.relativeVelocity.magnitude;
			// Force grows with the square of impact speed, e.g. speed 10 and mass 1 give
			// 10*10*1*0.1 = 10, which passes the threshold of 5.
			Vector3 force = speed * speed * rigidbody.mass * direction * 0.1f;
			
			if (force.magnitude < 5) return;	// Weak collision don't ragdoll the player
			if (damagePlayer) collision.gameObject.SendMessage("TransmitSlam", force);
		}
	}
	
	public void OnPunt(Vector3 force) {
		networkView.RPC("ServerOnPunt", RPCMode.All, force);
	}
	
	[RPC]
	public void ServerOnPunt(Vector3 force) {
		rigidbody.AddForce(force, ForceMode.Impulse);
	}
}
