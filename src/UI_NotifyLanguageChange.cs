/*
 * Asks the user to confirm a language change, with guide and button texts taken from the target
 * language's own data. Apply calls applyListnener and then destroys the UI by its object name;
 * cancel only destroys it.
 */
using System;

public class UI_NotifyLanguageChange : UIBase
{
	public UILabel labelMessage;
	public UILabel labelApply;
	public UILabel labelCancel;
	public Action applyListnener;
	public void Init(int targetLanagugeId)
	{
		LanguageData languageData = Singleton<LocalizeManager>.Instance.languageDataHandler.GetLanguageData(targetLanagugeId);
		if (languageData == null)
		{
			return;
		}
		this.labelMessage.text = languageData.changeGuide;
		this.labelApply.text = languageData.apply;
		this.labelCancel.text = languageData.cancel;
	}
	public void OnApply()
	{
		if (this.applyListnener != null)
		{
			this.applyListnener();
		}
		Singleton<UIManager>.Instance.DestroyUI(base.name);
	}
	public void OnCancel()
	{
		Singleton<UIManager>.Instance.DestroyUI(base.name);
	}
}
