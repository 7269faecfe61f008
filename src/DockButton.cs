/*
 * Pairs one weapon state with the textures its dock button shows when that weapon is selected and
 * when it is not.
 */
using System;
using UnityEngine;

[Serializable]
public class DockButton
{
	public PlayerAttributes.WeaponStates force;
	public Texture inactive;
	public Texture active;
}
