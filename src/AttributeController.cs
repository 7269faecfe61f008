/*
 * Copies the locally chosen player settings onto this player's PlayerAttributes and keeps its
 * eSense reading current from the headset data. Awake finds the DataController on the ThinkGear
 * object. Start copies color, name and model prefab from the Local Attributes object and tags the
 * attributes with this Network.player. It then runs UpdateESense every half second, starting after
 * one second, which writes the value NetworkServerForceController turns into force.
 */
using UnityEngine;
using System;

[Serializable]
[RequireComponent(typeof(PlayerAttributes))]
public class AttributeController : MonoBehaviour
{
	PlayerAttributes attributes, localAttributes;
	
	DataController controller;
	
	void Awake () {
		controller = GameObject.Find("ThinkGear").GetComponent("DataController") as DataController;
	}
	
	void Start ()
	{
		attributes = GetComponent(typeof(PlayerAttributes)) as PlayerAttributes;
		localAttributes = (GameObject.Find("Local Attributes").GetComponent(typeof(PlayerAttributes)) as PlayerAttributes);
		
		attributes.player = Network.player;
		attributes.playerColor = localAttributes.playerColor;
		attributes.playerName = localAttributes.playerName;
		attributes.modelPrefab = localAttributes.modelPrefab;
		
		InvokeRepeating("UpdateESense", 1, .5F);
	}
	
	/// <summary>
	/// Only LIFT reads meditation; every other weapon, including NONE, reads attention, so
	/// eSenseValue follows the headset's attention level by default.
	/// </summary>
	public void UpdateESense () {
		if (attributes.activeWeapon == PlayerAttributes.WeaponStates.PUSH || 
					attributes.activeWeapon == PlayerAttributes.WeaponStates.PULL ||
					attributes.activeWeapon == PlayerAttributes.WeaponStates.SHIELD || 
					attributes.activeWeapon == PlayerAttributes.WeaponStates.BURN)
		{
			attributes.eSenseType = (int)PlayerAttributes.ESenseTypes.ATTENTION;
		}
		else if (attributes.activeWeapon == PlayerAttributes.WeaponStates.LIFT)
		{
			attributes.eSenseType = (int)PlayerAttributes.ESenseTypes.MEDITATION;
		}
		else {
			attributes.eSenseType = (int)PlayerAttributes.ESenseTypes.ATTENTION;
		}
		attributes.eSenseValue = (attributes.eSenseType != (int)PlayerAttributes.ESenseTypes.ATTENTION) ?
								controller.headsetData.meditation :
								controller.headsetData.attention;
	}
}
