/*
 * Message box with two modes. The switch confirmation asks the user to type the expected word and
 * shows Yes and No; the other mode shows a message with a single confirm button. Yes compares the
 * typed text with text 54, ignoring case. On a match it closes and sends a mapping request with
 * the stored auth string and the login mapping id; otherwise it shows message 1600. No closes,
 * then reopens the switch account UI when no account exists.
 */
using UnityEngine;

public class UI_SwitchAccountMessageBox : UIBase
{
	public UILabel labelTitle;
	public UILabel labelMessage;
	public UIInput inputText;
	public GameObject yesNoGroup;
	public GameObject confirmGroup;
	private cGC_VALRARIX_LOGIN_RES _valrarixLoginRes;
	public void Init(bool isSwitchConfirm)
	{
		int key = 64;
		int key2 = 66;
		int key3 = 3041;
		int key4 = 54;
		this._valrarixLoginRes = Singleton<NetDataManager>.Instance.Login.valrarixLoginRes;
		int key5 = (!ProjectA.Util.IsPlatform_Andriod()) ? 56 : 55;
		string text = Singleton<GameDataManager>.Instance.textDataHandler.GetText(key5);
		// Both button groups start hidden, so only the group for the chosen mode is shown.
		this.yesNoGroup.gameObject.SetActive(false);
		this.confirmGroup.gameObject.SetActive(false);
		this.labelTitle.text = Singleton<GameDataManager>.Instance.textDataHandler.GetText(key3);
		string text2 = Singleton<GameDataManager>.Instance.textDataHandler.GetText(key4);
		if (isSwitchConfirm)
		{
			// Message 64 gets the platform text and the expected word as arguments; message 66
			// gets only the platform text.
			this.labelMessage.text = string.Format(Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage(key), text, text2);
			this.inputText.transform.parent.gameObject.SetActive(true);
			this.yesNoGroup.gameObject.SetActive(true);
		}
		else
		{
			this.labelMessage.text = string.Format(Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage(key2), text);
			this.inputText.transform.parent.gameObject.SetActive(false);
			this.confirmGroup.gameObject.SetActive(true);
		}
	}
	public void OnClickYes()
	{
		int key = 54;
		string text = Singleton<GameDataManager>.Instance.textDataHandler.GetText(key);
		string expectedText = text.ToLower();
		// Both sides are lowercased before comparing, so a typed "Yes" matches "yes".
		if (string.Compare(this.inputText.value.ToLower(), expectedText) == 0)
		{
			this.Hide();
			cCG_VALRARIX_MAPPING_REQ mappingRequest = new cCG_VALRARIX_MAPPING_REQ();
			mappingRequest.strEncAuth2 = this._valrarixLoginRes.strEncAuth2;
			mappingRequest.lmid = Benzene.Instance.LoginMappingId;
			Singleton<NetManager>.Instance.SendPacket(ePacketOpcode.CG_VALRARIX_MAPPING_REQ, ePacketOpcode.GC_VALRARIX_MAPPING_RES, mappingRequest, false);
		}
		else
		{
			Singleton<UIManager>.Instance.MessageBox(Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage(1600), false);
		}
	}
	public void OnClickNo()
	{
		this.Hide();
		if (!Singleton<NetDataManager>.Instance.isExistMyAccount)
		{
			Singleton<UIManager>.Instance.CreateSwitchAccount();
		}
	}
	public void OnClickConfirm()
	{
		this.Hide();
	}
	public void Hide()
	{
		Singleton<UIManager>.Instance.DestroyUI("SwitchAccountMessageBox");
	}
}
