/*
 * Serializable value telling a sprite addition apart from a sprite removal action.
 */
using System;

namespace SimpleSpritePacker {
	[Serializable]
	public enum SPActionType {
		Sprite_Add,
		Sprite_Remove
	}
}
