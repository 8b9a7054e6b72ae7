using UnityEngine;

/// <summary>
/// Base of a list row placed by a scroll view: keeps the row's bound (left, top, right, bottom as
/// x, y, z, w) and a position set while the row was inactive, applied when it is enabled again.
/// </summary>
public class UIItemRenderer : MonoBehaviour
{
	protected Vector4 _bound;
	protected bool _invalidBound = true;
	protected bool _invalidPosition = false;
	protected Vector3 _updatedPosition;

	/// <summary>
	/// Where the row is, or will be once a pending position is applied.
	/// </summary>
	public Vector3 validPosition
	{
		get { return _invalidPosition ? _updatedPosition : transform.localPosition; }
	}

	/// <summary>
	/// Recomputed through OnUpdateBound when a subclass marked it dirty.
	/// </summary>
	public Vector4 bound
	{
		get
		{
			if (_invalidBound)
			{
				OnUpdateBound();
				_invalidBound = false;
			}
			return _bound;
		}
	}

	public virtual void OnUpdateBound()
	{
		Vector3 pos = validPosition;
		_bound = new Vector4(pos.x, pos.y, pos.x, pos.y);
	}

	protected virtual void OnEnable()
	{
		if (_invalidPosition)
		{
			transform.localPosition = _updatedPosition;
			_invalidPosition = false;
			_invalidBound = true;
		}
	}

	protected virtual void OnDestroy()
	{
	}
}
