/*
 * Shows a scenario reward message popup; OK invokes the optional close callback and then destroys
 * the popup by its UI name.
 */
using UnityEngine;

public class UI_ScenarioRewardMessage : UIBase
{
	public UILabel labelMessage;

	//  이벤트
	public CloseEvent OnCloseEvent;

	public delegate void CloseEvent();
	/// <summary>
	/// Init
	/// </summary>
	public void Init(ThemeData data)
	{

	}

	public void OnOk()
	{
		if (OnCloseEvent != null)
		{
			OnCloseEvent();
		}
	
		Singleton<UIManager>.Instance.DestroyUI("ScenarioRewardMessage");
	}

}
