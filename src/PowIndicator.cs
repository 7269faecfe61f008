/*
 * Draws a punt charge gauge centered on the selected object. It is shown only while the player is
 * alive, has the punt weapon active and has an object selected. The gauge scales with the object's
 * size on screen, and the fill grows with the charge. OnPlayerInitialized must run first, because
 * it supplies the player attributes the drawing reads.
 */
using System;
using UnityEngine;

[Serializable]
public class PowIndicator : MonoBehaviour
{
	public Texture powTexture;
	public Texture fillTexture;
	private float scaling = 3;
	private PlayerAttributes attributes;
	private Rect powRect;
	private Vector2 centerPosition = new Vector2(201, 128);
	private Rect fillRectFull;
	private Color fillColor = new Color(1, 1, 1, 0.75f);
	private float appliedScaling;
	private Vector2 appliedCenterPosition = new Vector2(201, 128);
	
	public virtual void  OnPlayerInitialized()
	{
		attributes = (PlayerAttributes) GameObject.Find("Player").GetComponent(typeof(PlayerAttributes));
	}
	
	public virtual void  OnGUI()
	{
		if (attributes.state != PlayerAttributes.PlayerStates.Dead && attributes.activeWeapon == PlayerAttributes.WeaponStates.PUNT && attributes.selectedObject)
		{
			var @object = attributes.selectedObject;
			var distance = Vector3.Distance(@object.transform.position, Camera.main.transform.position);
			// The scale follows the object's apparent size. For example, bounds of 2 at a distance
			// of 20 give 3 × 2 / 20 = 0.3, and the result is kept between 0.15 and 0.8.
			appliedScaling = scaling * @object.collider.bounds.size.magnitude / distance;
			appliedScaling = Mathf.Clamp(appliedScaling, 0.15f, 0.8f);
			powRect = new Rect(0, 0, powTexture.width * appliedScaling, powTexture.height * appliedScaling);
			// The offset is scaled together with the texture, so the same point of the texture
			// stays on the object at every size.
			appliedCenterPosition = centerPosition * appliedScaling;
			fillRectFull = new Rect(0, 0, fillTexture.width * appliedScaling, fillTexture.height * appliedScaling);
			var worldPosition = (Vector2) Camera.main.WorldToScreenPoint(@object.rigidbody.worldCenterOfMass);
			powRect.x = worldPosition.x - appliedCenterPosition.x;
			// Screen points count y from the bottom but GUI rectangles count it from the top, so y
			// is flipped against Screen.height.
			powRect.y = Screen.height - worldPosition.y - appliedCenterPosition.y;
			// Charge runs from 0 to 100, so a charge of 50 draws the fill at half its full width
			// and height, centered on the object.
			var t = (attributes.chargeValue / 100f);
			var sizeVector = new Vector2(t * fillRectFull.width, t * fillRectFull.height);
			var fillRect = new Rect(worldPosition.x - sizeVector.x / 2, Screen.height - worldPosition.y - sizeVector.y / 2, sizeVector.x, sizeVector.y);
			GUI.color = fillColor;
			GUI.DrawTexture(fillRect, fillTexture);
			GUI.color = Color.white;
			GUI.DrawTexture(powRect, powTexture);
		}
	}
}
