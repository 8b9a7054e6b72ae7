/*
 * Lobby entry for the gacha shop. It shows how many free tickets are held, a countdown and fill
 * gauge until the next free ticket, a free marker when the timer has run out, and a lock state
 * tied to clearing a configured stage. The handler for free-ticket time changes is subscribed in
 * OnEnable and removed in OnDisable. Clicking opens a lock popup, an empty-list message or the
 * gacha shop.
 */
using UnityEngine;
using ProjectA;

public class UI_GachaSimpleViewer : UIBase
{
	public GameObject 		objNewMark;
	public GameObject 		objLockImage;
	public GameObject 		objFreeTickRoot;
	public GameObject 		objFree;
	public UILabel			labelFreeTicketCount;
	public UILabel 			labelRmainTime;
	public UISprite 		spriteRemainTimeGauge;
	public UISprite			spriteGachaIcon;

	/// <summary>
	/// Free-ticket interval in seconds from the game constants, used as the divisor for the
	/// countdown gauge.
	/// </summary>
	float 					_fillTime;
	/// <summary>
	/// Starts at -1 so that the first UpdateTicketCount call always writes the label.
	/// </summary>
	int 					_ticketCount = -1;

	void Awake() {
		_fillTime = Singleton<GameDataManager>.Instance.GameConstant.constantData.Gacha.DefaultGachaFreeTicketUseIntervalInSecs;
	}

	void OnEnable()
	{
		Singleton<GachaManager>.Instance.OnChangeRemainTime_FreeTicket -= OnChange_FreeTicketTime;
		Singleton<GachaManager>.Instance.OnChangeRemainTime_FreeTicket += OnChange_FreeTicketTime;

		// Runs before UpdateContent refreshes the ticket count, so it uses the previous count,
		// which is -1 on first enable and hides the timer. UpdateContent then repeats it with the
		// current count.
		OnChange_FreeTicketTime(Singleton<GachaManager>.Instance.remainTime_FreeTicket);

		UpdateContent();
	}

	void OnDisable()
	{
		if(Singleton<GameDataManager>.IsExistInstance())
			Singleton<GachaManager>.Instance.OnChangeRemainTime_FreeTicket -= OnChange_FreeTicketTime;
	}

	public void UpdateContent()
	{
		// Skips the update while the object is inactive in the hierarchy; OnEnable refreshes it on
		// return.
		if(!gameObject.activeInHierarchy)
			return;

		bool isOpenGacha = IsOpenGacha() && Singleton<PlayDataManager>.Instance.GetOpenFx_Gacha() != 0;

		if(isOpenGacha)
		{
			// The count must be updated before the time, because UpdateTicketTime reads
			// _ticketCount.
			UpdateTicketCount();
			UpdateTicketTime(Singleton<GachaManager>.Instance.remainTime_FreeTicket);
		}
		else
		{
			objFreeTickRoot.SetActive(false);
		}
		
		objLockImage.SetActive(!isOpenGacha);

		if(!isOpenGacha)
			spriteGachaIcon.color = Color.black;
		else
			spriteGachaIcon.color = Color.white;
	}

	void UpdateTicketCount()
	{
		// The label and root are touched only when the manager's ticket count differs from the
		// cached value.
		if(_ticketCount == Singleton<GachaManager>.Instance.gachaFreeTicket_Normal)
			return;

		_ticketCount = Singleton<GachaManager>.Instance.gachaFreeTicket_Normal;
		labelFreeTicketCount.text = string.Format("{0} / {1}", _ticketCount,Singleton<GameDataManager>.Instance.GameConstant.constantData.Currency.MaxGachaFreeTicket);

		bool isActive = _ticketCount > 0;
		if(objFreeTickRoot.activeSelf != isActive)
			objFreeTickRoot.SetActive(isActive);
	}

	void UpdateTicketTime(long remainTime)
	{
		// The countdown label and gauge show only while at least one ticket is held and time
		// remains. Both are toggled together when the label's state differs.
		bool isActive = _ticketCount > 0 && remainTime > 0;
						
		if(labelRmainTime.gameObject.activeSelf != isActive)
		{
			labelRmainTime.gameObject.SetActive(isActive);
			spriteRemainTimeGauge.gameObject.SetActive(isActive);
		}
						
		// The free marker shows when the timer is exactly zero and a ticket is held.
		bool isFreeTicketTimeOver = remainTime == 0 && _ticketCount > 0;
						
		if(objFree.activeSelf != isFreeTicketTimeOver)
			objFree.SetActive(isFreeTicketTimeOver);
	
		if(labelRmainTime.gameObject.activeSelf)
		{
			TimeParser.calc_sec = remainTime;
			labelRmainTime.text = string.Format("{0:00} : {1:00} : {2:00}", TimeParser.hours, TimeParser.mins, TimeParser.secs);
			// The gauge fills by the fraction of the interval: with total_sec at 1800 and an
			// interval of 3600 the fill is 0.5.
			spriteRemainTimeGauge.fillAmount = TimeParser.total_sec / _fillTime;
		}
	}

	public bool IsOpenGacha()
	{	
		int gachaOrderId = GameConstantHandler.openGachaStageOderID;

		// An order id of zero or less means no stage gate, so gacha is always open. If no stage
		// has that order id, gacha stays locked.
		if(0 >= gachaOrderId)
		{
			return true;
		} 

		StageData stageData = Singleton<GameDataManager>.Instance.StageTable.GetStageData_OrderID(gachaOrderId);
		if(null == stageData)
		{
			return false;
		}
		
		return Singleton<PlayDataManager>.Instance.IsCleardStage(stageData.id);
	}

	public void OnChange_FreeTicketTime(long remainTime)
	{
		UpdateTicketTime(remainTime);
	}

	public void OnNotify_Gacha()
	{
		if(objLockImage.activeSelf)
		{
			UIManager.Instance.CreateUI(UI_LockGacha.UIName, false, true);
		}
		else if(Singleton<GachaManager>.Instance.IsEmptyList())
		{
			UIManager.Instance.AddInstantMessage(Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage(1630), 0);
		}
		else
		{
			UIManager.Instance.CreateShop(EShopType.Gacha);
		}
	}

	public void OnNotify_Press()
	{
		PlaySubTweens(this.gameObject, UITweener.ActionType.Type6, false);
	}

	public void PlaySubTweens(GameObject gameObject, UITweener.ActionType actionType, bool reverse)
	{
		UITweener[] tweens = gameObject.GetComponentsInChildren<UITweener>();
		for (int i = 0; i < tweens.Length; i++)
		{
			if(tweens[i].actionType != actionType)
				continue;

			if (reverse)
			{
				tweens[i].PlayReverse(0, 0);
				continue;
			}
			
			tweens[i].SetValidActionType(true);
			tweens[i].ResetToBeginning();
			tweens[i].PlayForward(0);
		}
	}
}
