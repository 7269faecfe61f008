/*
 * Plays footstep loops on this object's AudioSource according to the ThirdPersonController
 * movement state, and one-shot clips for jump, damage and death messages. Idle and in-air states
 * stop the loop, and death plays on a new deathAudio instance instead.
 */
using UnityEngine;
using System;
[Serializable]
public class PlayerSounds : MonoBehaviour
{

	public AudioClip walk;
	public AudioClip run;
	public AudioClip jump;
	public AudioClip damage;
	public AudioClip die;
	public Transform deathAudio;
	
	private ThirdPersonController controller;
	
	void Awake () {
		controller = (ThirdPersonController) GetComponent(typeof(ThirdPersonController));
	}
	
	void Start ()
	{
		audio.loop = true;
	}
	
	void Update () {
		MovementState movement = controller.movement;
		if (movement == MovementState.idle) {
			if (audio.isPlaying) audio.Stop();
		}
		else if (movement == MovementState.walking) {
			// Stopping a clip that no longer matches the state lets the next check start the right
			// loop in the same frame.
			if (audio.isPlaying && audio.clip != walk) audio.Stop();
			if (!audio.isPlaying) {
				audio.clip = walk;
				audio.Play();
			}
		}
		else if (movement == MovementState.running) {
			if (audio.isPlaying && audio.clip != run) audio.Stop();
			if (!audio.isPlaying) {
				audio.clip = run;
				audio.Play();
			}
		}
		else if (movement == MovementState.in_air) {
			if (audio.isPlaying) audio.Stop();
		}
	}
	
	void OnPlayerJumped () {
		if (jump) audio.PlayOneShot(jump);
	}
	
	void OnPlayerDamaged () {
		if (damage) audio.PlayOneShot(damage);
	}
	
	void OnPlayerDied () {
		if (die) {
			// The deathAudio prefab needs an AudioSource for the clip to play.
			var instance = (Transform) Instantiate(deathAudio, transform.position, Quaternion.identity);
			instance.audio.clip = die;
			instance.audio.Play();
		}
	}
}
