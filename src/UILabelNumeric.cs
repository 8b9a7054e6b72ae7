using UnityEngine;

/// <summary>
/// Number label that compares its value with a limit: it shows value with group separators and
/// turns to the warning colour when the value falls short of the limit (an owned amount below a
/// cost), or, with warnOverLimit, when it goes over it (a cost above what is owned).
/// </summary>
public class UILabelNumeric : MonoBehaviour
{
	public UILabel label;
	public bool warnOverLimit = false;
	public Color colorNormal = Color.white;
	public Color colorWarning = Color.red;

	private long _value;
	private long _limitValue;

	public long value
	{
		get { return _value; }
		set { _value = value; Refresh(); }
	}

	public long limitValue
	{
		get { return _limitValue; }
		set { _limitValue = value; Refresh(); }
	}

	private void Refresh()
	{
		if (null == label)
		{
			label = GetComponent<UILabel>();
			if (null == label)
			{
				return;
			}
		}

		label.text = _value.ToString("n0");

		bool warning = warnOverLimit ? (_value > _limitValue) : (_value < _limitValue);
		label.color = warning ? colorWarning : colorNormal;
	}
}
