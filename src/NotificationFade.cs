/* Notification Fade      */
using System;
using UnityEngine;
using System.Collections;

[Serializable]
public class NotificationFade : MonoBehaviour
{
	
	bool fadeOut;
	
	Color targetColor = new Color(0, 0, 0, 0);
	float fadeSpeed;
	
	
	void Update () {
		if(fadeOut){
			
			foreach(object component in GetComponentsInChildren (typeof (GUIText))){
				var guiTextComponent = component as GUIText;
				// Lerp by fadeSpeed times the frame time removes that fraction of the remaining
				// alpha each frame, so speed 3 at 60 fps takes 5% per frame. AchievementGUI gives
				// each notification its own font and material copies, so this fades only this
				// notification's text.
				float alphaValue = Mathf.Lerp(guiTextComponent.font.material.color.a, 0, fadeSpeed * Time.deltaTime);
				Color tempColor = guiTextComponent.font.material.color;
				tempColor.a = alphaValue;
				guiTextComponent.font.material.color = tempColor;
			}
			var guiTexture = GetComponentInChildren (typeof (GUITexture)) as GUITexture;
			float tempAlpha = Mathf.Lerp(guiTexture.color.a, 0, fadeSpeed * Time.deltaTime);
			Color textureColor = guiTexture.color;
			textureColor.a = tempAlpha;
			guiTexture.color = textureColor;
		}	
	}

	
	/* --------------------------------------------------------------------------------- ^ BUILT IN C# FUNCTIONS ^ ------------------------------------ */
    
    public IEnumerator InvokeFade (float delay, float fadeSpeed){
        yield return new WaitForSeconds(delay);
        this.fadeSpeed = fadeSpeed;
        fadeOut = true;
        // With AchievementGUI's default speed of 3, the notification is destroyed one second after
        // fading starts.
        Destroy(gameObject, 3.0f/fadeSpeed);
    }
}
