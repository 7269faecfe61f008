using System;
using UnityEngine;

/// <summary>
/// The state of one player: who it is, how it looks, what it holds and how it is doing.
/// </summary>
[Serializable]
public class PlayerAttributes : MonoBehaviour
{
	public enum WeaponStates
	{
		NONE = 0,
		PULL = 1,
		PUNT = 2,
		LIFT = 3,
		BURN = 4,
		PUSH = 5,
		SHIELD = 6,
	}

	public enum PlayerStates
	{
		NotInitialized = 0,
		Idle = 1,
		ALIVE = 2, COMBAT = 2,
		Dead = 3,
		Disconnected = 4,
		UI = 5,
	}

	public enum ESenseTypes
	{
		ATTENTION = 0,
		MEDITATION = 1,
	}

	public NetworkPlayer player;
	public Color playerColor = Color.white;
	public string playerName = "Player";
	public Transform modelPrefab;
	public Transform character;
	public GameObject selectedObject;
	public WeaponStates activeWeapon = WeaponStates.NONE;
	public PlayerStates state = PlayerStates.NotInitialized;
	public int eSenseType;
	public int eSenseValue;
	public float health = 100;
	public float chargeValue;

	public bool hasNoHealth {
		get { return state == PlayerStates.ALIVE && health <= 0; }
	}

	public void Reset ()
	{
		health = 100;
		state = PlayerStates.ALIVE;
		chargeValue = 0;
	}
}
