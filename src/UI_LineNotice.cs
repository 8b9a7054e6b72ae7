/*
 * Scrolls one-line notices across a bar one at a time, from three sources: social notices keyed by
 * type, public notices for the scenario lobby, and admin notices in arrival order. Update waits
 * until no notice is flowing and at least one is counted. After nextNoticeDelay seconds it calls
 * UpdateNotice, which picks social first, then admin, then a random public notice. SetMessage
 * starts the scroll and sets flowingNotice, and the Translate arrival callback NoticeFinish clears
 * it. noticeCount goes up per stored item and drops only when one actually starts.
 */
using System.Collections;
using System.Collections.Generic;
using ProjectA;

using UnityEngine;


public class NoticeData
{
	public int id;
	public string	text;
}

public class UI_LineNotice : UIBase
{
	public UISprite	spriteBg;

	public UILabel	labelNotifyMessage;
	private Vector3 _labelStartPos;

	public bool		useIteration = false;
	public float	messageScrollSpeed = 100.0f;
	public float	iterationDelay = 3.0f;
	public Color	socialNoticeColor;
	public Color	publicNoticeColor;
	public Color	adminNoticeColor;

	public float scenarioModeYPos = -540.0f;

	private List<NoticeData> SocialNoticeList = new List<NoticeData>();
	private List<string> Scenario_PublicNoticeList = new List<string>();
	private Queue<string> AdminNoticeList = new Queue<string>();

	public float	nextNoticeDelay = 3.0f;
	bool			flowingNotice = false;
	int				noticeCount = 0;
	float			elapseTime = 0;

	void Start() 
	{
		UpdateWidgetPosition();
	}

	void Update() 
	{
		if(flowingNotice || noticeCount <= 0) 
		{
			return;
		}

		elapseTime += Time.deltaTime;

		if(elapseTime > nextNoticeDelay) 
		{
			UpdateNotice();
			elapseTime = 0;
		}
	}

	private void UpdateWidgetPosition()
	{
		GameModeType _gameMode = Singleton<GameFramework>.Instance.GetGameModeType();

		switch(_gameMode)
		{
			case GameModeType.Lobby:
			case GameModeType.ScenarioLobby:
				// Both lobby modes place the bar at scenarioModeYPos; other modes keep its prefab
				// position.
				gameObject.transform.localPosition = new Vector3(0, scenarioModeYPos);
			break;
		}
	}

	public void AddSocialNotice(ESocialNoticeType eSocialType, params object[] args)
	{
		if(eSocialType == ESocialNoticeType.None)
		{
			return;
		}

		bool isExist = false;

		for(int index=0; index<SocialNoticeList.Count; index++)
		{
			NoticeData _NoticeData = SocialNoticeList[index];
			if(_NoticeData == null)
				continue;

			// A second notice of the same type only refreshes the stored text, so it adds no entry
			// and does not raise noticeCount.
			if(_NoticeData.id == (int)eSocialType)
			{
				_NoticeData.text = Singleton<GameDataManager>.Instance.socialNoticeDataHandler.GetText(_NoticeData.id, args);
				isExist = true;
				break;
			}
		}
		
		if(!isExist)
		{
			NoticeData _newData = new NoticeData();
			_newData.id = (int)eSocialType;
			_newData.text = Singleton<GameDataManager>.Instance.socialNoticeDataHandler.GetText(_newData.id, args);
			SocialNoticeList.Add(_newData);
			noticeCount++;

			return;
		}
	}

	public void AddPublicNotice(GameModeType gameModeType, EPublicNoticeType eType, params object[] args)
	{
		switch(gameModeType)
		{
			// Public notices are kept only for the scenario lobby; other modes drop them without
			// counting.
			case GameModeType.ScenarioLobby:
				Scenario_PublicNoticeList.Add(Singleton<GameDataManager>.Instance.publicNoticeDataHandler.GetText((int)eType, args));
				noticeCount++;
			break;
		}
	}

	public void AddAdminNotice(string noticeText)
	{
		AdminNoticeList.Enqueue(noticeText);
		noticeCount++;
	}

	void UpdateNotice() 
	{
		if(flowingNotice) 
		{
			return;
		}

		if(SocialNoticeList.Count > 0)
		{
			NoticeData data = SocialNoticeList[0];
			SetMessage(data.text, socialNoticeColor, NoticeFinish);
			SocialNoticeList.RemoveAt(0);
		}
		else if(AdminNoticeList.Count > 0)
		{
			SetMessage(AdminNoticeList.Dequeue(), adminNoticeColor, NoticeFinish);
		}
		else
		{
			GameModeType _gameMode = Singleton<GameFramework>.Instance.GetGameModeType();
			// Outside the scenario lobby a stored public notice cannot start, so nothing flows and
			// noticeCount stays as it is.
			if((_gameMode == GameModeType.ScenarioLobby) && (Scenario_PublicNoticeList.Count > 0))
			{
				int index = Random.Range(0, Scenario_PublicNoticeList.Count);

				SetMessage(Scenario_PublicNoticeList[index], publicNoticeColor, NoticeFinish);
				Scenario_PublicNoticeList.RemoveAt(index);
			}
		}

		if( flowingNotice )
		{
			noticeCount--;
		}
	}

	void SetMessage(string msg, Color color, Translate.MessageArriveDelegate OnMessageArrivedListener = null) 
	{
		labelNotifyMessage.text = msg;
		labelNotifyMessage.color = color;

		Translate _Translate = labelNotifyMessage.gameObject.GetComponent<Translate>();
		if(null == _Translate) 
		{
			_Translate = labelNotifyMessage.gameObject.AddComponent<Translate>();
			// The start position is captured only when the Translate is first added, so every
			// later notice restarts from the same point.
			_labelStartPos = labelNotifyMessage.transform.localPosition;
		}

		labelNotifyMessage.transform.localPosition = _labelStartPos;

		// 긴 메시지는 Tween으로 처리
		_Translate.Init(labelNotifyMessage.transform, _labelStartPos - new Vector3(labelNotifyMessage.width + spriteBg.width, 0, 0)
			, messageScrollSpeed, true, useIteration, iterationDelay);
		_Translate.OnMessageArrivedListener = OnMessageArrivedListener;

		flowingNotice = true;
	}

	public void NoticeFinish() 
	{
		flowingNotice = false;
	}
}
