// Stand-in for 2D Toolkit's tk2dSprite: a sprite id chosen by index or by name from the sprite
// collection's names. Not the plug-in's code.
using System;
using UnityEngine;

public class tk2dSprite : MonoBehaviour {
	public int spriteId;
	public string[] spriteNames = new string[0];

	public void SetSprite(int newSpriteId) {
		spriteId = newSpriteId;
	}

	// Unknown names leave the current sprite.
	public void SetSprite(string spriteName) {
		int index = spriteNames == null ? -1 : Array.IndexOf(spriteNames, spriteName);
		if (index >= 0) spriteId = index;
	}
}
