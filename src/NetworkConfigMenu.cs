/*
 * Runs the multiplayer lobby: OnGUI lists games from the master server and offers join, manual
 * connect, server creation and navigation. Buttons only set menuState, and Update acts on it on
 * the next frame by broadcasting requests to scene objects or loading a scene. The last host used
 * is kept in PlayerPrefs.
 */
using UnityEngine;

[System.Serializable]
public class NetworkConfigMenu : MonoBehaviour {
	public string gameName = "A multiplayer NeuroBoy game.";
	public string host;
	/// <summary>
	/// Used as the game type filter for every master server host list request.
	/// </summary>
	private string gameType = "NeuroBoyDeathmatch";
	
	/// <summary>
	/// Written by the GUI and consumed by Update, which moves request states to waiting so each
	/// request goes out once.
	/// </summary>
	private MenuState menuState = MenuState.idle;
	
	private bool showServerWindow;
	private Rect serverWindowRect;
	
	public void Start () {
		host = PlayerPrefs.GetString("host", "127.0.0.1");
		// Centres a 350 by 60 window on the screen.
		serverWindowRect = new Rect((Screen.width - 350) / 2, (Screen.height - 60) / 2, 350, 60);

		// The list is cleared before each request so polling shows only the new results.
		MasterServer.ClearHostList();
		MasterServer.RequestHostList(gameType);
    }
	
	public void Update () {
		switch (menuState) {
		case MenuState.idle:
			break;
		case MenuState.request_start_server:
			// Every GameObject in the scene receives both messages, and objects without a handler
			// are ignored.
			GameObject[] gameObjects = (GameObject[]) FindObjectsOfType(typeof(GameObject));
			foreach (GameObject go in gameObjects) {
				go.SendMessage("OnRequestServerStart", gameName, SendMessageOptions.DontRequireReceiver);
				go.SendMessage("OnRequestLevelLoad", "Arena Park", SendMessageOptions.DontRequireReceiver);
			}
			// No case handles waiting, so nothing more happens until another button changes the
			// state.
			menuState = MenuState.waiting;
			break;
		case MenuState.request_connect_server:
			// Saves the host so the next Start fills it in again.
			PlayerPrefs.SetString("host", host);
			GameHelper.SendMessageToAll("OnRequestServerConnect", host);
			menuState = MenuState.waiting;
			break;
		case MenuState.request_main_menu:
			Application.LoadLevel("Main");
			break;
		case MenuState.request_player_config:
			Application.LoadLevel("PlayerConfig");
			break;
		}
	}
	
	public void ServerCreateWindow() {
		GUILayout.BeginHorizontal();
		GUILayout.Label("Game name: ");
		gameName = GUILayout.TextField(gameName, 50, GUILayout.Width(250));
		GUILayout.EndHorizontal();
		
		GUILayout.Space(40);
		
		GUILayout.BeginHorizontal();
		if (GUILayout.Button("Cancel")) showServerWindow = false;
		if (GUILayout.Button("Start")) menuState = MenuState.request_start_server;
		GUILayout.EndHorizontal();
	}
	
	public void OnGUI () {
		// Get a HostData array that contains objects with at least
		// the fields gameName, connectedPlayers, playerLimit, and hasPassword based on the masterServer
		HostData[] hostData = MasterServer.PollHostList();

		// PollHostList stays empty until the master server answers the request made in Start or by
		// Refresh.
		if (hostData.Length != 0) {
			// Iterate through HostData list and show all games currently running
			for (int i = 0; i < hostData.Length; i ++) {
				GUILayout.BeginHorizontal();
				// Only the first listed IP is shown, and it is the one used for joining.
				GUILayout.Label(hostData[i].gameName + " " + hostData[i].connectedPlayers + "/" + hostData[i].playerLimit + ":  " + hostData[i].comment + " (" + hostData[i].ip[0] + ")");
				// Allow for connection if the join button is clicked on
				if (GUILayout.Button("Join")) {
					host = hostData[i].ip[0];
					menuState = MenuState.request_connect_server;
				}
				GUILayout.EndHorizontal();
			}
		} else {
			GUILayout.Label("No servers found.");
		}

		// Provide a Refresh Button for user to look for new servers
		if (GUILayout.Button("Refresh")) {
			MasterServer.ClearHostList();
			MasterServer.RequestHostList(gameType);
		}
		GUILayout.Space(15);
		
		GUILayout.BeginHorizontal();
		GUILayout.Label("Host: ");
		host = GUILayout.TextField(host, 20);
		if (GUILayout.Button("Connect")) menuState = MenuState.request_connect_server;
		GUILayout.EndHorizontal();
		
		GUILayout.Space(40);
		
		GUILayout.BeginHorizontal();
		if (GUILayout.Button("Back to player configuration")) menuState = MenuState.request_player_config;
		if (GUILayout.Button("Start a server...")) showServerWindow = true;
		
		// Window 0 draws ServerCreateWindow, whose Start button sets request_start_server for
		// Update to act on.
		if (showServerWindow) serverWindowRect = GUILayout.Window(0, serverWindowRect, windowID => ServerCreateWindow(), "Create a server");
		
		GUILayout.EndHorizontal();
	}
}
