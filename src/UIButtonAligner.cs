/*
 * Spreads a fixed set of buttons across one horizontal span so that the active ones share it
 * evenly. Awake stores each button's half-width and widens _endPosition, which starts at zero, to
 * the outermost button edges. Any button enable event schedules one relayout; UpdateButtonPosition
 * then places the buttons that are active in the hierarchy.
 */
using UnityEngine;

public class UIButtonAligner : MonoBehaviour {
	public UIButton[]	buttonArray;

	private Vector2		_endPosition;
	private float[]		_buttonWidthArray;

	void Awake()
	{
		_buttonWidthArray = new float[buttonArray.Length];
		for( int index = 0; index < buttonArray.Length; ++index)
		{
			buttonArray[index].OnEnableListner += OnButtonEnabled;

			UISprite sprite = buttonArray[index].GetComponent<UISprite>();
			float width = 1;
			// Half-width of the sprite, or 1 when the button has no UISprite.
			if( null != sprite) width = sprite.width*0.5f;

			_buttonWidthArray[index] = width;

			Vector3 target = buttonArray[index].transform.localPosition;
			if( (target.x - width) < _endPosition.x)
				_endPosition.x = target.x - width;

			if( (target.x + width) > _endPosition.y )
				_endPosition.y = target.x + width;
		}
	}

	void OnButtonEnabled(bool enalbed)
	{
		CancelInvoke("UpdateButtonPosition");
		// Cancelling first merges several toggles in one burst into a single relayout 0.01 seconds
		// later.
		Invoke("UpdateButtonPosition", 0.01f);
	}

	void UpdateButtonPosition()
	{
		int activateButtonCount = 0;
		float totalWidth = 0;
		for( int index = 0; index < buttonArray.Length; index++ )
		{
			if( buttonArray[index].gameObject.activeInHierarchy )
			{
				activateButtonCount++;
				totalWidth += _buttonWidthArray[index];
			}
		}

		totalWidth *= 2f;

		float totalBound = _endPosition.y - _endPosition.x;
		float expense = (totalBound - totalWidth) / activateButtonCount;

		// A lone button is offset by half the slack so it sits centred.
		float line = _endPosition.x + (1 < activateButtonCount ? 0 : expense*0.5f);

		int visibleOrder = 0;
		for( int index = 0; index < buttonArray.Length; ++index )
		{
			if( buttonArray[index].gameObject.activeInHierarchy == false)
				continue;

			// The gap expense*n/(n-1) equals slack/(n-1), so the first and last buttons meet the
			// span ends. For example, a span of 300, widths totalling 200 and 3 buttons give gaps
			// of 50.
			line += _buttonWidthArray[index] + (0 < visibleOrder ? expense*activateButtonCount/(activateButtonCount - 1) : 0);

			Vector3 target = buttonArray[index].transform.localPosition;
			target.x = line;
			buttonArray[index].transform.localPosition = target;

			++visibleOrder;

			line += _buttonWidthArray[index];
		}
	}

	void OnDestroy()
	{
		for( int index = 0; index < buttonArray.Length; ++index) {
			if( null != buttonArray[index] )
				buttonArray[index].OnEnableListner -= OnButtonEnabled;
		}
	}
}
