/*
 * Handles object selection for one player and mirrors it on every peer. On the owning peer, Update
 * casts a ray from the mouse onto layer 9, raises the alpha of the hovered object, selects or
 * deselects it on a click, charges the punt while the button is held, and fires the punt on
 * release. The result goes into PlayerAttributes.selectedObject, and the other peers read it from
 * there. LateUpdate then deselects anything out of range and places the selection plane under the
 * selected object. It also sends OnPlayerSelectedObject and OnPlayerDeselectedObject, the names of
 * the handlers on LassoController. Each SetHighlight adds 0.2 alpha and each UnsetHighlight
 * removes 0.2, so calls must come in pairs or the tint drifts.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(PlayerAttributes))]
[Serializable]
public class TargetHighlight : MonoBehaviour
{
	public GameObject selectionPlane;
	public Color highlightColor;
	public float range = 50;
	private PlayerAttributes playerAttributes;
	private GameObject stareObject;
	private float stareDuration;
	private GameObject selectedObject;
	private Color[] selectedObjectColors = new Color[50];
	private GameObject prevSelectedObject;
	private GameObject highlightedObject;
	private Color[] highlightedObjectColors = new Color[50];
	
	public virtual void  Awake()
	{
		playerAttributes = (PlayerAttributes) GetComponent(typeof(PlayerAttributes));
	}
	
	public virtual void  Update()
	{
		// Every peer starts the frame from the shared selection, and only the owning peer may
		// change it below.
		selectedObject = playerAttributes.selectedObject;
		if (networkView.isMine)
		{
			// Handle our own object selection and highlighting.
			var inputRay = Camera.main.ScreenPointToRay(Input.mousePosition);
			var hit = new RaycastHit();
			var layer = (GUILayer) Camera.main.GetComponent(typeof(GUILayer));
			// When the mouse is over a GUI element the rest of the frame is skipped, so clicks on
			// the interface never select or deselect anything.
			if (layer.HitTest(Input.mousePosition))
			{
				// ignore if we've clicked on any GUI layers
				return;
			}
			const int objectLayerMask = (1 << 9);
			if (Physics.Raycast(inputRay, out hit, range, objectLayerMask) && hit.rigidbody)
			{
				// The old hover highlight is removed before the new one is added, so each raise is
				// matched by one removal.
				if (hit.rigidbody.gameObject != highlightedObject)
				{
					UnsetHighlight(highlightedObject, highlightedObjectColors);
					highlightedObject = hit.rigidbody.gameObject;
					SetHighlight(highlightedObject, highlightedObjectColors);
				}
			}
			else
			{
				UnsetHighlight(highlightedObject, highlightedObjectColors);
				highlightedObject = null;
			}
			// Handle mouse button input.
			if (Input.GetButton("Fire1"))
			{
				if (Input.GetButtonDown("Fire1"))
				{
					// After a missed raycast hit.rigidbody stays null, so clicking on empty space
					// deselects.
					if (hit.rigidbody)
					{
						if (selectedObject != highlightedObject)
						{
							UnsetHighlight(selectedObject, selectedObjectColors);
							if (selectedObject)
							{
								selectedObject.BroadcastMessage("OnDeselected", playerAttributes.player, SendMessageOptions.DontRequireReceiver);
							}
							selectedObject = highlightedObject;
							// Clearing the hover hands its raised alpha over to the selection. The
							// next frame highlights the object again as hovered, and each raise is
							// later undone by its own removal.
							highlightedObject = null;
							for (int i = 0; i < highlightedObjectColors.Length; i++)
							{
								selectedObjectColors[i] = highlightedObjectColors[i];
							}
							selectedObject.BroadcastMessage("OnSelected", playerAttributes.player, SendMessageOptions.DontRequireReceiver);
						}
					}
					else
					{
						DeselectObject();
					}
				}
				else
				{
					if (selectedObject && playerAttributes.activeWeapon == PlayerAttributes.WeaponStates.PUNT)
					{
						// An eSense of 70 gives (70 − 40) / 60 = 0.5, and readings at or below 40
						// stop the charge from rising.
						var factor = Mathf.Clamp((playerAttributes.eSenseValue - 40f) / 60f, 0, 1);
						// At full factor the charge rises by 25 per second, so it goes from 0 to
						// 100 in 4 seconds, or in 8 seconds at a factor of 0.5.
						playerAttributes.chargeValue = Mathf.Clamp(playerAttributes.chargeValue + (Time.deltaTime * 25) * factor, 0, 100);
					}
				}
			}
			else if (Input.GetButtonUp("Fire1"))
			{
				if (selectedObject && playerAttributes.activeWeapon == PlayerAttributes.WeaponStates.PUNT)
				{
					var direction = selectedObject.transform.position - playerAttributes.character.position;
					direction.y = 0;
					// Only the horizontal direction from the character is kept, so the punt never
					// pushes the object up or down.
					direction.Normalize();
					// The impulse size is charge × 0.75, so a full charge of 100 sends a vector of
					// length 75.
					selectedObject.SendMessage("OnPunt", direction * playerAttributes.chargeValue * 0.75f, SendMessageOptions.DontRequireReceiver);
					DeselectObject();
				}
			}
			else if (selectedObject && playerAttributes.activeWeapon == PlayerAttributes.WeaponStates.PUNT)
			{
				DeselectObject();
			}
		}
		if (networkView.isMine)
		{
			// Update current player's selected object so it can be passed to
			// everyone else
			playerAttributes.selectedObject = selectedObject;
		}
	}
	
	/// <summary>
	/// This runs on every peer, so remote players also show a selection plane and send the
	/// selection messages.
	/// </summary>
	public virtual void  LateUpdate()
	{
		if (selectedObject && playerAttributes.character)
		{
			// Deselect objects that are out of range
			var distance = Vector3.Distance(selectedObject.transform.position, playerAttributes.character.position);
			// The same range limits both picking and keeping a selection.
			if (distance > range)
			{
				DeselectObject();
			}
			else
			{
				var size = NSUtil.LongestSide(selectedObject);
				// The plane grows with the object, and a longest side of 6 gives a scale of 1.
				selectionPlane.transform.localScale = Vector3.one * (size / 6);
				var newPosition = new Vector3(selectedObject.rigidbody.worldCenterOfMass.x, 0, selectedObject.rigidbody.worldCenterOfMass.z);
				// The plane sits on the terrain under the object's center of mass, not under its
				// pivot.
				selectionPlane.transform.position = newPosition + Vector3.up * Terrain.activeTerrain.SampleHeight(newPosition);
				// Moving straight from one object to another never passes through a frame with no
				// selection, so here the deselect and select messages are sent as a pair.
				if (prevSelectedObject && prevSelectedObject != selectedObject)
				{
					SendMessage("OnPlayerDeselectedObject", null, SendMessageOptions.DontRequireReceiver);
					SendMessage("OnPlayerSelectedObject", selectedObject.transform, SendMessageOptions.DontRequireReceiver);
				}
				// Enable the selection plane if it was not already.
				if (!selectionPlane.renderer.enabled)
				{
					selectionPlane.renderer.enabled = true;
					selectionPlane.renderer.material.color = playerAttributes.playerColor;
					SendMessage("OnPlayerSelectedObject", selectedObject.transform, SendMessageOptions.DontRequireReceiver);
				}
			}
		}
		else
		{
			// Disable selection plane if there's no selected object
			if (selectionPlane.renderer.enabled)
			{
				selectionPlane.renderer.enabled = false;
				SendMessage("OnPlayerDeselectedObject", null, SendMessageOptions.DontRequireReceiver);
			}
		}
		// This records the selection for the next frame, which is how a switch between objects is
		// detected.
		prevSelectedObject = selectedObject;
	}
	
	public virtual void  OnPlayerDied()
	{
		enabled = false;
		// Only the owning peer raised the highlight of its selection, so only it takes it back.
		if (networkView.isMine) DeselectObject();
		selectionPlane.renderer.enabled = false;
		playerAttributes.selectedObject = null;
	}
	
	public virtual void  OnPlayerSpawned()
	{
		enabled = true;
		playerAttributes.selectedObject = null;
	}
	
	/// <summary>
	/// Calling this with nothing selected still sends OnPlayerDeselectedObject, hides the plane and
	/// resets the charge to zero.
	/// </summary>
	public virtual void  DeselectObject()
	{
		UnsetHighlight(selectedObject, selectedObjectColors);
		if (selectedObject)
		{
			selectedObject.BroadcastMessage("OnDeselected", playerAttributes.player, SendMessageOptions.DontRequireReceiver);
		}
		SendMessage("OnPlayerDeselectedObject", null, SendMessageOptions.DontRequireReceiver);
		selectedObject = playerAttributes.selectedObject = null;
		selectionPlane.renderer.enabled = false;
		playerAttributes.chargeValue = 0;
	}
	
	/// <summary>
	/// Only materials whose shader name does not start with "Particle" are changed. The alpha of
	/// each such material on every child renderer goes up by 0.2.
	/// </summary>
	public virtual void  SetHighlight(GameObject @object, Color[] oldColors)
	{
		if (!@object)
		{
			return;
		}
		var rendererList = @object.GetComponentsInChildren(typeof(Renderer));
		foreach (Renderer r in rendererList)
		{
			foreach (Material m in r.materials)
			{
				if (!m.shader.name.StartsWith("Particle"))
				{
					var color = m.color;
					color.a = color.a + 0.2f;
					m.color = color;
				}
			}
		}
	}
	
	/// <summary>
	/// This undoes one SetHighlight on the same object, with the same material filter.
	/// </summary>
	public virtual void  UnsetHighlight(GameObject @object, Color[] oldColors)
	{
		if (!@object)
		{
			return;
		}
		var rendererList = @object.GetComponentsInChildren(typeof(Renderer));
		foreach (Renderer r in rendererList)
		{
			foreach (Material m in r.materials)
			{
				if (!m.shader.name.StartsWith("Particle"))
				{
					var color = m.color;
					color.a = color.a - 0.2f;
					m.color = color;
				}
			}
		}
	}
}
