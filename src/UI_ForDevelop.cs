/*
 * Destroys itself in Start unless IsBannedUser is set, and TestClearGame attaches a ProjectA_Cheat
 * component.
 */
using UnityEngine;
using ProjectA;

public class UI_ForDevelop : UIBase 
{
	void Start()
	{
		if(false == Singleton<PlayDataManager>.Instance.IsBannedUser)
		{
			Destroy(gameObject);
		}
	}
	
	public void TestClearGame()
	{
		Util.GetOrAddComponent<ProjectA_Cheat>(this);
	}
}
