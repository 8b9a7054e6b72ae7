/*
 * An empty UIBase subclass that adds no fields or behaviour.
 */
using UnityEngine;

public class UI_EventNotice : UIBase
{
}
