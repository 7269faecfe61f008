/*
 * On Start, every GameObject found in the scene gets a server start request carrying "Test", then
 * a level load request naming the chosen level. This lets a scene start itself directly as a
 * server.
 */
using System;

using UnityEngine;

[System.Serializable]
public class QuickSceneLoader : MonoBehaviour {
	
	public Levels level = Levels.TheTrainingGrounds;
	
	/// <summary>
	/// Play a level of this scene after starting as a server
	/// </summary>
	public virtual void Start () {
		GameObject[] gameObjects = (GameObject[]) GameObject.FindObjectsOfType(typeof(GameObject));
		
		for(int i = 0; i < gameObjects.Length; i++) {
			string levelString = null;
			
			// Each Levels value maps to its level name, and any unmapped value falls back to The
			// Training Grounds.
			switch(level) {
				case Levels.Tutorial: 					levelString = "Tutorial"; break;
				case Levels.TheTrainingGrounds: levelString = "The Training Grounds"; break;
				case Levels.ArenaPark: 					levelString =  "Arena Park"; break;
				case Levels.ExitSplash: 				levelString =  "ExitSplash"; break;
				// Couldn't find an assignment!!!
				default: 												levelString = "The Training Grounds"; break;
			}
			
			gameObjects[i].SendMessage("OnRequestServerStart", "Test", SendMessageOptions.DontRequireReceiver);
			gameObjects[i].SendMessage("OnRequestLevelLoad", levelString, SendMessageOptions.DontRequireReceiver);
		}
	}
}
