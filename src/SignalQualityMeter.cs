/*
 * Shows headset connection status and signal quality, and drives connecting, scanning,
 * disconnecting and automatic reconnecting. Broadcast events such as OnPortScanStarted,
 * OnHeadsetConnected and OnHeadsetDisconnected move it between the States values. Its buttons send
 * requests out through GameHelper.SendMessageToAll. UpdateMeter runs once a second to turn the
 * headset's poor signal value into a texture index. After a lost connection, Update and
 * ReconnectScan alternate through ReconnectStates, waiting reconnectInterval seconds between scans
 * until the headset connects or the user stops.
 */
using UnityEngine;

[System.Serializable]
public class SignalQualityMeter : MonoBehaviour {
	
	public Texture[] signalTextures;
	public float reconnectInterval = 10f;
	
	private DataController thinkGearData;
	/// <summary>
	/// Index into signalTextures: 0 is the empty texture, 1 to 5 run from worst to best signal.
	/// </summary>
	private int signalTextureIndex = 5;
	
	/// <summary>
	/// Filled by OnPortQueryStarted and shown while scanning or retrying.
	/// </summary>
	private string portName = string.Empty;	// Used to display which port's are being scanned
	private bool enableDemoMode;
	
	private int elementHeight = 25;
	
	// Advanced config options
	private string initialPortName = string.Empty;
	/// <summary>
	/// Hex text for a single byte, parsed only when Send is pressed.
	/// </summary>
	private string configByte = "02";
	
	// GUI skin
	private GUISkin guiSkin;
	private GUIStyle buttonStyle;
	private GUIStyle boxStyle;
	private GUIStyle disconnectedStyle;
	
	private States state = States.Disconnected;
	private ReconnectStates reconnectState = ReconnectStates.Waiting;
	
	/// <summary>
	/// Requires an object named ThinkGear carrying a DataController, and starts the once-a-second
	/// meter refresh.
	/// </summary>
	public void Awake() {
		DontDestroyOnLoad(this);
		thinkGearData = (DataController) GameObject.Find("ThinkGear").GetComponent(typeof(DataController));
		InvokeRepeating("UpdateMeter", 0f, 1f);
	}
	
	public void Start() {
		OnLanguageChanged();
		// Shows the connected panel at once if the headset was initialized before this object
		// started.
		if (thinkGearData.IsHeadsetInitialized) state = States.Connected;
		// An empty port name is passed as the scan request sent on startup.
		GameHelper.SendMessageToAll("OnRequestPortScan", string.Empty);
		
		guiSkin = Localizer.Skins["nsskin"];
		boxStyle = guiSkin.FindStyle("SignalBox");
		disconnectedStyle = guiSkin.FindStyle("SignalError");
		buttonStyle = guiSkin.FindStyle("Language");
	}
	
	public void Update() {
		// Idle means a reconnect attempt is due, so this schedules a single ReconnectScan and
		// parks in Waiting so no second one gets queued.
		if (reconnectState == ReconnectStates.Idle) {
			reconnectState = ReconnectStates.Waiting;
			Invoke("ReconnectScan", reconnectInterval);
		}
	}
	
	public void UpdateMeter() {
		// Update the signal quality meter texture every second
		if (!thinkGearData.IsHeadsetInitialized || thinkGearData.IsOffHead) {
			signalTextureIndex = 0;	// Show empty texture
			return;
		}
		
		float poorSignal = thinkGearData.headsetData.poorSignalValue;
		// Lower values mean better signal, e.g. 60 falls in the 51 to 78 band and selects texture
		// 3.
		if (poorSignal < 25) signalTextureIndex = 5;
		else if (poorSignal >= 25 && poorSignal < 51) signalTextureIndex = 4;
		else if (poorSignal >= 51 && poorSignal < 78) signalTextureIndex = 3;
		else if (poorSignal >= 78 && poorSignal < 107) signalTextureIndex = 2;
		else if (poorSignal >= 107) signalTextureIndex = 1;
	}
	
	public void OnGUI () {
		GUI.skin = guiSkin;
		GUI.depth = 1;
		
		GUILayout.BeginHorizontal(GUILayout.Width(Screen.width));
		GUILayout.FlexibleSpace();
		// The disconnected state draws in the error style, and every other state uses the normal
		// signal box.
		GUILayout.BeginHorizontal(state == States.Disconnected ? disconnectedStyle : boxStyle);
		
		switch (state) {
		case States.Disconnected:
			if (UserStatus.isAdvancedModeEnabled) {
				GUILayout.BeginVertical(GUILayout.Height(elementHeight));
				GUILayout.Space(6);
				GUILayout.BeginHorizontal();
				GUILayout.Label("Initial port");
				GUILayout.Space(5);
				// On the Windows player only the COM number is typed, with at most 3 characters.
				if (Application.platform == RuntimePlatform.WindowsPlayer) {
					GUILayout.Label("COM");
					initialPortName = GUILayout.TextField(initialPortName, 3, GUILayout.Width(25));
				} else {
					initialPortName = GUILayout.TextField(initialPortName, GUILayout.Width(180));
				}
				GUILayout.EndHorizontal();
				GUILayout.EndVertical();
			}
			
			GUILayout.BeginVertical(GUILayout.Height(elementHeight));	// Line up Connect to skip button
			GUILayout.FlexibleSpace();
			enableDemoMode = GUILayout.Toggle(enableDemoMode, "  " + Localizer.Content["connectionpanel"]["edemomode"]);
			GUILayout.Space(3);
			GUILayout.EndVertical();
			
			GUILayout.BeginVertical(GUILayout.Height(elementHeight));
			GUILayout.FlexibleSpace();
			if (GUILayout.Button(Localizer.Content["connectionpanel"]["connect"], GUILayout.Width(120))) {
				// On Windows the typed number becomes a device path, e.g. 3 becomes \\.\COM3.
				// Elsewhere the text is used as typed.
				string scanPortName = Application.platform == RuntimePlatform.WindowsPlayer ? @"\\.\COM" + initialPortName : initialPortName;
				// Demo mode sends the DemoMode name instead of a port.
				GameHelper.SendMessageToAll("OnRequestPortScan", enableDemoMode ? "DemoMode" : scanPortName);
			}
			GUILayout.EndVertical();
			break;
		case States.Scanning:
			GUILayout.BeginVertical(GUILayout.Height(elementHeight));
			GUILayout.FlexibleSpace();
			GUILayout.Label(Localizer.Content["connectionpanel"]["scanning"] + " " + portName + "...");
			GUILayout.EndVertical();
			
			GUILayout.BeginVertical(GUILayout.Height(elementHeight));
			GUILayout.FlexibleSpace();
			if (GUILayout.Button(Localizer.Content["connectionpanel"]["skip"], GUILayout.Width(120))) GameHelper.SendMessageToAll("OnRequestPortQueryCancel");
			GUILayout.EndVertical();
			break;
		case States.Connected:
			// In demo mode only the disconnect button is shown, with no meter.
			if (!thinkGearData.IsDemo) {
				if (UserStatus.isAdvancedModeEnabled) {
					GUILayout.BeginVertical(GUILayout.Height(elementHeight));
					GUILayout.Space(6);
					
					GUILayout.BeginHorizontal();
					GUILayout.Label("Config Byte");
					GUILayout.Space(5);
					GUILayout.Label("0x");
					configByte = GUILayout.TextField(configByte, 3, GUILayout.Width(25));
					if (GUILayout.Button("Send")) {
						byte configValue;
						// Parses as hex, e.g. 1A becomes 26. Text that is not valid hex or exceeds
						// 255, such as 1FF, fails parsing and sends nothing.
						if (System.Byte.TryParse(configByte, System.Globalization.NumberStyles.AllowHexSpecifier, null, out configValue)) GameHelper.SendMessageToAll("OnTransmitByte", configValue);
					}
					GUILayout.Space(15);
					GUILayout.EndHorizontal();
					
					GUILayout.EndVertical();
				}
				
				GUILayout.BeginVertical(GUILayout.Height(elementHeight));
				GUILayout.FlexibleSpace();
				GUILayout.Label(Localizer.Content["connectionpanel"]["wavequality"]);
				GUILayout.EndVertical();
				
				GUILayout.BeginVertical();	// Senses meter
				// Negative spacing pulls the meter texture closer to the surrounding elements.
				GUILayout.Space(-5);
				GUILayout.Label(signalTextures[signalTextureIndex]);
				GUILayout.Space(-10);
				GUILayout.EndVertical();
			}
			
			GUILayout.BeginVertical(GUILayout.Height(elementHeight));
			GUILayout.FlexibleSpace();
			if (GUILayout.Button(Localizer.Content["connectionpanel"]["disconnect"], GUILayout.Width(120))) GameHelper.SendMessageToAll("OnRequestHeadsetDisconnect", ConnectionController.DisconnectStatuses.RequestedByUser);
			GUILayout.EndVertical();
			break;
		case States.Reconnecting:
			GUILayout.BeginVertical(GUILayout.Height(elementHeight));
			GUILayout.FlexibleSpace();
			switch (reconnectState) {
			case ReconnectStates.Idle:
				GUILayout.Label(Localizer.Content["connectionpanel"]["reconnecting"] + "...");
				break;
			case ReconnectStates.Waiting:
				GUILayout.Label(Localizer.Content["connectionpanel"]["reconnecting"] + "...");
				break;
			case ReconnectStates.Scanning:
				GUILayout.Label(Localizer.Content["connectionpanel"]["retry"] + " " + portName + "...");
				break;
			}
			GUILayout.EndVertical();
			
			GUILayout.BeginVertical(GUILayout.Height(elementHeight));
			GUILayout.FlexibleSpace();
			if (GUILayout.Button(Localizer.Content["connectionpanel"]["stop"], GUILayout.Width(120))) {
				// A scan already in progress is terminated, while a pending wait only needs the
				// CancelInvoke that follows.
				switch (reconnectState) {
				case ReconnectStates.Waiting:
					break;
				case ReconnectStates.Scanning:
					GameHelper.SendMessageToAll("OnRequestPortScanTerminate");
					break;
				}
				// Drops any scheduled retry so no scan starts after the user stops.
				CancelInvoke("ReconnectScan");
				state = States.Disconnected;
			}
			GUILayout.EndVertical();
			break;
		}
		
		GUILayout.EndHorizontal();
		GUILayout.Space(20);
		GUILayout.EndHorizontal();
	}
	
	// Events
	public void OnLanguageChanged() {
		guiSkin = Localizer.Skins["thinkgear"];
	}
	
	public void OnPortScanStarted() {
		// During reconnecting, scans are tracked through reconnectState, so the panel stays in
		// Reconnecting.
		if (state == States.Reconnecting) return;
		state = States.Scanning;
	}

	public void OnPortScanFailed() {
		// A failed retry returns to Idle, and Update then schedules the next attempt after
		// reconnectInterval.
		if (state == States.Reconnecting) reconnectState = ReconnectStates.Idle;
		else state = States.Disconnected;
	}
	
	public void OnPortQueryStarted(string queryPortName) {
		portName = queryPortName;
	}
	
	public void OnHeadsetConnected(string portName) {
		state = States.Connected;
	}
	
	public void ReconnectScan() {
		// Retries use the advanced initial port, never demo mode.
		string scanPortName = Application.platform == RuntimePlatform.WindowsPlayer ? @"\\.\COM" + initialPortName : initialPortName;
		GameHelper.SendMessageToAll("OnRequestPortScan", scanPortName);
		
		reconnectState = ReconnectStates.Scanning;
	}
	
	public void OnHeadsetDisconnected(ConnectionController.DisconnectStatuses d) {
		// Only a lost connection triggers automatic reconnecting, and any other reason leaves the
		// panel disconnected.
		if (d == ConnectionController.DisconnectStatuses.ConnectionLost) {
			state = States.Reconnecting;
			reconnectState = ReconnectStates.Idle;
		} else state = States.Disconnected;
	}
}
