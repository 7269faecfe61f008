/*
 * Holds the three textures a meter is drawn from (background, base piece and stretched bar) plus
 * its MeterType.
 */
using System;
using UnityEngine;

[Serializable]
public class MeterAsset
{
	public Texture background;
	public Texture bottom;
	public Texture bar;
	public MeterType type;
}
