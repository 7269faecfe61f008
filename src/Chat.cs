using System;

using UnityEngine;
using System.Collections;

/// <summary>
/// Multiplayer-patched Chat Window based on MultiplayerChat.js
/// </summary>
[System.Serializable]
public class Chat : MonoBehaviour {
	// Single texture references for any styles that need them
	public Texture messageBoxTexture;
	public Font messageBoxFont;

	bool displayWindow = false;
	
	// Holds the environment message history
	int historySize = 10;
	Queue messageBuffer;
	
	// For input box
	bool inputEnabled;
	string enteredText = "";

	PlayerAttributes localAttributes;
	
	Rect messageBoxRect;
	Rect chatAreaRect;
	GUIStyle chatStyle;

	/// <summary>
	/// Initialization...
	/// </summary>
	public virtual void  Awake() {
		// Start out with empty messages
		messageBuffer = new Queue(historySize);
		// Fixed 350 by 180 box placed 30 pixels from the right and 80 from the bottom, worked out
		// once in Awake, so a later resize is not followed.
		messageBoxRect = new Rect(Screen.width-350-30, Screen.height-180-80, 350, 180);
		
		// The queue is filled with blank entries so the box always shows ten lines and new
		// messages push in from the bottom.
		for (int i=0; i < historySize; i++) messageBuffer.Enqueue(new GameMessage("", "", GameMessage.MessageType.env));
		
		chatStyle = new GUIStyle();
		chatStyle.font = messageBoxFont;
		chatStyle.normal.textColor = Color.white;
	}

	/// <summary>
	/// We are only creating one window once, so store it at the beginning
	/// </summary>
	public virtual void Start () {
		// No such thing as static properties or transient scripts(moved to different levels) in javascript
		localAttributes = (PlayerAttributes) GameObject.Find("Local Attributes").GetComponent(typeof(PlayerAttributes));
	}

	/// <summary>
	/// Render the message box and related chat data
	/// </summary>
	public virtual void  OnGUI() {
		// Toggle chat display
		if(Event.current != null && Event.current.type == EventType.KeyDown && Event.current.keyCode == KeyCode.BackQuote) displayWindow = !displayWindow; 
		
		// Dead simple box
		if(displayWindow) {
			GUILayout.BeginArea(messageBoxRect);
				GUILayout.BeginVertical("Box");
					ChatWindow();
				GUILayout.EndVertical();
			GUILayout.EndArea();
		}
	}

	/// <summary>
	/// This is the actual GUI window that gets drawn
	/// </summary>
	public virtual void  ChatWindow() {
		// Write any stored messages out to the chat buffer
		foreach (GameMessage message in messageBuffer) {
			switch(message.messageType) {
				case GameMessage.MessageType.chat: GUI.color = Color.white; break;
				case GameMessage.MessageType.death: GUI.color = Color.red; break;
				case GameMessage.MessageType.env: 	GUI.color = Color.green; break;
			}
			
			GUILayout.Label(message.ToString(), chatStyle);
		}
					
		// Resets vars affected by OnGUI method
		GUI.color = Color.white;

		// T only opens the input while the window is drawn, since ChatWindow runs only when the
		// box is visible; the event is used so the T is not typed into the field.
		if(!inputEnabled && Event.current != null && Event.current.type == EventType.KeyDown &&  Event.current.keyCode == KeyCode.T) {
			inputEnabled = true;
			Event.current.Use();
		} else if(inputEnabled) {
			// Chat publish box && available keyCodes YOU CAN ONLY SEND KEyDOWN EVENTS EACH FRAME FOR ALL KEYS!!
			GUILayout.BeginHorizontal( GUILayout.Height(35) );
				GUILayout.Label("Say: ");
				GUI.SetNextControlName ("chat");
				enteredText = GUILayout.TextField(enteredText, GUILayout.Width(300) );
				GUILayout.FlexibleSpace();
			GUILayout.EndHorizontal();
			
			// When toggled, focus will move to the new window at the beginning of a new frame
			GUI.FocusControl("chat");

			// Every key press is used up while typing so other IMGUI code does not react to chat
			// keys.
			if(Event.current != null && Event.current.type == EventType.KeyDown) {
				// Capital 'C' for KeyCode
				if((Event.current.keyCode == KeyCode.Return) || (Event.current.keyCode == KeyCode.KeypadEnter)) {
					// RPC message across entire game world
					if(enteredText.Trim().Length != 0) {
						int messageType = (int) GameMessage.MessageType.chat;
						// The numbers sent are cast to GameMessage.MessageType on receipt: 0 is
						// shown white, 1 red and 2 green by ChatWindow.
						networkView.RPC("Message", RPCMode.All, new object[] {localAttributes.playerName, enteredText, messageType});

						enteredText = string.Empty;
					}
						
					// Deactivate when return is pressed...via network event or not...
					inputEnabled = false;
				}
				
				// Trying to use event system in non-classic way...
				Event.current.Use();
			}
		} else {
			GUILayout.Space(35);
		}
	}
	
	/// <summary>
	/// A new player has connected to the server; announce it to everyone.
	/// </summary>
	/// <param name='player'>
	/// The new NetworkPlayer data structure that was filled the networking layer...
	/// </param>
	public virtual void OnPlayerConnected(NetworkPlayer player) {
		int messageType = (int) GameMessage.MessageType.env;
		// Needs a NetworkView on this object; RPCMode.All also runs Message locally.
		networkView.RPC("Message", RPCMode.All, new object[] {player.ipAddress, "connected", messageType});
	}

	/// <summary>
	/// A player connection was removed...
	/// </summary>
	/// <param name='player'>
	/// Disconnected player...
	/// </param>
	public virtual void OnPlayerDisconnected(NetworkPlayer player) {
		int messageType = (int) GameMessage.MessageType.env;
		networkView.RPC("Message", RPCMode.All, new object[] {player.ipAddress, "disconnected", messageType});
	}
	
	/// <summary>
	/// When our current player dies...
	/// </summary>
	public virtual void OnPlayerDied() {
		int messageType = (int) GameMessage.MessageType.death;
		networkView.RPC("Message", RPCMode.All, new object[] {localAttributes.playerName, "has died", messageType});
	}
		
	/// <summary>
	/// Handles new name colors attachments, reads in appropriate message types, and caches messages...
	/// <param name='sender'>
	/// Message author...
	/// </param>
	/// <param name='message'>
	/// What was said...
	/// </param>
	/// <param name='messageType'>
	/// Message type...
	/// </param>
	/// </summary>
	[RPC]
	public virtual void Message(string sender, string message, int messageType) {
		// Any integer is accepted here; a value outside the enum gets no colour case and keeps the
		// last colour set.
		GameMessage.MessageType type = (GameMessage.MessageType) messageType;
		
		// Cache the message
		messageBuffer.Enqueue(new GameMessage(sender, message, type));
		
		// Remove old chats
		while (messageBuffer.Count > historySize) messageBuffer.Dequeue();
	}
}
