using System;

using UnityEngine;

[System.Serializable]
public class DebugModeNotify : MonoBehaviour {
	
	/// <summary>
	/// Disable the script on normal builds
	/// </summary>
	public virtual void Awake() {
		// Disabling the component stops OnGUI, so the banner only appears in debug builds.
		if(!Debug.isDebugBuild) this.enabled = false;
	}
	
	/// <summary>
	/// Display debug notification
	/// </summary>
	public virtual void OnGUI () {
		GUI.color = Color.red;
		GUILayout.BeginHorizontal();
		GUILayout.Space(10);
		GUILayout.Label("INTERNAL DEBUG BUILD\nNOT FOR DISTRIBUTION");
		GUILayout.EndHorizontal();
	}
}
