/*
 * Shows a localized completion panel when TriggerBurn is called. It broadcasts
 * OnAchievementCompleted to every object and attaches a fading RemoveAfterDelay with no delay to
 * each listed object. It then keeps the panel up for two seconds, fades it out and destroys
 * itself. The enabled flag serves both as a once-only guard and as the switch that lets OnGUI
 * draw.
 */
using UnityEngine;
using System;
using System.Collections;

[Serializable]
public class TutorialBurnTrigger : MonoBehaviour {

	public GameObject[] destroyObjects;
	
	private Color displayColor = Color.white;
	
	private GUIStyle headerStyle;
	private GUISkin tempSkin;
	
	public virtual void Start () {
		OnLanguageChanged();
		// Disabled at start so OnGUI draws nothing until the sequence begins.
		enabled = false;
	}
	
	public virtual void OnLanguageChanged () {
	
		tempSkin = Localizer.Skins["nsskin"];
		headerStyle = tempSkin.FindStyle("Header");
	
	}
	
	public virtual void TriggerBurn (int burn) {
		// The burn value is ignored; once OnExploded has set enabled, further calls do nothing.
		if (!enabled) StartCoroutine(OnExploded());
	}
	
	public virtual IEnumerator OnExploded () {
	
		foreach (GameObject targetObject in FindObjectsOfType(typeof(GameObject))) {
	
    		targetObject.SendMessage("OnAchievementCompleted",SendMessageOptions.DontRequireReceiver);
    	
    	}
	
		RemoveAfterDelay timedDestroy = null;
	
		foreach (GameObject destroyObject in destroyObjects) {
		
			// Null or destroyed entries are skipped.
			if (!destroyObject)
				continue;
		
			timedDestroy = destroyObject.AddComponent(typeof(RemoveAfterDelay)) as RemoveAfterDelay;
			timedDestroy.enableFade = true;
			timedDestroy.delay = 0;
		
		}
	
		enabled = true;

		yield return new WaitForSeconds(2);
	
		yield return StartCoroutine(Fade(0.5f,1f,0));
	
		Destroy(gameObject);
	
	}

	public virtual IEnumerator Fade (float duration, float startValue, float endValue) {
	
		float elapsedTime = 0;
		
		while (elapsedTime < duration) {
		
			// With duration 0.5 going from 1 to 0, alpha is 0.5 at 0.25 seconds; OnGUI applies it
			// through GUI.color.
			displayColor.a = Mathf.Lerp(startValue,endValue,(elapsedTime/duration));
		
			elapsedTime += Time.deltaTime;
			
			yield return null;
		
		}
	
	}

	public virtual void OnGUI () {

		GUI.skin = tempSkin;
		GUI.color = displayColor;

		GUILayout.BeginVertical(GUILayout.Height(Screen.height));
	    GUILayout.FlexibleSpace();
	    GUILayout.BeginHorizontal(GUILayout.Width(Screen.width));
	    GUILayout.FlexibleSpace();
	    GUILayout.BeginVertical(tempSkin.box,GUILayout.Width(600));
	    GUILayout.Label(Localizer.Content["infoheaders"]["complete"],headerStyle);
	    GUILayout.Label(Localizer.Content["infocontent"]["complete"]);
	    GUILayout.EndVertical();
	    GUILayout.FlexibleSpace();
	    GUILayout.EndHorizontal();
	    GUILayout.FlexibleSpace();
	    GUILayout.EndVertical();
	
	}
	
	public virtual void Main () {
	}
	
}
