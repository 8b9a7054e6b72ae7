using UnityEngine;


using BenzeneCallBack;

/*
 * ValraRix 로그아웃 콜 백
 */
namespace BenzeneCallBack
{
	/// <summary>
	/// On success the option window, if open, refreshes its ValraRix login state.
	/// </summary>
	public class BenzeneLogoutCallBack : Benzene.IBenzeneCallback
	{
		public void OnCallback(BenzeneResult result, string data)
		{
			if(BenzeneErrorMsg.CheckResult(result))
			{
				return;
			}

            UI_Option ui_Option = Singleton<UIManager>.Instance.GetUI<UI_Option>("Option");
            if(ui_Option != null)
                ui_Option.UpdateVALRARIXState();
        }
    }
}
