/*
 * Watches the player's health each frame and spawns a damage label above the character controller
 * whenever health drops. The label shows the floored amount lost. OnModelInitialized supplies the
 * controller that gives the label's position.
 */
using System;
using UnityEngine;

[Serializable]
[RequireComponent(typeof(PlayerAttributes))]
public class HealthChangeController : MonoBehaviour
{
	public Transform damageDisplayPrefab;
	private float lastHealth;
	private PlayerAttributes attributes;
	private CharacterController controller;
	private Vector3 lastPosition;
	
	public void Start ()
	{
		attributes = GetComponent(typeof(PlayerAttributes)) as PlayerAttributes;
	}

	public void Update ()
	{
		// Until OnModelInitialized finds a controller, lastPosition keeps its default of (0,0,0).
		if (controller)
			lastPosition = GetControllerPosition();
		if (attributes)
		{
			// Only drops spawn a label: going from 80 to 67.5 shows floor(12.5) = 12.
			if (lastHealth > attributes.health)
				InstantiateDamageText(Mathf.FloorToInt(lastHealth - attributes.health), lastPosition);
			lastHealth = attributes.health;
		}
	}
	
	public void OnModelInitialized ()
	{
		controller = GetComponentInChildren(typeof(CharacterController)) as CharacterController;
		lastPosition = GetControllerPosition();
	}

	public Vector3 GetControllerPosition ()
	{
		// Places the label controller.height + 0.5 units above the controller's transform
		// position.
		return controller.transform.position + Vector3.up * (controller.height + 0.5f);
	}
	
	public void InstantiateDamageText (int damage, Vector3 position)
	{
		var damageLabel = Instantiate(damageDisplayPrefab, position, Quaternion.identity) as Transform;
		var tempLabel = damageLabel.GetComponent(typeof(DamageLabel)) as DamageLabel;
		// The message enables the label and starts its timer.
		tempLabel.SendMessage("OnDisplayDamage", damage);
	}
}
