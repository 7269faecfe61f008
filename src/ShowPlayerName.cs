/*
 * Floats the player's name and color above another player's character. The label is built when the
 * model initializes, is made to face the camera every frame, and is destroyed when that player
 * dies. On the local player's own character the component disables itself, so no label is made.
 */
using System;
using UnityEngine;

[Serializable]
public class ShowPlayerName : MonoBehaviour
{
	public Transform playerNamePrefab;
	private Transform nameLabel;
	private TextMesh textMesh;
	private PlayerAttributes attributes;
	private MeshRenderer meshRenderer;
	private CharacterController characterController;
	private Vector3 heightOffset;
	
	public virtual void  OnModelInitialized()
	{
		attributes = (PlayerAttributes) transform.parent.GetComponent(typeof(PlayerAttributes));
		if (attributes.player == Network.player)
		{
			enabled = false;
		}
		else
		{
			nameLabel = (Transform) UnityEngine.Object.Instantiate(playerNamePrefab);
			textMesh = (TextMesh) nameLabel.GetComponent(typeof(TextMesh));
			meshRenderer = (MeshRenderer) nameLabel.GetComponent(typeof(MeshRenderer));
			// The label is parented to the character's parent instead of this object, so it does
			// not take this object's rotation.
			nameLabel.parent = transform.parent;
			characterController = (CharacterController) GetComponent(typeof(CharacterController));
			// The label sits 0.2 above the height of the character controller.
			heightOffset = new Vector3(0, characterController.height + 0.2f, 0);
		}
	}
	
	public virtual void  LateUpdate()
	{
		// Nothing is drawn until OnModelInitialized has built a label, and nothing is drawn after
		// the label has been destroyed.
		if (!nameLabel || !attributes)
		{
			return;
		}
		meshRenderer.material.color = attributes.playerColor;
		var color = meshRenderer.material.color;
		// The player's color is applied fully opaque, whatever alpha it comes with.
		color.a = 1;
		meshRenderer.material.color = color;
		textMesh.text = attributes.playerName;
		textMesh.transform.position = transform.position + heightOffset;
		// The label's forward axis points from the camera toward the label, which turns its text
		// to face the viewer.
		textMesh.transform.localRotation = Quaternion.LookRotation(textMesh.transform.position - Camera.main.transform.position);
	}
	
	public virtual void  PlayerDied(NetworkPlayer player)
	{
		// PlayerDied is matched against this character's owner, so another player's death leaves
		// this label in place.
		if (nameLabel && attributes.player == player)
		{
			UnityEngine.Object.Destroy(nameLabel.gameObject);
		}
	}
}
