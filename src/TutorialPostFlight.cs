/*
 * Moves the player on from the tutorial on trigger entry. In single-player mode it asks other
 * scripts to start a server and load the arena level. Otherwise it drops any current session, asks
 * them to connect to the stored host and shows a status panel. A failed connection switches the
 * panel to offer a retry or a single-player game.
 */
using UnityEngine;
using System;

[Serializable]
public class TutorialPostFlight : MonoBehaviour {

	public GUISkin skin;
	
	public bool enableSinglePlayerOnly = true;
	
	private bool clientFail = false;
	private string host;
	
	public virtual void Start () {
	
		// The host comes from saved preferences, falling back to the loopback address.
		host = PlayerPrefs.GetString("host","127.0.0.1");
	
		enabled = false;
	}

	public virtual void OnTriggerEnter (Collider other) {
	
		if (other.CompareTag("Player"))
			if (enableSinglePlayerOnly)
				CreateServer();
			else {
			
				// Enabling the component is what makes OnGUI draw the status panel.
				enabled = true;
				Network.Disconnect();
				MasterServer.UnregisterHost();
				Connect();
				
			}
		
	}
	
	public virtual void OnFailedToConnect (NetworkConnectionError error) {
	
		clientFail = true;
	
	}
	
	public virtual void OnGUI () {
	
		GUI.skin = skin;
		
		GUILayout.BeginVertical(GUILayout.Height(Screen.height));
	    GUILayout.FlexibleSpace();
	    GUILayout.BeginHorizontal(GUILayout.Width(Screen.width));
	    GUILayout.FlexibleSpace();
	    GUILayout.BeginVertical(skin.box);
	    
	    if (!clientFail)
	    	GUILayout.Label("Connecting to multiplayer server...");
	    else {
	    	
	    	GUILayout.Label("Couldn't find main server. Create a singleplayer game?");
	    	
	    	GUILayout.Space(15);
	    	
	    	GUILayout.BeginHorizontal();
	    	
	    	// Retry reconnects and clears the failure flag, returning the panel to the connecting
	    	// message.
	    	if (GUILayout.Button("No, retry")) {
	    		Connect();
	    		clientFail = false;
	    	}
	    	
	    	else if (GUILayout.Button("Yes"))
	    		CreateServer();
	    		
	    	GUILayout.EndHorizontal();
	    	
	    }
	    
	    GUILayout.EndVertical();
	    GUILayout.FlexibleSpace();
	    GUILayout.EndHorizontal();
	    GUILayout.FlexibleSpace();
	    GUILayout.EndVertical();
	    
	}

	public virtual void Connect () {
	
		clientFail = false;
	
		foreach (GameObject targetObject in FindObjectsOfType(typeof(GameObject)))
    		targetObject.SendMessage("OnRequestServerConnect",host,SendMessageOptions.DontRequireReceiver);

	}
	
	public virtual void CreateServer () {
	
		foreach (GameObject targetObject in FindObjectsOfType(typeof(GameObject))) {
    		// Each object receives the start request before the load request.
    		targetObject.SendMessage("OnRequestServerStart","Singleplayer Game",SendMessageOptions.DontRequireReceiver);
    		targetObject.SendMessage("OnRequestLevelLoad","Arena Park",SendMessageOptions.DontRequireReceiver);
    	}
    	
	}
	
	public virtual void Main () {
	}

}
