/*
 * An empty UIBase subclass that adds no fields or behavior of its own.
 */
using UnityEngine;
using ProjectA;

public class UI_CastleGateSlot : UIBase
{
}
