/*
 * Shows a localized help panel while a Player-tagged collider is inside this trigger. Entering, or
 * staying while disabled, enables the component, plays optional audio and fades the panel's alpha
 * toward 1. Leaving stops the audio, fades toward 0 and then disables the component, which stops
 * OnGUI drawing. Finish does the same fade-out and then destroys the object. OnGUI lays out the
 * image, header and body text looked up by key.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Infobox : MonoBehaviour
{
	public string key;
	public Texture helpImage;
	public AudioClip helpAudio;
	
	private Color displayColor = Color.white;
	private float fadeTime = 0.3f;
	private GUIStyle headerStyle;
	private GUISkin tempSkin;
	
	public void Start ()
	{
		displayColor.a = 0;
		// Starts hidden; trigger messages still reach a disabled behaviour, so the panel can still
		// appear.
		enabled = false;
		OnLanguageChanged();
	}
	
	public void OnLanguageChanged ()
	{
		tempSkin = Localizer.Skins["nsskin"];
		headerStyle = tempSkin.FindStyle("header");
	}
	
	public void OnTriggerStay (Collider other)
	{
		// Restarts the fade-in if the panel was disabled while the player stayed inside.
		if (!enabled && other.CompareTag("Player"))
			StartCoroutine(FadeIn());
	}

	public void OnTriggerEnter (Collider other)
	{
		if (other.CompareTag("Player"))
			StartCoroutine(FadeIn());
	}

	public void OnTriggerExit (Collider other)
	{
		if (other.CompareTag("Player"))
			StartCoroutine(FadeOut());
	}
	
	public IEnumerator FadeIn ()
	{
		enabled = true;
		// The AudioSource is added only when there is a clip to play and no source exists yet.
		if (!audio && helpAudio)
		{
			gameObject.AddComponent(typeof(AudioSource));
			audio.volume = 1;
		}
		if (helpAudio)
		{
			audio.clip = helpAudio;
			audio.Play();
		}
		// Starting from the current alpha lets a fade that was cut short continue from where it
		// stopped.
		yield return StartCoroutine(Fade(fadeTime, displayColor.a, 1));
	}
	
	public IEnumerator FadeOut ()
	{
		if (helpAudio)
			audio.Stop();
		yield return StartCoroutine(Fade(fadeTime, displayColor.a, 0));
		// Disabling after the fade stops OnGUI from drawing the invisible panel.
		enabled = false;
	}

	public IEnumerator Fade (float duration, float startValue, float endValue)
	{
		var elapsedTime = 0.0f;
		
		while (elapsedTime < duration)
		{
			// Alpha is set from the elapsed fraction before the timer advances, so each frame
			// moves one step toward endValue.
			displayColor.a = Mathf.Lerp(startValue, endValue, elapsedTime/duration);
			elapsedTime += Time.deltaTime;
			yield return null;
		}
	}
	
	public IEnumerator Finish ()
	{
		yield return StartCoroutine(FadeOut());
		Destroy(gameObject);
	}
	
	public void OnGUI ()
	{
		GUI.skin = tempSkin;
		GUI.color = displayColor;
		GUILayout.BeginVertical(GUILayout.Height(Screen.height));
		GUILayout.BeginHorizontal(GUILayout.Width(Screen.width));
		// The box is 20 pixels narrower than the screen.
		GUILayout.BeginHorizontal(tempSkin.box, GUILayout.Width((Screen.width - 20)));
		if (helpImage)
			GUILayout.Label(helpImage, GUILayout.Height(150), GUILayout.Width(150));
		GUILayout.BeginVertical();
		GUILayout.Label(Localizer.Content["infoheaders"][key], headerStyle);
		GUILayout.Label(Localizer.Content["infocontent"][key]);
		GUILayout.EndVertical();
		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal();
		GUILayout.EndHorizontal();
		// An 80-pixel gap under the box, then flexible space, keeps the panel at the top.
		GUILayout.Space(80);
		GUILayout.FlexibleSpace();
		GUILayout.EndVertical();
	}
}
