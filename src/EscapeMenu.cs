/*
 * Pressing Escape toggles a full-screen pause overlay with a centered box that offers main menu
 * and quit. When advanced mode is enabled, backquote reveals a language picker and, on a server,
 * quick level-load buttons. The picker only changes languageIndex during OnGUI. The next Update
 * sees that it differs from prevLanguageIndex and calls Localizer.SetLanguage. OnLanguageChanged
 * reloads the menu skin and the language button style.
 */
using System;
using UnityEngine;

[Serializable]
public class EscapeMenu : MonoBehaviour
{
	public Texture overlay;
	public Color overlayColor;
	public bool enableAdvancedMode;
	private GUISkin tempSkin;
	private bool enableWindow = false;
	private bool showAdvanced = false;
	private Rect overlayRect;
	private GUIStyle languageButtonStyle;
	private int languageIndex;
	private int prevLanguageIndex;
	private string[] languages;
	
	public EscapeMenu ()
	{
		// The order must match Localizer.Language, because the selected index is cast to that
		// enum.
		languages = new string[2] { "English", "日本語" };
	}
	
	public void Start ()
	{
		overlayRect = new Rect(0, 0, Screen.width, Screen.height);
		// Loads the skin before the first OnGUI assigns it to GUI.skin.
		OnLanguageChanged();
		languageIndex = (int)Localizer.appLanguage;
		// Setting both indexes to the current language keeps Update from calling SetLanguage on
		// the first frame.
		prevLanguageIndex = languageIndex;
	}
	
	public void OnLanguageChanged ()
	{
		tempSkin = Localizer.Skins["menu"];
		languageButtonStyle = tempSkin.GetStyle("Language");
	}

	public void Update ()
	{
		if (enableAdvancedMode && Input.GetKeyDown(KeyCode.BackQuote))
			showAdvanced = !showAdvanced;
		// A change made in the grid during OnGUI is applied here, once, on the next frame.
		if (prevLanguageIndex != languageIndex)
			Localizer.SetLanguage((Localizer.Language)languageIndex);
		prevLanguageIndex = languageIndex;
	}
	
	public void OnGUI ()
	{
		GUI.skin = tempSkin;
		// Escape is read from the GUI KeyDown event, and Use marks the event as handled for the
		// rest of this GUI pass.
		if (Event.current != null && Event.current.type == EventType.KeyDown && Event.current.keyCode == KeyCode.Escape)
		{
			enableWindow = !enableWindow;
			Event.current.Use();
		}
		if (enableWindow)
		{
			GUI.color = overlayColor;
			GUI.DrawTexture(overlayRect, overlay);
			GUI.color = Color.white;
			// Flexible space on all four sides centers the menu box on screen.
			GUILayout.BeginVertical(GUILayout.Height(Screen.height));
			GUILayout.FlexibleSpace();
			GUILayout.BeginHorizontal(GUILayout.Width(Screen.width));
			GUILayout.FlexibleSpace();
			GUILayout.BeginVertical();
			EscapeWindow();
			GUILayout.EndVertical();
			GUILayout.FlexibleSpace();
			GUILayout.EndHorizontal();
			GUILayout.FlexibleSpace();
			GUILayout.EndVertical();
		}
	}
	
	public void EscapeWindow ()
	{
		if (Network.isServer && showAdvanced)
		{
			GUILayout.BeginVertical(new GUIStyle("Box"));
			GUILayout.Label("QuickLoader");
			if (GUILayout.Button(Localizer.Content["escapemenu"]["world"]))
				foreach (GameObject go in FindObjectsOfType(typeof(GameObject)))
					go.SendMessage("OnRequestLevelLoad", "Arena Park", SendMessageOptions.DontRequireReceiver);
			if (GUILayout.Button(Localizer.Content["escapemenu"]["blackspace"]))
				foreach (GameObject go in FindObjectsOfType(typeof(GameObject)))
					go.SendMessage("OnRequestLevelLoad", "The Training Grounds", SendMessageOptions.DontRequireReceiver);
			GUILayout.EndVertical();
		} 
		GUILayout.BeginVertical(new GUIStyle("Box"));
		if (showAdvanced)
		{
			GUILayout.BeginHorizontal();
			GUILayout.Label("Language:");
			languageIndex = GUILayout.SelectionGrid(languageIndex, languages, 2, languageButtonStyle, GUILayout.Width(260));
			GUILayout.EndHorizontal();
		}
		if (GUILayout.Button(Localizer.Content["escapemenu"]["mainmenu"]))
		{
			// Leaves the network session before loading the Main scene.
			Network.Disconnect();
			Application.LoadLevel("Main");
		}
		if (GUILayout.Button(Localizer.Content["escapemenu"]["quit"]))
			Application.Quit();
		GUILayout.EndVertical();
	}
}
