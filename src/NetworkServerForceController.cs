/*
 * Applies each living player's weapon to that player's selected object, and only on the server,
 * because on clients Start deactivates the whole GameObject. The PlayerAttributes list is rebuilt
 * every second. Each physics step turns a player's eSenseValue into a rigidbody force for push,
 * pull or lift, or into a TriggerBurn message for burn.
 */
using UnityEngine;

/// <summary>
/// Handles the server for the weapon force
/// </summary>
[System.Serializable]
[AddComponentMenu ("Network/Server Force Controller")]
public class NetworkServerForceController : MonoBehaviour
{
	PlayerAttributes[] attributes;

	string debugString = string.Empty;

	public float pushPullCutoffDistance = 60;

	void Start () {
		if (!Network.isServer)
			gameObject.SetActive (false);
		else {
			UpdateAttributeList ();
			InvokeRepeating ("UpdateAttributeList", 1F, 1F);
		}
	}

	void UpdateAttributeList () {
		attributes = (PlayerAttributes[]) FindObjectsOfType (typeof (PlayerAttributes));
	}

	void OnGUI () {
		GUI.color = Color.black;
		GUI.Label (new Rect (50,50,600,200), debugString);
	}
	void FixedUpdate () {
	int eSense = 0;
	GameObject selectedObject = null;
	Transform character = null;

	 foreach (PlayerAttributes attribute in attributes)
		  {
		// Each player's burn is its own, so it starts at zero for every player.
		int burn = 0;
		// Destroyed entries left in the cached list test false here, as do players without a
		// character or not alive.
		if (attribute && attribute.character && attribute.state == PlayerAttributes.PlayerStates.ALIVE)
		{
			character = attribute.character;
			eSense = attribute.eSenseValue;
			selectedObject = attribute.selectedObject;
			
			if (selectedObject && attribute.activeWeapon != PlayerAttributes.WeaponStates.NONE)
			{
				Vector3 force = Vector3.zero;
				Vector3 forceDirection = (selectedObject.transform.position - character.position);
				float objectMass = selectedObject.rigidbody.mass;
				
				switch(attribute.activeWeapon)
				{
					case PlayerAttributes.WeaponStates.PUSH:
						if(forceDirection.magnitude < pushPullCutoffDistance)
						{
							// Strength is eSense/15 at any distance inside the cutoff. For
							// example, eSense 60 gives a force of 4 pointing away from the player;
							// pull reverses the direction.
							force = Vector3.Normalize(forceDirection) * (eSense/15f);
						}
						else
						{
							force = Vector3.zero;
						}
						break;
					
					case PlayerAttributes.WeaponStates.PULL:
						if(forceDirection.magnitude < pushPullCutoffDistance)
						{
							force = Vector3.Normalize(-forceDirection) * (eSense/15f);
						}
						else
						{
							force = Vector3.zero;
						}
						break;
					
					case PlayerAttributes.WeaponStates.LIFT:
						// Below 5 units above the player the ratio is 15. Above that it grows with
						// height squared, so 10 units gives 60 and lift weakens as the object
						// rises; both branches give 15 at exactly 5.
						float floatRatio = forceDirection.y >= 5 ? (forceDirection.y * forceDirection.y * 3.0f/5.0f) : 15.0f;
						force = Vector3.up*(objectMass * 1.25f * (eSense + 62)/floatRatio +
						            Mathf.Sin(Time.time*9));
						
						break;
					
					case PlayerAttributes.WeaponStates.BURN:
						burn += eSense;
						break;
					
					default:
						break;
				
				}
				if (burn > 0) selectedObject.SendMessage("TriggerBurn", burn, SendMessageOptions.DontRequireReceiver);
				// Shield, burn and out-of-range cases leave force at zero.
				selectedObject.rigidbody.AddForce(force);
			}
		}
	}
	}
}
