/*
 * A subclass with no members of its own, behaving exactly like UI_ImageNumFont.
 */
using UnityEngine;

public class UI_ImageRomaNumFont : UI_ImageNumFont
{
}
