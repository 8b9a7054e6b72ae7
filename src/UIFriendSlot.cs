/*
 * Fills one friend-list row from facebookFriendInfo: name, alternating row colors, the friend's
 * next stage, a send-gift button wired to the Friend UI, the gift cooldown and a portrait. The
 * portrait comes from a shared cache entry that may finish loading later. The slot therefore keeps
 * one subscription to that entry and drops it when the entry is replaced or the slot is destroyed.
 */
using UnityEngine;
using ProjectA;

public class UIFriendSlot : MonoBehaviour {
	public UITexture texturePortrait;
	public UILabel labelChapter;
	public UILabel labelFriendName;
	public UILabel labelRemainTime;
	public UIButton buttonSend;
	public UIButton buttonWait;
	public UISprite spriteCheckBg;
	public UISprite spriteBackGround;
	public UISprite spriteLeftBackGround;

	public cFacebookFriendInfo facebookFriendInfo;
	public cScenarioFriendInfo friendInfo;

	private PortraitCacheData _cacheData;

	public void UpdateFacebookFriendInfo(int index) {
		labelFriendName.text = facebookFriendInfo.nickname;

		spriteBackGround.color = UIConfig_List.GetBgColor(index);
		spriteLeftBackGround.color = UIConfig_List.GetLeftBgColor(index);

		int maxStageId = Singleton<GameDataManager>.Instance.ClientConstant.constantData.Scenario.StageCount;
		// Shows the stage after the friend's last cleared order number, capped at the stage count:
		// last 30 with 30 stages shows 30, not 31.
		int friendStageId = Mathf.Min(facebookFriendInfo.lastStageOrderNumber + 1, maxStageId);

		StageData stageData = Singleton<GameDataManager>.Instance.StageTable.GetStageData_OrderID(friendStageId);

		string stageName = string.Empty;
		if (stageData != null)
			stageName = stageData.name;

		this.labelChapter.text = Singleton<GameDataManager>.Instance.textDataHandler.GetText(113, friendStageId, stageName);
		UpdateFbFriendRemainTime();

		EventDelegate.Parameter param = new EventDelegate.Parameter(index);
		// The Friend UI's OnSendItemFb receives this row index and the send button as its two
		// parameters. Set replaces any earlier click handler.
		EventDelegate del = new EventDelegate(Singleton<UIManager>.Instance.GetUI("Friend"), "OnSendItemFb");
		del.parameters[0] = param;
		del.parameters[1] = new EventDelegate.Parameter(buttonSend);

		EventDelegate.Set(buttonSend.onClick, del);

		// A hero portrait is shown first and is replaced if the profile picture loads.
		texturePortrait.mainTexture = CastleDefenseUtil.LoadHeroPortrait(facebookFriendInfo.userPortraitGuid);

		// Unhooks from the previous cache entry, so a late load for an earlier friend cannot reach
		// this slot.
		if (_cacheData != null) {
			_cacheData.onLoadingComplete -= OnPortraitLoaded;
		}
		_cacheData = Singleton<NetDataManager>.Instance.AddPortrait(facebookFriendInfo.userIdx, facebookFriendInfo.profilePicture,false);
		if (_cacheData == null) {
			return;
		}

		if (null != _cacheData.texture) {
			OnPortraitLoaded(_cacheData);
		} else {
			// Removing before adding keeps a single subscription even if this runs again for the
			// same entry.
			_cacheData.onLoadingComplete -= OnPortraitLoaded;
			_cacheData.onLoadingComplete += OnPortraitLoaded;
		}
	}

	public void UpdateFbFriendRemainTime() {
		bool canSend = false;
		if (facebookFriendInfo.remainingSecsForSendingGift != 0) {
			// Cooldown left = server seconds minus time since the list arrived, floored at 0. For
			// example, 3600 with 600 s elapsed leaves 3000. A server value of 0 allows sending at
			// once.
			int remainTimeSec = Mathf.Max(0, facebookFriendInfo.remainingSecsForSendingGift - (int)(Time.realtimeSinceStartup - Singleton<NetDataManager>.Instance.Friend.lastFbFriendListReceivedTime));
			if (remainTimeSec != 0) {
				labelRemainTime.text = Util.GetHourMinFromSecs(remainTimeSec, Singleton<GameDataManager>.Instance.textDataHandler.GetText(2359));
				labelRemainTime.gameObject.SetActive(true);

				canSend = false;
			} else {
				canSend = true;
			}
		} else {
			canSend = true;
		}

		buttonSend.gameObject.SetActive(canSend);
		buttonWait.gameObject.SetActive(!canSend);

		// The wait button is display-only and stays disabled.
		buttonWait.isEnabled = false;
		buttonSend.isEnabled = canSend;
	}

	private void OnPortraitLoaded(PortraitCacheData cacheData) {
		if (null == texturePortrait)
			return;

		if (cacheData != null) {
			cacheData.onLoadingComplete -= OnPortraitLoaded;
			// After unsubscribing, a load for an entry this slot no longer shows is ignored.
			if (cacheData != _cacheData)
				return;
			texturePortrait.mainTexture = cacheData.texture;
		}

		if (null != texturePortrait.mainTexture)
			texturePortrait.gameObject.SetActive(true);
	}

	private void OnDestroy() {
		if (_cacheData != null) {
			_cacheData.onLoadingComplete -= OnPortraitLoaded;
		}
	}
}
