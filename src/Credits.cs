/*
 * Shows a credits panel over a tinted full-screen overlay while the component is enabled, and
 * hides it again when its Close button is pressed. OnEnableCredits turns it on, and
 * OnLanguageChanged reloads the menu skin that the panel draws with.
 */
using System;
using UnityEngine;

[Serializable]
public class Credits : MonoBehaviour
{
	public Texture overlay;
	public Color overlayColor;
	private string creditsText;
	private Rect overlayRect;
	private GUISkin skin;
	
	public virtual void  Start()
	{
		// The overlay size is taken once, when the component starts, so a later change of screen
		// size does not resize the overlay.
		overlayRect = new Rect(0, 0, Screen.width, Screen.height);
		OnLanguageChanged();
	}
	
	public virtual void  OnEnableCredits()
	{
		enabled = true;
	}
	
	public virtual void  OnLanguageChanged()
	{
		// Start calls this as well, so the skin is set before the first OnGUI pass and is set
		// again whenever the language changes.
		skin = (GUISkin) Localizer.Skins["menu"];
	}
	
	public virtual void  OnGUI()
	{
		GUI.depth = 1;
		if (overlay)
		{
			GUI.color = overlayColor;
			GUI.DrawTexture(overlayRect, overlay);
		}
		GUI.skin = skin;
		GUI.color = Color.white;
		// Flexible spaces on each side inside full-screen groups center the credits box both
		// vertically and horizontally, whatever its size.
		GUILayout.BeginVertical(GUILayout.Height(Screen.height));
		GUILayout.FlexibleSpace();
		GUILayout.BeginHorizontal(GUILayout.Width(Screen.width));
		GUILayout.FlexibleSpace();
		GUILayout.BeginVertical("Box");
		GUILayout.Label("Credits", new GUIStyle("Title"));
		GUILayout.Label("Director", new GUIStyle("Header"));
		GUILayout.Label("Taylor Morgan");
		GUILayout.Label("Programming", new GUIStyle("Header"));
		GUILayout.Label("RalvoVia Applications Team");
		GUILayout.Label("Character Modeling & Animation", new GUIStyle("Header"));
		GUILayout.Label("Casey Rivers (http://portfolio.example)");
		GUILayout.Label("Prop Modeling", new GUIStyle("Header"));
		GUILayout.Label("Jamie Lee");
		GUILayout.Label("Music", new GUIStyle("Header"));
		GUILayout.Label("Robin Hale and Drew Stone");
		GUILayout.Label("Art & Interface Design", new GUIStyle("Header"));
		GUILayout.Label("Quinn Avery");
		GUILayout.Label("Sounds (Environmental)", new GUIStyle("Header"));
		GUILayout.Label("The FreeSound Project (http://www.freesound.org)");
		GUILayout.Label("Sounds (Interface)", new GUIStyle("Header"));
		GUILayout.Label("Sam Ortega with the Adium project");
		GUILayout.Space(20);
		if (GUILayout.Button("Close"))
		{
			// Disabling the component stops Unity calling OnGUI, which hides the panel until
			// OnEnableCredits runs again.
			enabled = false;
		}
		GUILayout.EndVertical();
		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal();
		GUILayout.FlexibleSpace();
		GUILayout.EndVertical();
		// Marks each mouse event as used once the panel has drawn, so GUI code that handles the
		// event later sees it as already used.
		if (Event.current != null && Event.current.isMouse)
		{
			Event.current.Use();
		}
	}
}
