/*
 * Puts a grey-tinted background texture over the whole screen as a pixel-sized GUITexture, which
 * is built once when the object wakes.
 */
using System;
using UnityEngine;

[Serializable]
public class MenuBackground : MonoBehaviour
{
	public Texture background;
	private Color tintColor = new Color(0.6f, 0.6f, 0.6f, 1);
	private Rect backgroundRect;
	private GUITexture backgroundGUI;
	
	public virtual void  Awake()
	{
		backgroundRect = new Rect(0, 0, Screen.width, Screen.height);
		transform.position = Vector3.zero;
		// With a zero scale, the pixel inset alone sets the texture's size on screen.
		transform.localScale = Vector3.zero;
		backgroundGUI = (GUITexture) gameObject.AddComponent(typeof(GUITexture));
		backgroundGUI.texture = background;
		backgroundGUI.color = tintColor;
		backgroundGUI.pixelInset = backgroundRect;
		// GUITextures with a higher z are drawn over this one, so z −10 keeps the background
		// behind them.
		const int z = -10;
		var position = transform.position;
		position.z = z;
		transform.position = position;
	}
}
