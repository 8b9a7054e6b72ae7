/*
 * Message box with a checkbox whose state is stored in PlayerPrefs under the name of the toggle
 * type. Each Init overload runs the matching base Init, then toggleInit loads the saved value;
 * Toggle writes it back as 1 or 0.
 */
using UnityEngine;

public class UI_MessageBoxToggle : UI_MessageBox
{
	public UILabel _ToggleMessage;
	public UIToggle _ToggleButton;
	EMessageBoxToggleType _messageBoxToggleType;

	void toggleInit(string toggleMessage, EMessageBoxToggleType type)
	{
		_ToggleMessage.text = toggleMessage;
		_messageBoxToggleType = type;
		// A missing key reads as 0, so the box starts unchecked until a choice is saved.
		int register = PlayerPrefs.GetInt(_messageBoxToggleType.ToString());
		_ToggleButton.value = (register == 0) ? false : true;
	}

	public void Init(string message, bool isTimeStop, string toggleMessage, EMessageBoxToggleType type)
	{
		Init(message, isTimeStop);
		toggleInit(toggleMessage, type);
	}

	public void Init(string message, GameObject eventTriggerObject, string eventFunctionOk, bool isTimeStop, string toggleMessage, EMessageBoxToggleType type)
	{
		Init(message, eventTriggerObject, eventFunctionOk, isTimeStop);
		toggleInit(toggleMessage, type);
	}

	public void Init(string message, GameObject eventTriggerObject, string eventFunctionYes, string eventFunctionNo, bool isTimeStop, string toggleMessage, EMessageBoxToggleType type)
	{
		Init(message, eventTriggerObject, eventFunctionYes, eventFunctionNo, isTimeStop);
		toggleInit(toggleMessage, type);
	}

	public void Init(string title, string message, GameObject eventTriggerObject, MsgBoxYesNoType msgBoxYesNoType, string eventFunctionYes, string eventFunctionNo, bool isTimeStop, string toggleMessage, EMessageBoxToggleType type)
	{
		Init(title, message, eventTriggerObject, msgBoxYesNoType, eventFunctionYes, eventFunctionNo, isTimeStop);
		toggleInit(toggleMessage, type);
	}

	public void Toggle(bool toggle)
	{
		// Relies on Init having set the type; before that it writes under the key of the enum's
		// default value.
		PlayerPrefs.SetInt(_messageBoxToggleType.ToString(), toggle ? 1 : 0);
	}
}
