using UnityEngine;

/// <summary>
/// One row of a UIDraggablePanel list; Target is the row's object that the list callbacks fill.
/// </summary>
public class UIListItem
{
	public GameObject Target;
}
