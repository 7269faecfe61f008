/*
 * Draws the weapon dock near the bottom-left corner and lets number keys 1–4 or the dock buttons
 * choose attributes.activeWeapon. Choosing the weapon that is already active clears it to NONE.
 * Awake fetches the dock styles from the skin, and OnPlayerInitialized finds the player. OnGUI
 * then handles keys and draws one button per DockButton entry, in array order. The active weapon's
 * button is drawn taller and fully opaque.
 */
using System;
using UnityEngine;

[Serializable]
public class ForceDock : MonoBehaviour
{
	public GUISkin skin;
	public DockButton[] buttons;
	public RectOffset padding;
	private PlayerAttributes attributes;
	private GUIStyle dockButtonStyle;
	private GUIStyle dockStyle;
	private float maxMagnification = 1.5f;
	private int buttonSize = 75;
	private int maxSize;
	private Color offColor = new Color(1, 1, 1, 0.4f);
	
	public void Awake ()
	{
		dockButtonStyle = skin.FindStyle("DockButton");
		dockStyle = skin.FindStyle("Dock");
		// 1.5 × 75 = 112.5, floored to 112 pixels.
		maxSize = Mathf.FloorToInt(maxMagnification * buttonSize);
	}
	
	public void OnPlayerInitialized ()
	{
		attributes = GameObject.Find("Player").GetComponent(typeof(PlayerAttributes)) as PlayerAttributes;
	}

	private PlayerAttributes.WeaponStates SelectActiveWeapon (PlayerAttributes.WeaponStates desiredWeapon)
	{
		// Acts as a toggle: asking for the weapon already held returns NONE, and asking for any
		// other weapon returns that weapon.
		return (attributes.activeWeapon != desiredWeapon) ? desiredWeapon : PlayerAttributes.WeaponStates.NONE;
	}

	public void OnGUI ()
	{
		GUI.depth = 0;
		GUI.skin = skin;
		// Keys are handled before the UI-state check, so they work even while the dock is hidden.
		if (Event.current != null && Event.current.type == EventType.KeyDown)
		{
			switch (Event.current.keyCode)
			{
				case KeyCode.Alpha1:
					attributes.activeWeapon = SelectActiveWeapon(PlayerAttributes.WeaponStates.PULL);
					break;
				case KeyCode.Alpha2:
					attributes.activeWeapon = SelectActiveWeapon(PlayerAttributes.WeaponStates.PUNT);
					break;
				case KeyCode.Alpha3:
					attributes.activeWeapon = SelectActiveWeapon(PlayerAttributes.WeaponStates.LIFT);
					break;
				case KeyCode.Alpha4:
					attributes.activeWeapon = SelectActiveWeapon(PlayerAttributes.WeaponStates.BURN);
					break;
			}
		}
		if (attributes.state != PlayerAttributes.PlayerStates.UI)
		{
			GUILayout.BeginVertical(GUILayout.Height(Screen.height));
			GUILayout.FlexibleSpace();
			GUILayout.BeginHorizontal(GUILayout.Width(Screen.width));
			// Left padding moves the dock in from the edge, and the flexible space above pushes it
			// to the bottom.
			GUILayout.Space(padding.left);
			GUILayout.BeginVertical(dockStyle);
			foreach (var button in buttons)
				if (button.force == attributes.activeWeapon)
				{
					GUI.color = Color.white;
					// The active button is a 112×112 square, and a click on it deselects the
					// weapon.
					if (GUILayout.Button(button.active, dockButtonStyle, GUILayout.Width(maxSize), GUILayout.Height(maxSize)))
						attributes.activeWeapon = PlayerAttributes.WeaponStates.NONE;
				}
				else
				{
					GUI.color = offColor;
					// Inactive buttons share that width but use the 75-pixel height, at 40%
					// opacity.
					if (GUILayout.Button(button.inactive, dockButtonStyle, GUILayout.Width(maxSize), GUILayout.Height(buttonSize)))
						attributes.activeWeapon = button.force;
				}
			GUILayout.EndVertical();
			GUILayout.FlexibleSpace();
			GUILayout.EndHorizontal();
			GUILayout.Space(padding.bottom);
			GUILayout.EndVertical();
		}
	}
}
