/*
 * A slide-based tutorial runs as a state machine driven from OnGUI. It goes from an intro, through
 * content slides and a headset signal check, to success or failure, and then asks for a server
 * start and a level load. Escape leads back to the main menu instead. Each OnGUI call first
 * chooses nextState from input and time, then starts a fade when the state or slide changed, then
 * draws activeSlide. Last, it shifts the states along, so a change only takes effect on the next
 * call.
 */
using System;

using UnityEngine;
using System.Collections;

[System.Serializable]
public class HeadsetTutorialDisplay : MonoBehaviour {
	public float fadeDuration = 0.5f;
	public Slide introSlide;
	public Slide verificationSlide;
	public Slide successSlide;
	public Slide failureSlide;
	public Slide[] contentSlides;
	public float verificationTimeout = 10.0f;
	/// <summary>
	/// Example: on entering verification at t=100, the signal is checked from t=103, and the state
	/// fails after t=110 unless success came first.
	/// </summary>
	public float verificationMinDuration = 3.0f;
	
	GUISkin targetSkin;
	
	/// <summary>
	/// nextState is the state queued during a call, and currentState is the one this call acts on.
	/// lastState is the previous call's state, and comparing them detects entry into a state.
	/// </summary>
	TutorialState nextState = TutorialState.Introduction;
	TutorialState currentState = TutorialState.Introduction;
	TutorialState lastState = TutorialState.Introduction;
	
	int lastSlideIndex;
	int slideIndex;
	
	/// <summary>
	/// This is stamped again on every entry, including a retry from Failure.
	/// </summary>
	float verificationEntryTime;
	
	Color currentColor = Color.white;
	Slide activeSlide;
	
	GUIStyle headerStyle;
	
	DataController data;
	
	public virtual void Awake() {
		activeSlide = introSlide;
		
		// The added source plays each slide's help audio in LayoutSlide.
		gameObject.AddComponent(typeof(AudioSource));
		audio.volume = 1;
		
		// You can load your own skin if you want, it should be the first skin in localizer...
		OnLanguageChanged();
		
		// SummaryVerification reads headsetData.poorSignalValue from this controller.
		data = (DataController) GameObject.Find("ThinkGear").GetComponent("DataController");
	}
	
	/// <summary>
	/// Reloads the skin and header style from the localizer
	/// </summary>
	public virtual void OnLanguageChanged() {
		targetSkin = Localizer.Skins["nsskin"];
		headerStyle = targetSkin.GetStyle("Header");
	}
	
	public virtual void OnGUI() {
		GUI.skin = targetSkin;
		
		// A later assignment in the switch during the same call takes precedence over this one.
		if(Event.current != null && Event.current.type == EventType.KeyDown && Event.current.keyCode == KeyCode.Escape) nextState = TutorialState.MainMenu;
		
		switch(currentState) {		
			case TutorialState.Introduction:
				if(Event.current != null && Event.current.type == EventType.MouseDown) nextState = TutorialState.Content;
			break;
			
			case TutorialState.Content:
				if(Event.current != null && Event.current.type == EventType.MouseDown) {
					// Each click shows the next slide. A click on the last slide moves to
					// verification instead. Example: with 3 slides, two clicks show indices 1 and
					// 2, and the third click leaves.
					if(slideIndex >= contentSlides.Length - 1) nextState = TutorialState.SummaryVerification; else slideIndex++;
				}
			break;
			
			case TutorialState.SummaryVerification:
				// lastState differs from currentState only on the first call after entering this
				// state.
				if(currentState != lastState) verificationEntryTime = Time.time;
				
				// Nothing changes before the minimum duration has passed. After that, the timeout
				// wins, and otherwise a poorSignalValue below 50 counts as success.
				if(Time.time >= (verificationEntryTime + verificationMinDuration)) {
					if(Time.time > (verificationEntryTime + verificationTimeout)) nextState = TutorialState.Failure;
					else if(data.headsetData.poorSignalValue < 50) nextState = TutorialState.Success;
				}
			break;
			
			case TutorialState.Success:
				if(Event.current != null && Event.current.type == EventType.MouseDown) nextState = TutorialState.NextStage;
			break;
			
			case TutorialState.Failure:
				// A click retries verification, and the B key skips straight to the next stage.
				if(Event.current != null && Event.current.type == EventType.MouseDown) nextState = TutorialState.SummaryVerification;
				else if(Event.current != null && Event.current.type == EventType.KeyDown && Event.current.keyCode == KeyCode.B) nextState = TutorialState.NextStage;
			break;
			
			// The requests are sent once; the display then turns itself off until the level loads.
			case TutorialState.NextStage:
				GameObject[] gameObjects = (GameObject[]) GameObject.FindObjectsOfType(typeof(GameObject));
		
				for(int i = 0; i < gameObjects.Length; i++) {
					// Each object gets the server start request before the level load request.
					// Objects without a handler are skipped because of DontRequireReceiver.
					gameObjects[i].SendMessage("OnRequestServerStart", "Tank, load the 'jump' program.", SendMessageOptions.DontRequireReceiver);
					gameObjects[i].SendMessage("OnRequestLevelLoad", "The Training Grounds", SendMessageOptions.DontRequireReceiver);
				}
				enabled = false;
				break;
			
			case TutorialState.MainMenu:
				Application.LoadLevel("Main");
			break;
		}
		
		
		
		// The alpha here comes from TransitionSlide, so it fades everything drawn after this line.
		GUI.color = currentColor;
		
		switch(currentState) {		
			case TutorialState.Introduction:
				// The intro slide is set directly, with no fade.
				activeSlide = introSlide;
			break;
			
			case TutorialState.Content:
				// A fade starts on entering Content or whenever the slide index changed.
				// contentSlides must hold at least one slide.
				if(lastSlideIndex != slideIndex || lastState != currentState) StartCoroutine(TransitionSlide(contentSlides[slideIndex]));
			break;
			
			case TutorialState.SummaryVerification:
				if(lastState != currentState) StartCoroutine(TransitionSlide(verificationSlide));
			break;
			
			case TutorialState.Success:
				if(lastState != currentState) StartCoroutine(TransitionSlide(successSlide));
			break;
			
			case TutorialState.Failure:
				if(lastState != currentState) StartCoroutine(TransitionSlide(failureSlide));
			break;
		}
		
		LayoutSlide(activeSlide);
		
		GUILayout.Space(40);
		
		// Because the shift happens at the end, lastState != currentState is true in exactly one
		// call after each transition.
		lastState = currentState;
		currentState = nextState;
		lastSlideIndex = slideIndex;
	}
	
	/// <summary>
	/// The fade starts at elapsedTime = fadeDuration (alpha 1) and counts down to 0. It swaps
	/// activeSlide at alpha 0, then counts back up. Example: a fadeDuration of 0.5 gives about 0.5
	/// s of fade-out and 0.5 s of fade-in.
	/// </summary>
	IEnumerator TransitionSlide(Slide slide) {
		float elapsedTime = fadeDuration;
		bool isFadingOut = true;
		while(true) {
			// Mathf.Lerp clamps its t, so a negative elapsedTime still gives alpha 0.
			currentColor.a = Mathf.Lerp(0, 1.0f, elapsedTime/fadeDuration);
			
			if(isFadingOut) {
				if(elapsedTime <= 0) {
					activeSlide = slide;
					isFadingOut = false;
				}
				
				elapsedTime -= Time.deltaTime;
			} else {
				elapsedTime += Time.deltaTime;
			}
		
			if(!isFadingOut && elapsedTime >= fadeDuration) break;
			
			yield return null;
		}
	}
	
	void LayoutSlide(Slide slide) {
		// The clip is compared on every call, so the same clip keeps playing across redraws and
		// only restarts when the slide's audio differs.
		if(audio.clip != slide.helpAudio) {
			audio.Stop();
			
			if(slide.helpAudio) {
				audio.clip = slide.helpAudio;
				audio.Play();
			}
		}
		
		// Flexible spaces on both axes center the fixed 700-pixel box on the screen.
		GUILayout.BeginVertical(GUILayout.Height(Screen.height));
			GUILayout.FlexibleSpace();
				GUILayout.BeginHorizontal(GUILayout.Width(Screen.width));
					GUILayout.FlexibleSpace();
						GUILayout.BeginVertical(targetSkin.box, GUILayout.Width(700));
						
							if(slide.image) {
							GUILayout.BeginHorizontal();
								GUILayout.FlexibleSpace();
									GUILayout.Label(slide.image);
								GUILayout.FlexibleSpace();
							GUILayout.EndHorizontal();
							GUILayout.Space(20);
						}
							
							GUILayout.BeginHorizontal();
								GUILayout.FlexibleSpace();
								// Header and body text are looked up by slide.key in the
								// fitheaders and fitcontent tables.
								GUILayout.Label(Localizer.Content["fitheaders"][slide.key], headerStyle);
								GUILayout.FlexibleSpace();
							GUILayout.EndHorizontal();
								
							GUILayout.BeginHorizontal();
								GUILayout.FlexibleSpace();
									GUILayout.Label(Localizer.Content["fitcontent"][slide.key]);
								GUILayout.FlexibleSpace();
							GUILayout.EndHorizontal();
							
						GUILayout.EndVertical();
					
					GUILayout.FlexibleSpace();
				GUILayout.EndHorizontal();
			GUILayout.FlexibleSpace();
		GUILayout.EndVertical();
	}
}
