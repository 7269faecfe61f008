/*
 * Registers named achievements with a description and score, and on each achievement's first
 * completion marks it done, records its description, adds its score to the total and shows a
 * notification through the attached AchievementGUI. Awake must run first, because it creates both
 * tables.
 */
using System;
using System.Collections;
using Boo.Lang;
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
[AddComponentMenu("Achievements/Controller")]
public class AchievementController : MonoBehaviour
{
	public string language;
	public Hashtable achievements;
	public Hashtable completedAchievements;
	private AchievementGUI achievementGUI;
	private int score;

	public
	AchievementController()
	{
		this.language = "en";
	}

	public virtual void Awake ()
	{
		achievementGUI = (AchievementGUI) GetComponent(typeof(AchievementGUI));
		achievements = new Hashtable();
		completedAchievements = new Hashtable();
	}

	public virtual void InitializeAchievement ( object achievementName,  object description,  object score,  object transformObject)
	{
		// A repeated name is ignored, so the first description and score are kept.
		if (!achievements.ContainsKey(achievementName))
		{
			Hash entry = new Hash();
			entry.Add("completed", false);
			entry.Add("description", description);
			entry.Add("score", score);
			entry.Add("objects", new UnityScript.Lang.Array());
			achievements.Add(achievementName, entry);
		}
	}

	public virtual void CompleteAchievement ( object achievementName)
	{
		Hash entry = achievements[achievementName] as Hash;
		// An unknown name gives null and nothing happens; the completed flag makes repeats count
		// once.
		if (entry != null && !(bool) entry["completed"])
		{
			entry["completed"] = true;
			completedAchievements.Add(achievementName, entry["description"]);
			// Completing achievements worth 10 and 25 gives a score of 35.
			score += Convert.ToInt32(entry["score"]);
			achievementGUI.CreateAchievementNotification(achievementName, entry["description"]);
		}
	}

	public virtual int GetScore ()
	{
		return score;
	}

	public virtual void Main ()
	{
	}

}
