using UnityEngine;

/// <summary>
/// Scrolls the UIScrollView on this object (or a parent) so the content rises by the given amount,
/// covering most of the rest each frame; disabling it stops the move where it is.
/// </summary>
public class UIMoveScrollView : MonoBehaviour
{
	private float _remain;

	public void Move(float amount)
	{
		_remain = amount;
		enabled = true;
	}

	void Update()
	{
		UIScrollView scrollView = NGUITools.FindInParents<UIScrollView>(gameObject);
		float step = Mathf.Abs(_remain) < 0.5f ? _remain : _remain * Mathf.Min(1f, RealTime.deltaTime * 10f);
		if (null != scrollView && 0f != step)
			scrollView.MoveRelative(new Vector3(0f, step, 0f));
		_remain -= step;
		if (0f == _remain)
			enabled = false;
	}
}
