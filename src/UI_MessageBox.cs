/*
 * Modal message box that shows one button group, relays a click to a named method on a trigger
 * object and then destroys itself. An Init overload stores the texts, box type and method names
 * and picks the button group. Show fills the labels and, if asked, stops time through TimeManager.
 * Hide releases that time stop and destroys the object. OnDestroy releases it only if Hide never
 * ran, then passes the message to OnDestroyEvent.
 */
using UnityEngine;

public class UI_MessageBox : UIBase
{
	public delegate void DestroyEvent(string message);

	public UILabel	uiTitleLabel;
	public UILabel	uiMessageLabel;

	public GameObject uiGroupOk;
	public GameObject uiGroupYesNo;
	public GameObject uiDownloadYesNo;
	public GameObject uiGotoStoreYesNo;
	public GameObject uiRetryYesNo;

	public DestroyEvent OnDestroyEvent;

	GameObject eventTriggerObject;

	string eventFunctionOk,		eventFunctionYes;
	string eventFunctionNo,		eventFunctionCancel;

	string title, message;
	MsgBoxType _msgBoxType			= MsgBoxType.OK;	
	int timerID;
	bool isTimeStop;

	public bool QuitAsk { get; set; }
	public bool FinalQuitAsk { get; set; }

	public override void Awake()						
	{ 
		base.Awake();

		QuitAsk = false;
		FinalQuitAsk = false;
	}

	public override bool AndroidBackButton() 
	{
		// The Android back key acts as OK on OK boxes and as No on yes/no boxes.
		if( _msgBoxType == MsgBoxType.OK )
		{
			OnClickOk();
			return true;
		}
		else if( _msgBoxType == MsgBoxType.YES_NO )
		{
			OnClickNo();
			return false; //간헐적으로 메세지창 닫히고 게임 종료 처리되는 버그
		}

		return base.AndroidBackButton();
	}
		
	public void SetActiveMsgBox(MsgBoxType msgBoxType, MsgBoxYesNoType msgBoxYesNoType = MsgBoxYesNoType.Normal) 
	{
		// Every group is hidden first, so only one is active after the call. The special yes/no
		// groups return early, and any other yes/no subtype falls back to the plain yes/no group.
		NGUITools.SetActive(uiGroupOk.gameObject, false);
		NGUITools.SetActive(uiGroupYesNo.gameObject, false);
		NGUITools.SetActive(uiDownloadYesNo.gameObject, false);
		NGUITools.SetActive(uiGotoStoreYesNo.gameObject, false);
		NGUITools.SetActive(uiRetryYesNo.gameObject, false);

		// Yes/No 타입 처리.
		if(msgBoxType == MsgBoxType.YES_NO)
		{
			switch(msgBoxYesNoType)
			{
				case MsgBoxYesNoType.Download:		NGUITools.SetActive(uiDownloadYesNo.gameObject, true);	return;
				case MsgBoxYesNoType.GotoStore:		NGUITools.SetActive(uiGotoStoreYesNo.gameObject, true);	return;
				case MsgBoxYesNoType.Retry:			NGUITools.SetActive(uiRetryYesNo.gameObject, true);		return;
			}
		}

		switch(msgBoxType)
		{
		case MsgBoxType.OK:			NGUITools.SetActive(uiGroupOk.gameObject, true);		break;
		case MsgBoxType.YES_NO:		NGUITools.SetActive(uiGroupYesNo.gameObject, true);		break;
		}
	}

	protected virtual void OnInit() {}

	public void Init(string message, bool isTimeStop)
	{
		this.message		= message;
		this.isTimeStop		= isTimeStop;
		this._msgBoxType	= MsgBoxType.OK;
		SetActiveMsgBox(MsgBoxType.OK);
		OnInit();
	}

	public void Init(string message , GameObject eventTriggerObject, string eventFunctionOk, bool isTimeStop)
	{
		this.message				= message;
		this.isTimeStop				= isTimeStop;
		this._msgBoxType			= MsgBoxType.OK;
		this.eventTriggerObject		= eventTriggerObject;
		this.eventFunctionOk		= eventFunctionOk;
		SetActiveMsgBox(MsgBoxType.OK);
		OnInit();
	}

	public void Init(string message, GameObject eventTriggerObject, string eventFunctionYes, string eventFunctionNo, bool isTimeStop)
	{
		this.message				= message;
		this.isTimeStop				= isTimeStop;
		this._msgBoxType			= MsgBoxType.YES_NO;
		this.eventTriggerObject		= eventTriggerObject;
		this.eventFunctionYes		= eventFunctionYes;
		this.eventFunctionNo		= eventFunctionNo;
		SetActiveMsgBox(MsgBoxType.YES_NO);
		OnInit();
	}

	public void Init(string title, string message, GameObject eventTriggerObject, MsgBoxYesNoType msgBoxYesNoType, string eventFunctionYes, string eventFunctionNo, bool isTimeStop)
	{
		this.title					= title;
		this.message				= message;
		this.isTimeStop				= isTimeStop;
		this._msgBoxType			= MsgBoxType.YES_NO;
		this.eventTriggerObject		= eventTriggerObject;
		this.eventFunctionYes		= eventFunctionYes;
		this.eventFunctionNo		= eventFunctionNo;
		SetActiveMsgBox(MsgBoxType.YES_NO, msgBoxYesNoType);
		OnInit();
	}

	public void Show()
	{
		gameObject.SetActive(true);

		// 제목 또는 본문 중, 지정되지 않은 텍스트가 있을 수 있음.
		uiMessageLabel.text	= message;
		// An empty title leaves the prefab's title text in place.
		if(! string.IsNullOrEmpty(title) )	uiTitleLabel.text	= title;

		// The id returned by SetTimeScale is kept so exactly this time stop can be released; 0
		// marks that none is held.
		if(isTimeStop)	timerID = Singleton<TimeManager>.Instance.SetTimeScale(0.0f);
		else			timerID = 0;
	}
	
	public void Hide()
	{
		Singleton<TimeManager>.Instance.ReleaseTimeScale(timerID);
		Destroy(gameObject);
		// Destroy takes effect after the current frame, so zeroing the id here still happens
		// before OnDestroy and prevents a second release.
		timerID = 0;
	}
	

	//  버튼 클릭시
	public void OnClickOk()		{DoEvent(eventFunctionOk);			Hide();}
	/// <summary>
	/// Like OnClickOk above, each button runs its event before Hide, so the receiver is called
	/// while any time stop is still held.
	/// </summary>
	public void OnClickYes()	{DoEvent(eventFunctionYes);			Hide();}
	public void OnClickNo()		{DoEvent(eventFunctionNo);			Hide();}
	public void OnClickCancel() {DoEvent(eventFunctionCancel);		Hide();}

	void DoEvent(string eventFunction)
	{
		if(null == eventTriggerObject || string.IsNullOrEmpty(eventFunction))	return;
		// SendMessage calls the method with that name on each component of the trigger object,
		// passing this box.
		eventTriggerObject.SendMessage(eventFunction, this);
	}
	

	protected override void OnDestroy()
	{
		base.OnDestroy();

		// 중지됐던 시간이 해제되지 않았다면, 해제.
		if( Singleton<TimeManager>.IsExistInstance() && timerID != 0 )
		{
			Singleton<TimeManager>.Instance.ReleaseTimeScale(timerID);
		}
		timerID = 0;

		if(OnDestroyEvent != null)
		{
			OnDestroyEvent(message);
		}
	}
}
