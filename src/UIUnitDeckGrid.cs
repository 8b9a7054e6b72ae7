using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Grid of the equipped-hero deck: active children in sibling order, maxPerLine to a line. While a
/// card is dragged over the deck, Reposition_Insert opens a gap of InsertMoveWidth before slot
/// InsertTarget on line InsertLine by pushing that line's cards apart.
/// </summary>
public class UIUnitDeckGrid : MonoBehaviour
{
	public float cellWidth = 140f;
	public float cellHeight = 180f;
	public int maxPerLine = 5;
	public bool animateSmoothly = false;
	public float animationTime = 0.15f;

	public int InsertTarget = -1;
	public int InsertLine = 0;
	public float InsertMoveWidth = 50f;

	private Dictionary<Transform, Vector3> _targetPosDict = new Dictionary<Transform, Vector3>();

	public void Reposition()
	{
		Place(-1);
	}

	/// <summary>
	/// Returns true when any card got a new target position, so the caller plays the move sound only
	/// when the gap actually moved.
	/// </summary>
	public bool Reposition_Insert()
	{
		return Place(InsertTarget);
	}

	private bool Place(int insertIndex)
	{
		bool moved = false;
		int index = 0;
		int perLine = Mathf.Max(1, maxPerLine);

		for (int i = 0; i < transform.childCount; ++i)
		{
			Transform child = transform.GetChild(i);
			if (!child.gameObject.activeSelf)
			{
				continue;
			}

			int line = index / perLine;
			Vector3 pos = new Vector3((index % perLine) * cellWidth, -line * cellHeight, child.localPosition.z);
			if (insertIndex >= 0 && line == InsertLine)
			{
				pos.x += (index < insertIndex ? -0.5f : 0.5f) * InsertMoveWidth;
			}

			Vector3 prev;
			if (!_targetPosDict.TryGetValue(child, out prev) || prev != pos)
			{
				moved = true;
				_targetPosDict[child] = pos;
			}

			if (animateSmoothly)
			{
				TweenPosition.Begin(child.gameObject, animationTime, pos);
			}
			else
			{
				TweenPosition tween = child.GetComponent<TweenPosition>();
				if (null != tween)
				{
					tween.enabled = false;
				}
				child.localPosition = pos;
			}
			++index;
		}
		return moved;
	}
}
