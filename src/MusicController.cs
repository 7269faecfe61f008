/*
 * Picks background music by scene index: the first numMenus scenes share the menu clip, the next
 * numTutorials share the tutorial clip, and each later scene gets its own gameMusic entry. Menu
 * and tutorial clips restart only when the clip changes, so the music carries on across those
 * scenes.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
[System.Serializable]
public class MusicController : MonoBehaviour {
	public AudioClip menuMusic;
	public AudioClip tutorialMusic;
	public AudioClip[] gameMusic;
	
	public int numMenus = 4;
	public int numTutorials = 2;
	
	public float menuMusicVolume = 1f;
	public float gameMusicVolume = 0.15f;
	
	public void OnLevelWasLoaded(int level) {
		if (level >= numMenus + numTutorials) {	// Game scenes
			audio.Stop();
			audio.volume = gameMusicVolume;
			// The index is offset past menus and tutorials, so with the defaults scene 7 uses
			// gameMusic[1]. An empty entry leaves the source stopped.
			if (gameMusic[level - numMenus - numTutorials]) {
				audio.clip = gameMusic[level - numMenus - numTutorials];
				audio.Play();
			}
		} else if (level < numMenus + numTutorials && level >= numMenus) {	// Tutorial Scene
			if (audio.clip != tutorialMusic) {
				audio.Stop();
				audio.volume = gameMusicVolume;
				audio.clip = tutorialMusic;
				audio.Play();
			}
		} else if (level < numMenus) {	// Menu scenes
			if (audio.clip != menuMusic) {
				audio.Stop();
				audio.volume = menuMusicVolume;
				audio.clip = menuMusic;
				audio.Play();
			}
		}
	}
}
