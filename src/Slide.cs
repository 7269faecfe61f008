using System;
using UnityEngine;

/// <summary>
/// One slide of the headset tutorial; key names its texts in the localizer's fit tables.
/// </summary>
[Serializable]
public class Slide {
	public string key;
	public Texture image;
	public AudioClip helpAudio;
}
