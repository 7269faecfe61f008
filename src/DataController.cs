/*
 * Holds the latest headset readings and the connection flags; the connect and disconnect messages
 * change them, and in demo mode Update moves them a little each frame.
 */
using UnityEngine;

[System.Serializable]
public class HeadsetData {
	public int attention;
	public int meditation;
	// 200 means the sensor is off the head.
	public int poorSignalValue = 200;
}

[System.Serializable]
public class DataController : MonoBehaviour {
	
	public HeadsetData headsetData = new HeadsetData();
	
	public bool IsHeadsetInitialized { get; private set; }
	/// <summary>
	/// A new HeadsetData starts at 200, so it reads as off the head until a reading arrives.
	/// </summary>
	public bool IsOffHead { get { return headsetData.poorSignalValue >= 200; } }
	public bool IsDemo { get; private set; }
	
	public void Update() {
		// The demo wanders over 0-100 with a good signal.
		if (!IsDemo) return;
		// Random.Range with ints leaves out the upper bound, so each step is -2 to 2; attention 1
		// with a step of -2 clamps to 0.
		headsetData.attention = Mathf.Clamp(headsetData.attention + Random.Range(-2, 3), 0, 100);
		headsetData.meditation = Mathf.Clamp(headsetData.meditation + Random.Range(-2, 3), 0, 100);
	}
	
	// Events
	public void OnHeadsetConnected(string portName) {
		IsHeadsetInitialized = true;
		IsDemo = portName == "DemoMode";
		if (IsDemo) headsetData = new HeadsetData { attention = 50, meditation = 50, poorSignalValue = 0 };
	}
	
	public void OnHeadsetDisconnected(ConnectionController.DisconnectStatuses d) {
		IsHeadsetInitialized = IsDemo = false;
		// A fresh HeadsetData puts the signal back to 200, so the headset reads as off the head
		// again.
		headsetData = new HeadsetData();
	}
}
