/*
 * Reacts when a collider tagged TutorialTrigger enters. It broadcasts OnAchievementCompleted,
 * plays an optional achievement sound, and marks both the entering object and each listed object
 * for fading removal. It then spawns each configured prefab, shows a localized header panel, fades
 * it out and destroys this object. enabled starts false, so OnGUI draws only after the trigger
 * fires.
 */
using UnityEngine;
using System;
using System.Collections;

[Serializable]
public class TutorialEntryTrigger : MonoBehaviour {

	public GameObject[] destroyObjects;
	
	public SpawnObject[] spawnObjects;
	
	public AudioClip achievementSound;
	
	private Color displayColor = Color.white;
	
	private GUIStyle headerStyle;
	private GUISkin tempSkin;
	
	public virtual void Start () {
		OnLanguageChanged();
		enabled = false;
	}
	
	public virtual void OnLanguageChanged () {
	
		tempSkin = Localizer.Skins["nsskin"];
		headerStyle = tempSkin.FindStyle("Header");
	
	}
	
	public virtual IEnumerator OnTriggerEnter (Collider other) {
	
		if (other.CompareTag("TutorialTrigger")) {
		
			foreach (GameObject targetObject in FindObjectsOfType(typeof(GameObject))) {
	    	
    			targetObject.SendMessage("OnAchievementCompleted",SendMessageOptions.DontRequireReceiver);
    		
    		}
    		
			if (achievementSound) {
			
				// An AudioSource is added on every trigger, and audio then returns this object's
				// AudioSource to play the clip.
				gameObject.AddComponent(typeof(AudioSource));
				audio.clip = achievementSound;
				audio.Play();
			
			}
		
			RemoveAfterDelay timedDestroy = other.gameObject.AddComponent(typeof(RemoveAfterDelay)) as RemoveAfterDelay;
			timedDestroy.enableFade = true;
			timedDestroy.delay = 0;
		
			foreach (GameObject destroyObject in destroyObjects) {
			
				if (!destroyObject)
					continue;
			
				timedDestroy = destroyObject.AddComponent(typeof(RemoveAfterDelay)) as RemoveAfterDelay;
				timedDestroy.enableFade = true;
				timedDestroy.delay = 0;
			
			}
			
			// Each spawn uses its entry's prefab at the position and rotation of its
			// objectTransform.
			foreach (SpawnObject spawnObject in spawnObjects)
				Instantiate(spawnObject.@object, spawnObject.objectTransform.position, spawnObject.objectTransform.rotation);
		
			enabled = true;
			// Hiding the renderer makes the trigger vanish at once, while the coroutine keeps the
			// object alive for the message fade.
			renderer.enabled = false;

			yield return new WaitForSeconds(1);
		
			// The panel stays fully visible for one second, then its alpha falls from 1 to 0 over
			// half a second before the object is destroyed.
			yield return StartCoroutine(Fade(0.5f,1f,0));
		
			Destroy(gameObject);
			
		}
	
	}

	public virtual IEnumerator Fade (float duration, float startValue, float endValue) {
	
		float elapsedTime = 0;
		
		while (elapsedTime < duration) {
		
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
	    GUILayout.EndVertical();
	    GUILayout.FlexibleSpace();
	    GUILayout.EndHorizontal();
	    GUILayout.FlexibleSpace();
	    GUILayout.EndVertical();
	
	}
	
	public virtual void OnDisable () {
	}
	
	public virtual void Main () {
	}

}
