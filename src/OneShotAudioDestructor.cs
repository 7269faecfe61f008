/*
 * Destroys its object as soon as the attached audio source is no longer playing.
 */
using UnityEngine;

[System.Serializable]
public class OneShotAudioDestructor : MonoBehaviour {
	public void Update () {
		if (!audio.isPlaying) Destroy(gameObject);
	}
}
