/*
 * When PlayerDied is called, waits 0.1 seconds, destroys this object and spawns a ragdoll. For the
 * local player only, it points the main camera's orbit camera at that ragdoll.
 */
using UnityEngine;

// C# version of the SpawnRagdollOnDeath.js Unity Script

[System.Serializable]
[RequireComponent(typeof(Animation))]
public partial class SpawnRagdollOnDeath : MonoBehaviour
{
	public Transform ragdoll;
	private RevisedOrbitCamera orbitCamera;
	
	public SpawnRagdollOnDeath () {}

	public void Start ()
	{
		orbitCamera = (RevisedOrbitCamera)Camera.main.GetComponent(typeof(RevisedOrbitCamera));
	}
	public System.Collections.IEnumerator PlayerDied (NetworkPlayer player)
	{
		yield return new WaitForSeconds (0.1f);
		Destroy (gameObject);
		
		Transform ragdoll = SpawnRagdoll ();
		if (player == Network.player) orbitCamera.SetRagdollTarget (ragdoll);
	}

}
