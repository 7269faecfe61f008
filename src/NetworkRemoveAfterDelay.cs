/*
 * Removes a network-instantiated object across the network after a delay, optionally fading all
 * child renderers out first; Start waits for FadeOut to finish before calling Network.Destroy.
 */
using UnityEngine;
using System;
using System.Collections;

[System.Serializable]
[AddComponentMenu("Network/Remove After Delay")]
public class NetworkRemoveAfterDelay : MonoBehaviour {

	public bool enableFade = false;
	public float fadeOutDuration=2;
	public float delay=1;
	
	private Component[] renderers;
	
	private Shader alphaShader = Shader.Find("Transparent/Diffuse");

	public virtual IEnumerator Start () {
	
		renderers = gameObject.GetComponentsInChildren(typeof(Renderer));
		
		if (enableFade)
			yield return StartCoroutine(FadeOut(delay));
		else
			yield return new WaitForSeconds(delay);

		Network.Destroy(gameObject);
		
	}
	
	public virtual IEnumerator FadeOut (float delay) {
	
		yield return new WaitForSeconds(delay);
	
		// elapsedTime counts down from fadeOutDuration, so with duration 2 alpha starts near 1 and
		// reaches 0 after 2 seconds; Lerp clamps, so a negative remainder stays at 0.
		float elapsedTime = fadeOutDuration;
		
		foreach (Renderer targetRenderer in renderers)
			targetRenderer.material.shader = alphaShader;
	
		while (elapsedTime > 0) {
		
			elapsedTime -= Time.deltaTime;
		
			foreach (Renderer targetRenderer in renderers) {
				Color fadeColor = targetRenderer.material.color;
				fadeColor.a = Mathf.Lerp(0,1,elapsedTime/fadeOutDuration);
				targetRenderer.material.color = fadeColor;
			}
				
			yield return null;
		
		}
	
	}

	public virtual void OnApplicationQuit () {
	
		Destroy(gameObject);
	
	}

	public virtual void Main () {	}

}
