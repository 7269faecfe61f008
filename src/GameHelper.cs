using UnityEngine;

[System.Serializable]
public class GameHelper {

	/// <summary>
	/// Sends the message to every game object in the scene.
	/// </summary>
	public static void SendMessageToAll (string methodName, object value = null, SendMessageOptions options = SendMessageOptions.DontRequireReceiver) {
		foreach (GameObject go in (GameObject[]) Object.FindObjectsOfType(typeof(GameObject)))
			go.SendMessage(methodName, value, options);
	}
}
