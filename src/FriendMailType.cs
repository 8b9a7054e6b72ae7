/*
 * Four friend mail kinds numbered 0 to 3, with Scroll first and default.
 */
using UnityEngine;

public enum FriendMailType
{
	Scroll = 0,
	ConqPoint,
	Gold,
	ThemeOpen
}
