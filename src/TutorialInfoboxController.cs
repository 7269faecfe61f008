/*
 * Shows tutorial infoboxes in order. The first spawns at start, and each completed achievement
 * tells the current box to finish, waits 2.5 seconds, then spawns the next one until the array
 * runs out.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class TutorialInfoboxController : MonoBehaviour {
	
	public Transform[] infoboxes;
	private int infoboxIndex = 0;
	private Transform currentInfobox;
	
	public void Start() {
		// Needs at least one infobox, and the index then points at the next one to spawn.
		currentInfobox = SpawnInfobox(infoboxes[infoboxIndex++]);
	}
	
	public IEnumerator OnAchievementCompleted() {
		DestroyInfobox();
		yield return new WaitForSeconds(2.5f);
		if (infoboxIndex < infoboxes.Length) currentInfobox = SpawnInfobox(infoboxes[infoboxIndex++]);
	}
	
	private Transform SpawnInfobox(Transform infobox) {
		return (Transform) Instantiate(infobox, transform.position, transform.rotation);
	}
	
	private void DestroyInfobox() {
		// Asks the box to finish through its Finish message instead of destroying it here.
		if (currentInfobox) currentInfobox.SendMessage("Finish");
	}
}
