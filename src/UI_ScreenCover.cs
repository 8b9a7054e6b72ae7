/*
 * Window that only exposes its cover sprite for other code to use.
 */
using UnityEngine;

public class UI_ScreenCover : UIBase
{
	public UISprite spriteCover;
}
