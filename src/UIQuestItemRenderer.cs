/*
 * Renders one quest row in a scroll list and manages its expandable detail panel. SetData and
 * UpdateData bind an achievement record, link it back through itemRenderer, and refresh the name,
 * colors, reward button and progress. Opening creates the detail content through the Quest UI,
 * widens the panel clip to include it, slides it in and re-sorts the list. Closing slides the
 * content out and then destroys it, or destroys it at once when forceClose is set. Position
 * changes tween while the row is active and are stored otherwise, and OnUpdateBound reports the
 * row's extent, open content included, to the list.
 */
using UnityEngine;

public class UIQuestItemRenderer : UIItemRenderer, IAchieveItemRenderer
{
	public readonly string IconName = "Shop_{0}62x60_Icon";

	/// <summary>
	/// Row index; it selects the alternating background colors in UpdateData.
	/// </summary>
	public int		index;

	public AnimationCurve animCurve;
	public AnimationCurve openCurve;
	public AnimationCurve closeCurve;

	public UIPanel	panel;
	public UILabel labelQuestName;
	public UILabel labelProgress;
	public UIProgressBar progressBar;
	public GameObject ImageCompleteBG;
	public GameObject buttonDetailView_Open;
	public GameObject buttonDetailView_Close;
	public GameObject	objectContentRoot;
	public GameObject	objectRewardValue;
	public GameObject	objectRewardButton;
	public UISprite imageCategoryIcon;
	public UISprite imageRewardIcon;
	public UISprite imageBackGround;
	public UISprite imageLeftBackGround;
	public UILabel labelRewardAmount;
	public UILabel labelRewardCount;
	public UITexture textureTitle;

	public UIQuestDetail_Content content;

	/// <summary>
	/// _tweenPosition moves the whole row, while _tweenPosition_Content slides the detail root.
	/// </summary>
	private TweenPosition _tweenPosition;
	private TweenPosition _tweenPosition_Content;

	public float tweenDuration_ItemPos = 0.4f;
	public float tweenDuration_Content = 0.2f;

	private bool _openContent;
	/// <summary>
	/// When true, closing skips the slide-out and the re-sort and destroys the content immediately.
	/// </summary>
	public bool forceClose { get; set; }
	public AchievementInfo _achievementInfo { get; private set; }

	public UIReceiveButton	_ReceiveButton;
	public float width { get { return imageBackGround.width; } }
	public float height { get { return imageBackGround.height; } }
	/// <summary>
	/// Returns zero unless the content is open and exists. It feeds the clip size, the bounds and
	/// GetBottomPosY.
	/// </summary>
	public float contentHeight
	{
		get
		{
			if (openContent && null != content)
			{
				return content.content_Height;
			}
			return 0.0f;
		}
	}

	/// <summary>
	/// Setting the current position only stops any row tween and clears the pending flag. An active
	/// row tweens to the target over tweenDuration_ItemPos using animCurve in scaled time. An
	/// inactive row cannot tween, so the target is kept in _updatedPosition and flagged with
	/// _invalidPosition.
	/// </summary>
	public Vector3 newPos
	{
		set
		{
			if (value == transform.localPosition)
			{
				_invalidPosition = false;
				if (null != _tweenPosition)
				{
					_tweenPosition.enabled = false;
				}
				return;
			}

			if (gameObject.activeSelf)
			{
				_tweenPosition = TweenPosition.Begin(gameObject, tweenDuration_ItemPos, value);
				_tweenPosition.ignoreTimeScale = false;
				_tweenPosition.animationCurve = animCurve;
			}
			else
			{
				_tweenPosition = GetComponent<TweenPosition>();
				if (null != _tweenPosition)
				{
					_tweenPosition.enabled = false;
				}
				_invalidPosition = true;
				_updatedPosition = value;
			}
		}
	}

	public bool openContent
	{
		get
		{
			return _openContent;
		}
		set
		{
			if (_openContent == value)
			{
				return;
			}
			// _openContent is set before Open runs, so contentHeight already reports the content's
			// height there.
			_openContent = value;
			_invalidBound = true;
			if (_openContent)
			{
				if (null == content)
				{
					// Content is created lazily, only on the first open after it was destroyed.
					content = Singleton<UIManager>.Instance.GetUI<UI_Quest>("Quest").CreateContent(this);
				}
				Open();
				Singleton<UIManager>.Instance.GetUI<UI_Quest>("Quest").SortList(this);
			}
			else
			{
				// Closing re-sorts before Close, except for forced closes.
				if (forceClose == false)
				{
					Singleton<UIManager>.Instance.GetUI<UI_Quest>("Quest").SortList(this);
				}
				Close();
			}
		}
	}

	private void Open()
	{
		// detail view icon 변경
		if (buttonDetailView_Open.activeSelf)
			buttonDetailView_Open.SetActive(false);

		if (buttonDetailView_Close.activeSelf == false)
			buttonDetailView_Close.SetActive(true);

		panel.clipping = UIDrawCall.Clipping.SoftClip;
		// The clip grows to the row height plus content height plus 19. For example, a row of 100
		// and content of 80 give a clip 199 high.
		panel.baseClipRegion = panel.baseClipRegion.SetW(height + contentHeight + 19f);

		// This offset shifts the clip down by (80 + 19 - 6) / 2 = 46.5 for the same example, so
		// the extra area lies below the row.
		panel.clipOffset = panel.clipOffset.SetY((contentHeight + 19.0f - 6.0f)* -0.5f);

		// The content root slides to -(contentHeight - 6), for example -74 for a content height of
		// 80. The 0.4 passed to Begin is replaced by tweenDuration_Content.
		_tweenPosition_Content = TweenPosition.Begin(objectContentRoot, 0.4f, new Vector3(0, -(contentHeight - 6.0f)));
		_tweenPosition_Content.from = objectContentRoot.transform.localPosition;
		_tweenPosition_Content.duration = tweenDuration_Content;
		_tweenPosition_Content.animationCurve = openCurve;

		// Begin can hand back the tween left by an earlier Close, whose finish callback would
		// destroy the newly created content; clearing the callback keeps the content alive.
		if (null != _tweenPosition_Content.onFinished)
		{
			_tweenPosition_Content.onFinished.Clear();
		}
		
		// Centers the content against the row: a row of 100 and content of 80 give an offset of
		// 10.
		float offsetHeight = Mathf.Abs(height - contentHeight) * 0.5f;
		content.transform.localPosition = new Vector3(0, offsetHeight);
	}

	private void Close()
	{
		// detail view icon 변경
		if (buttonDetailView_Open.activeSelf == false)
			buttonDetailView_Open.SetActive(true);

		if (buttonDetailView_Close.activeSelf)
			buttonDetailView_Close.SetActive(false);
		
		// content view 지우기
		if (forceClose == true)
		{
			DestroyContent();
			objectContentRoot.transform.localPosition = Vector3.zero;
			return;
		}

		_tweenPosition_Content = TweenPosition.Begin(objectContentRoot, 0.4f, Vector3.zero);
		_tweenPosition_Content.from = objectContentRoot.transform.localPosition;
		_tweenPosition_Content.duration = tweenDuration_Content;
		_tweenPosition_Content.animationCurve = closeCurve;
		// Content is destroyed only when the slide-out finishes. The scroll view is re-bounded
		// immediately, because contentHeight already reads zero.
		_tweenPosition_Content.SetOnFinished(
			delegate()
			{
				DestroyContent();
			});

		RestrictWithinBounds();
	}

	/// <summary>
	/// Restores an unclipped panel at plain row height; does nothing when there is no content.
	/// </summary>
	private void DestroyContent()
	{
		if (null == content)
			return;

		GameObject.Destroy(content.gameObject);
		content = null;
		panel.clipping = UIDrawCall.Clipping.None;
		panel.baseClipRegion = panel.baseClipRegion.SetW(height);
		panel.clipOffset = Vector2.zero;
	}

	/// <summary>
	/// Passing null only unbinds the previous record, without a refresh, as Release does.
	/// </summary>
	public void SetData(AchievementInfo data)
	{
		if (_achievementInfo != null)
			_achievementInfo.itemRenderer = null;
		_achievementInfo = data;
		if (null != _achievementInfo)
		{
			UpdateData();
		}
	}

	public void UpdateData()
	{
		if (_achievementInfo != null)
			_achievementInfo.itemRenderer = null;

		_achievementInfo = _achievementInfo.FindLastInfo();
		_achievementInfo.itemRenderer = this;
		
		labelQuestName.text = Singleton<GameDataManager>.Instance.textDataHandler.GetText(_achievementInfo.scriptData.nameID);
		
		// 색상 결정
		imageBackGround.color = UIConfig_List.GetBgColor(index);
		imageLeftBackGround.color = UIConfig_List.GetLeftBgColor(index);

		UpdateReward();
		UpdateProgress();

		// Open detail content is rebound to the refreshed record.
		if (null != content)
			content.SetData(_achievementInfo);
	}

	/// <summary>
	/// Ruby and scroll rewards use fixed icon names. Title rewards look up the title by reward_Val1
	/// and return null when it is not found. Other types return null.
	/// </summary>
	public Texture GetRewardIconTexture(EAchieveRewardType type)
	{
		switch (type)
		{
			case EAchieveRewardType.Ruby:
			{
				return Singleton<UIManager>.Instance.GetItemIconTexture("Global_Ruby", IconSize.S128x128);
			}

			case EAchieveRewardType.Scroll:
			{
				return Singleton<UIManager>.Instance.GetItemIconTexture("Scenario_Scroll", IconSize.S128x128);
			}

			case EAchieveRewardType.Title:
			{
				TitleData titleData = Singleton<GameDataManager>.Instance.titleDataHandler.GetData(_achievementInfo.scriptData.reward_Val1);
				if (titleData != null)
				{
					return Singleton<AchievementManager>.Instance.LoadPlayerTitleTxture(titleData.iconIndex);
				}
				return null;
			}
		}
		return null;
	}

	/// <summary>
	/// ImageCompleteBG follows reciveReward. The button checks, in order, done, then claimable,
	/// then progressing; a record in none of these states leaves the button unchanged.
	/// </summary>
	public void UpdateReward()
	{
		int curCount = _achievementInfo.scriptData.reward_Val1;
		ImageCompleteBG.SetActive(_achievementInfo.reciveReward);

		Texture icon = GetRewardIconTexture(_achievementInfo.scriptData.rewardType);

		if (_achievementInfo.IsDone)
		{
			_ReceiveButton.SetButtonInfo(UIReceiveButton.ButtonType.Complete, icon, curCount, string.Empty, false);
		}
		else if (_achievementInfo.IsReward)
		{
			_ReceiveButton.SetButtonInfo(UIReceiveButton.ButtonType.Receive, icon, curCount, string.Empty, true);
		}
		else if (_achievementInfo.IsProgressing)
		{
			UIReceiveButton.SetButtonProgressingState(curCount, icon, _achievementInfo, _ReceiveButton);
		}
	}

	/// <summary>
	/// A completed record shows a full bar and a fixed text. Otherwise, counted types show the
	/// ratio: 1500 of 2000 gives 0.75 and a label with group separators. The remaining types show
	/// an empty bar and another fixed text.
	/// </summary>
	public void UpdateProgress()
	{
		if (_achievementInfo.complete)
		{
			progressBar.value = 1f;
			labelProgress.text = Singleton<GameDataManager>.Instance.textDataHandler.GetText(17002);
		}
		else
		{
			if (IsProgressType())
			{
				progressBar.value = (float)_achievementInfo.curr / (float)_achievementInfo.max;
				labelProgress.text = string.Format("{0:n0} / {1:n0}", _achievementInfo.curr, _achievementInfo.max);
				return;
			}
			progressBar.value = 0.0f;
			labelProgress.text = Singleton<GameDataManager>.Instance.textDataHandler.GetText(17001);
		}
	}

	bool IsProgressType()
	{
		// Value and ValueMoreThan comparisons are not counted progress; every other type is.
		switch (_achievementInfo.scriptData.comparisonType)
		{
			case EAchieveComparisonType.Value:
			case EAchieveComparisonType.ValueMoreThan:
				return false;
		}
		return true;
	}


	public override void OnUpdateBound()
	{
		// While a row tween runs, its target y is used, so the list sees where the row is heading.
		float t = validPosition.y;        
		if( null != _tweenPosition && _tweenPosition.enabled )
		{
			t = _tweenPosition.to.y;
		}

		// Bound is left, top, right, bottom. For example, y 0 and height 100 give a top of 50 and
		// a bottom of -50, and an open content of 80 lowers the bottom to -130.
		_bound.x = base.transform.localPosition.x - width * 0.5f;
		_bound.y = t + height * 0.5f;
		_bound.z = base.transform.localPosition.x + width * 0.5f;
		_bound.w = t - height * 0.5f;
		if (openContent)
		{
			_bound.w -= contentHeight;
		}
	}

	/// <summary>
	/// Prepares the row for reuse: it unbinds the record, stops both tweens, and force-closes the
	/// row so the content is destroyed at once without a sort.
	/// </summary>
	public void Release()
	{
		SetData(null);
		if (null != _tweenPosition)
		{
			_tweenPosition.enabled = false;
		}

		if (null != _tweenPosition_Content)
		{
			_tweenPosition_Content.enabled = false;
		}

		_invalidPosition = false;
		forceClose = true;
		openContent = false;
	}

	public void RestrictWithinBounds()
	{
		// Acts only when the parent has a UIScrollView_Simple; it refreshes that view's bounds and
		// pulls the view back inside them.
		UIScrollView_Simple scrollView = transform.parent.GetComponent<UIScrollView_Simple>();
		if (null == scrollView)
			return;

		scrollView.InvalidateBounds();
		scrollView.RestrictWithinBounds(false);
	}

	public void ClearItemRenderer()
	{
		if (_achievementInfo == null)
			return;
		_achievementInfo.itemRenderer = null;
		_achievementInfo = null;
	}

	/// <summary>
	/// Claims the reward when it is claimable. When the task is in progress, it jumps by quickType
	/// instead; other cases do nothing.
	/// </summary>
	public void OnNotify_ReciveReward()
	{
		if (_achievementInfo.IsReward)
		{
			Singleton<AchievementManager>.Instance.Send_ReciveReward(_achievementInfo);
		}
		else if (_achievementInfo.IsProgressing)
		{
			switch (_achievementInfo.scriptData.quickType)
			{
				case EAchieveQuickType.Scenario:
					{
						OnNotify_MoveScenario();
					}
					break;

				case EAchieveQuickType.CastleDefense:
					{
						OnNotify_MoveCastleDefense();
					}
					break;

				case EAchieveQuickType.BossAttack:
					{
						OnNotify_MoveBossAttack();
					}
					break;

				case EAchieveQuickType.ShopGacha:
					{
						OnNotify_MoveShopGacha();
					}
					break;
			}
		}
	}

	/// <summary>
	/// Returns silently when the lobby UI is not found; otherwise it asks for the quest UI to be
	/// destroyed and then enters the target mode.
	/// </summary>
	private void OnNotify_MoveScenario()
	{
		UI_Lobby ui_lobby = Singleton<UIManager>.Instance.GetUI<UI_Lobby>();
		if (null == ui_lobby)
			return;

		DestroySelf();
		ui_lobby.OnClickScenarioEnter();
	}

	private void OnNotify_MoveCastleDefense()
	{
		if (Singleton<PlayDataManager>.Instance.isOpenDefCastleMode())
		{
			UI_Lobby ui_lobby = Singleton<UIManager>.Instance.GetUI<UI_Lobby>();
			if (null == ui_lobby)
				return;

			DestroySelf();
			ui_lobby.OnClickCastleDefenseEnter();
		}
		else
		{
            string message;
            message = Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage(1632);
			Singleton<UIManager>.Instance.AddInstantMessage(message, 0.0f);
		}
	}

	private void OnNotify_MoveBossAttack()
	{
		UI_Lobby ui_lobby = Singleton<UIManager>.Instance.GetUI<UI_Lobby>();
		if (null == ui_lobby)
			return;

		DestroySelf();
		ui_lobby.OnClickBossEnter();
	}

	private void OnNotify_MoveShopGacha()
	{
		if (Singleton<PlayDataManager>.Instance.IsOpenGacha())
		{
			UI_GlobalMenu ui_global = Singleton<UIManager>.Instance.GetUI<UI_GlobalMenu>();
			if (null == ui_global)
				return;

			DestroySelf();
			ui_global.gachaSimpleViewer.OnNotify_Gacha();
		}
		else
		{
            string message;
            message = Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage(1631);
			Singleton<UIManager>.Instance.AddInstantMessage(message, 0.0f);
		}
	}

	private void DestroySelf()
	{
		// Destroys the whole UI named "Quest", not just this row.
		Singleton<UIManager>.Instance.DestroyUI("Quest");
	}

	public void OnNotify_Ok()
	{
		// The request is keyed by the record's script id and is sent together with its expected
		// response opcode.
		cCG_ACHIEVEMENT_REWARD_REQ sendPacket = new cCG_ACHIEVEMENT_REWARD_REQ();
		sendPacket.achievementGuid = _achievementInfo.scriptData.id;
		Singleton<NetManager>.Instance.SendPacket(ePacketOpcode.CG_ACHIEVEMENT_REWARD_REQ, ePacketOpcode.GC_ACHIEVEMENT_REWARD_RES, sendPacket, true);
	}

	public void OnNotify_Cancel()
	{
		// 아무것도 안함.
	}

	/// <summary>
	/// A user toggle clears forceClose, so closing animates and re-sorts.
	/// </summary>
	public void OnNotify_Toggle()
	{
		forceClose = false;
		openContent = !openContent;

	}

	public float GetBottomPosY()
	{
		// Example: a row of 100 with open content of 80 gives -50 - 80 + 6 = -124.
		return (imageBackGround.height / -2.0f) - contentHeight + 6.0f;
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();

		// Unlinks the record so its itemRenderer does not point to a destroyed row.
		ClearItemRenderer();
	}
}
