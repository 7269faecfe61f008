/*
 * Draws the health meter in the bottom-right corner from one texture set, with a bar that follows
 * the player's health. Health is smoothed and clamped in Update and drawn in OnGUI. Start scales
 * sizes and offsets once, and OnPlayerInitialized must run before Update and OnGUI use attributes.
 */
using System;
using UnityEngine;

[Serializable]
public class CartoonHealthMeter : MonoBehaviour
{
	public MeterAsset meter;
	public float scaling = 0.65f;
	public RectOffset padding;
	public Vector2 barBottomOffset = new Vector2(123, 308);
	public int barMaxHeight = 267;
	private Rect backgroundRect;
	private Rect bottomRect;
	private Rect barRect;
	private PlayerAttributes attributes;
	private float lerpedHealth;
	private float healthVelocity;
	
	public void Start ()
	{
		backgroundRect = new Rect(0, 0, meter.background.width * scaling, meter.background.height * scaling);
		bottomRect = new Rect(0, 0, meter.bottom.width * scaling, meter.bottom.height * scaling);
		barRect = new Rect(0, 0, meter.bar.width * scaling, 1);
		barBottomOffset *= scaling;
		// In place scaling: with 0.65, 267 becomes floor(173.55) = 173 pixels.
		barMaxHeight = Mathf.FloorToInt(barMaxHeight * scaling);
	}
	
	public void OnPlayerInitialized ()
	{
		attributes = GameObject.Find("Player").GetComponent(typeof(PlayerAttributes)) as PlayerAttributes;
		lerpedHealth = attributes.health;
	}

	public void Update ()
	{
		// A 0.2 s smoothing time makes the bar follow health quickly.
		lerpedHealth = Mathf.SmoothDamp(lerpedHealth, attributes.health, ref healthVelocity, 0.2f);
		// Clamping to 0–100 keeps the bar between zero and barMaxHeight.
		lerpedHealth = Mathf.Clamp(lerpedHealth, 0, 100);
	}
	
	public void OnGUI ()
	{
		if (attributes.state != PlayerAttributes.PlayerStates.COMBAT)
			GUI.color = new Color(1, 1, 1, 0.3f);
		if (attributes.state != PlayerAttributes.PlayerStates.UI)
		{
			// Anchored to the right edge: screen width minus the background width minus the right
			// padding.
			backgroundRect.x = Screen.width - backgroundRect.width - padding.right;
			backgroundRect.y = Screen.height - backgroundRect.height - padding.bottom;
			bottomRect.x = backgroundRect.x + barBottomOffset.x;
			bottomRect.y = backgroundRect.y + barBottomOffset.y;
			barRect.x = bottomRect.x;
			// Health 75 with a scaled max of 173 gives a 129.75-pixel bar, drawn upward from
			// bottomRect.y.
			barRect.height = barMaxHeight * (lerpedHealth/100);
			barRect.y = bottomRect.y - barRect.height;
			GUI.DrawTexture(backgroundRect, meter.background);
			GUI.DrawTexture(bottomRect, meter.bottom);
			GUI.DrawTexture(barRect, meter.bar);
		}
	}
}
