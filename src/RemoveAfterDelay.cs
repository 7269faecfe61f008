/*
 * Destroys its GameObject after delay seconds. With enableFade on, Start waits in FadeOut, which
 * switches every child renderer to a transparent shader and ramps alpha down over fadeOutDuration
 * before the destroy.
 */
using UnityEngine;
using System.Collections;

// C# version of the RemoveAfterDelay.js Unity Script

[System.Serializable]
public class RemoveAfterDelay : MonoBehaviour
{
    public bool enableFade = true;
    public float fadeOutDuration = 2.0f;
    public float delay = 10.0f;
    // renderer
    Component[] renderers;
    Shader alphaShader;
 
    public RemoveAfterDelay ()
    {
        alphaShader = Shader.Find ("Transparent/VertexLit with Z");
    }
    
    public IEnumerator Start ()
    {
        renderers = gameObject.GetComponentsInChildren (typeof(Renderer));
        
        // The fade starts only after the delay, so with fading the object lives for delay plus
        // fadeOutDuration.
        if (enableFade)
            yield return StartCoroutine_Auto (FadeOut (delay));
        else
            yield return new WaitForSeconds (delay);
        
        Destroy (gameObject);
    }
    
    public IEnumerator FadeOut (float delay)
    {
        yield return new WaitForSeconds (delay);
        // set all renderers to the transparent shader
        foreach (Renderer r in renderers) {
            r.material.shader = alphaShader;
        }
        
        // Counts down from fadeOutDuration so elapsedTime / fadeOutDuration falls from 1 to 0.
        // With 2 seconds total and 1 second left, alpha is 0.5.
        float elapsedTime = fadeOutDuration;
        
        // adjust alpha from 1 - 0 over fadeOutDuration time
        while (elapsedTime > 0) {
            elapsedTime -= Time.deltaTime;
            foreach (Renderer r in renderers) {
                float alpha = Mathf.Lerp (0, 1, elapsedTime / fadeOutDuration);
                Color color = r.material.color;
                color.a = alpha;
                r.material.color = color;
            }
            
            yield return null;
        }
        
    }
 
    public void OnApplicationQuit ()
    {
        Destroy (gameObject);
    }
}
