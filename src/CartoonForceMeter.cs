/*
 * Draws a vertical meter in the bottom-left corner whose bar height follows the player's smoothed
 * eSense value, with the texture set chosen by eSense type. Start scales the rectangle sizes and
 * layout offsets once. OnPlayerInitialized finds the player's attributes. Each frame, Update eases
 * the shown value toward the live one and OnGUI positions and draws the three textures. Update and
 * OnGUI both read attributes, so OnPlayerInitialized must have run before they do.
 */
using System;
using UnityEngine;

[Serializable]
public class CartoonForceMeter : MonoBehaviour
{
	public MeterAsset[] meters;
	public float scaling = 0.65f;
	public RectOffset padding;
	public Vector2 barBottomOffset = new Vector2(17, 523);
	public int barMaxHeight = 480;
	private Rect backgroundRect;
	private Rect bottomRect;
	private Rect barRect;
	private MeterAsset meter;
	private PlayerAttributes attributes;
	private float lerpedESense;
	private float eSenseVelocity;
	
	public void Start ()
	{
		// meters[0] is shown until Update picks a set by type; the MEDITATION case reads
		// meters[1], so the array needs two entries.
		meter = meters[0];
		backgroundRect = new Rect(0, 0, meter.background.width * scaling, meter.background.height * scaling);
		bottomRect = new Rect(0, 0, meter.bottom.width * scaling, meter.bottom.height * scaling);
		// A height of 1 is only a starting value; OnGUI replaces it every pass.
		barRect = new Rect(0, 0, meter.bar.width * scaling, 1);
		// Offsets and max height are scaled in place, so afterwards they are screen pixels; with
		// scaling 0.65, 480 becomes floor(312.0) = 312.
		barBottomOffset *= scaling;
		barMaxHeight = Mathf.FloorToInt(barMaxHeight * scaling);
	}
	
	public void OnPlayerInitialized ()
	{
		attributes = GameObject.Find("Player").GetComponent(typeof(PlayerAttributes)) as PlayerAttributes;
		lerpedESense = attributes.eSenseValue;
	}

	public void Update ()
	{
		// The displayed value trails the real one with a 0.9 s smoothing time.
		lerpedESense = Mathf.SmoothDamp(lerpedESense, attributes.eSenseValue, ref eSenseVelocity, 0.9f);
		switch (attributes.eSenseType)
		{
			case (int)PlayerAttributes.ESenseTypes.ATTENTION:
				meter = meters[0];
				break;
			case (int)PlayerAttributes.ESenseTypes.MEDITATION:
				meter = meters[1];
				break;
		}
	}
	
	public void OnGUI ()
	{
		// Outside combat the meter is drawn at 30% opacity.
		if (attributes.state != PlayerAttributes.PlayerStates.COMBAT)
			GUI.color = new Color(1, 1, 1, 0.3f);
		if (attributes.state != PlayerAttributes.PlayerStates.UI)
		{
			backgroundRect.x = padding.left;
			backgroundRect.y = Screen.height - backgroundRect.height - padding.bottom;
			bottomRect.x = backgroundRect.x + barBottomOffset.x;
			bottomRect.y = backgroundRect.y + barBottomOffset.y;
			barRect.x = bottomRect.x;
			// The value is treated as a 0–100 percentage: 50 with a scaled max of 312 gives a
			// 156-pixel bar.
			barRect.height = barMaxHeight * (lerpedESense/100);
			// GUI y grows downward, so the bar's top is raised by its height to keep its bottom on
			// bottomRect.y.
			barRect.y = bottomRect.y - barRect.height;
			GUI.DrawTexture(backgroundRect, meter.background);
			GUI.DrawTexture(bottomRect, meter.bottom);
			GUI.DrawTexture(barRect, meter.bar);
		}
	}
}
