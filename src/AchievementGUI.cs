using System;
using UnityEngine;

/// <summary>
/// Achievement GUI: Everything done in the Achievement System is handled within the Achievement Controller, but can be accessed publically using these functions. This Component must be placed in a gameObject with the Achievement Controller component.
/// </summary>
[AddComponentMenu ("Achievements/GUI")]
[RequireComponent (typeof (AchievementController))]
[Serializable]
public class AchievementGUI : MonoBehaviour
{
	public Texture2D backgroundTexture;
	/* The background to draw behind the text */
	public Font headerFontEn;
	/* The header font displayed. Note that this should be the same as descriptionFont even though it is named differently, it's just split up for readability */
	public Font descriptionFontEn, headerFontKo, descriptionFontKo;
	/* The description font displayed */
	public float disappearDelay = 3F;
	/* The amount of time in seconds the GUI will remain on screen */
	public float disappearSpeed = 3F;
	/* How fast the fade-out will occur */
	public AudioClip achievementSound;
	
	/// <summary>
	/// Chosen once in Awake; "ko" selects the Korean fonts and any other value falls back to
	/// English.
	/// </summary>
	string language;
	GUITexture background;
	GUIText header, description, score;
	
	string achievementString = string.Empty;
	
	AchievementController achievementController;
	Vector2 scrollPosition;
	string infoLabel;
	
	Rect boxSize;
	GUIStyle headerStyle;
	GUIStyle textStyle;
	
	Rect mainWindowRect;
	bool isEnabled;
	Font headerFont, descriptionFont;
	
	void  Awake (){
		// The list window is 600 pixels wide and 75% of the screen high, centred; a 1080-pixel
		// screen gives 810 high, top at 135.
		int desiredWidth = 600;
		float desiredHeight = Camera.main.pixelHeight*0.75f;
		
		boxSize = new Rect((Camera.main.pixelWidth-desiredWidth)/2,(Camera.main.pixelHeight-desiredHeight)/2,desiredWidth,desiredHeight);
		
		// RequireComponent ensures the controller exists, so language can be read directly.
		achievementController = GetComponent(typeof(AchievementController)) as AchievementController;
		language = achievementController.language;
		headerStyle = new GUIStyle();
		textStyle = new GUIStyle();
		switch (language){
			case "ko" :
				headerFont = headerFontKo;
				descriptionFont = descriptionFontKo;
				break;
			case "en" :
				headerFont = headerFontEn;
				descriptionFont = descriptionFontEn;
				break;
			default:
				headerFont = headerFontEn;
				descriptionFont = descriptionFontEn;
				break;
			 
		}
		headerStyle.font = headerFont;
		textStyle.font = descriptionFont;
		headerStyle.normal.textColor = new Color(1.0F,1.0F,1.0F);
		textStyle.normal.textColor = new Color(1.0F,1.0F,1.0F);
		// A negative bottom margin on headers and a negative top margin on descriptions pull each
		// pair together; the 15 bottom margin separates entries.
		headerStyle.margin.bottom = -1;
		headerStyle.margin.top = 5;
		textStyle.margin.top = -1;
		textStyle.margin.bottom = 15;
		textStyle.margin.left = 15;
		
		mainWindowRect = boxSize;
	}
	
	/* Changed to apply a variable instead of using onGUI to clear the screen due to a memory leak */
	void  Update (){
		if (Input.GetKeyDown("tab")){
			// Tab toggles the list; OnGUI only draws when this flag is set.
			isEnabled = !isEnabled;
		}
		
	}
	
	void  OnGUI (){
		if (isEnabled){
			// Window id 10 must stay unique among GUILayout windows; the returned rect is kept so
			// the window can be dragged.
			mainWindowRect = GUILayout.Window (10, mainWindowRect, windowID => AchievementWindow(), "Completed Achievements");
		}
	}
	
	/* Access the achievements here */
	void  AchievementWindow (){
		scrollPosition = GUILayout.BeginScrollView (scrollPosition,GUILayout.Width(boxSize.width));
		
		// Values are read with an "as string" cast, so a non-string description shows as an empty
		// label.
		foreach (string achievement in achievementController.completedAchievements.Keys){
			var description = achievementController.completedAchievements[achievement] as string;
			GUILayout.Label(achievement, headerStyle);
			GUILayout.Label(description,textStyle);	
		}
		
		GUILayout.EndScrollView();
	}
	
	/* Grabs the information from the achievement controller and displays it in the Achievement Notice */
	public void  CreateAchievementNotification (object achievementName, object description){
		/* Create the text for the notification */
		achievementString = achievementString + achievementName + " - " + description + "\n";
		
		Vector2 backgroundPosition = new Vector2((Camera.main.pixelWidth-backgroundTexture.width)/2,(Camera.main.pixelHeight-backgroundTexture.height)/5);
		GameObject backgroundObject = new GameObject(achievementName + " Notification");
		
		// sound effect
		backgroundObject.AddComponent (typeof (AudioSource));
		backgroundObject.audio.clip = achievementSound;
		backgroundObject.audio.loop = false;
		backgroundObject.audio.Play ();
		
		backgroundObject.transform.parent = transform;
		background = backgroundObject.AddComponent(typeof(GUITexture)) as GUITexture;
		backgroundObject.AddComponent(typeof(NotificationFade));
		background.texture = backgroundTexture;
		background.transform.localScale = Vector3.zero;
		
		background.transform.position = Vector3.zero;
		background.pixelInset = new Rect(backgroundPosition.x,backgroundPosition.y, backgroundTexture.width, backgroundTexture.height);
		
		/* Header */
		GameObject headerObject = new GameObject("AchievementHeader");
		headerObject.transform.parent = backgroundObject.transform;
		header = headerObject.AddComponent(typeof(GUIText)) as GUIText;
		// Font and material are copied per notification so fading one notice's alpha does not
		// change other text using the shared font.
		header.font = (Instantiate(headerFont,transform.position,transform.rotation) as Font);
		header.font.material = (Instantiate(header.font.material,transform.position,transform.rotation) as Material);
		
		
		header.text = Convert.ToString(achievementName);
		// Text offsets assume a 655-pixel-wide layout centred on screen, with the header 35 and
		// description 75 pixels below the background top.
		header.pixelOffset = new Vector2((Camera.main.pixelWidth-655)/2 + 94, backgroundPosition.y + backgroundTexture.height-35);
		
		/* Description */
		GameObject descriptionObject = new GameObject("AchievementDescription");
		descriptionObject.transform.parent = backgroundObject.transform;
		this.description = descriptionObject.AddComponent(typeof(GUIText)) as GUIText;
		this.description.font = (Instantiate(descriptionFont,transform.position,transform.rotation) as Font);
		this.description.font.material = (Instantiate(this.description.font.material,transform.position,transform.rotation) as Material);
		
		
		this.description.text = Convert.ToString(description);
		this.description.pixelOffset = new Vector2((Camera.main.pixelWidth-655)/2 + 97, backgroundPosition.y + backgroundTexture.height-75);
		
		ScrollDownAchievement (backgroundObject, disappearDelay);
	}
	
	/// <summary>
	/// The coroutine runs on the notification object, so it stops if that object is destroyed
	/// first.
	/// </summary>
	void  ScrollDownAchievement (GameObject backgroundObject, float disappearDelay){
		var fade = backgroundObject.GetComponent(typeof(NotificationFade)) as NotificationFade;
		fade.StartCoroutine(fade.InvokeFade(disappearDelay, disappearSpeed));
	}
}
