/*
 * Marks this object to survive scene loads as soon as it wakes.
 */
using UnityEngine;

[System.Serializable]
public class DontDestroyOnLoad : MonoBehaviour {
	public void Awake() {
		DontDestroyOnLoad(this);
	}
}
