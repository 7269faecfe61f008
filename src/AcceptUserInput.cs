/*
 * Lets the user toggle a small port-name entry bar with the backquote key. On Connect, it passes
 * the typed text to GameHelper.SendMessageToAll as OnRequestPortQuery and hides the bar again.
 */
using System;

using UnityEngine;

[System.Serializable]
public class AcceptUserInput : MonoBehaviour {
	
	GameHelper gamehelper;
	
	bool isAcceptUserInput;
	string portName = "Input your port name here and click Conncet";

	public virtual void Update () {
		if(Input.GetKeyDown(KeyCode.BackQuote)) {
			isAcceptUserInput = !isAcceptUserInput;
		}
	}
	
	public virtual void OnGUI () {
		if(isAcceptUserInput) {
			// The 90 is the TextField's maximum length, so longer input is cut off.
			portName = GUI.TextField(new Rect(10, 0, 235, 20), portName, 90);
			
			if(GUI.Button(new Rect(245, 0, 80, 20), "Connect")) {
				// Whoa, this was accomplished a little differently in RalvoVia's custom version...
				GameHelper.SendMessageToAll("OnRequestPortQuery", portName, SendMessageOptions.DontRequireReceiver);
				isAcceptUserInput = false;
			}
		}
	}
}
