/*
 * Builds a horizontal progress map inside a scroll view. It places one book marker per theme and
 * one marker per stage, with lines joining them, and stacks friend portraits above the stage each
 * friend last reached. Start runs MakeFriendProgressInfo as a coroutine, which clones the template
 * sprites under a generated root while advancing a single running x position, and yields a frame
 * every fifth theme. Every frame, Update shifts the background in step with the scroll position
 * and copies finished portrait downloads into their textures through two parallel lists. UpdateSns
 * discards the root and both lists and rebuilds when the component is enabled.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UI_ScenFriendProgressRanking : UIBase
{
	public UIScrollView uiScrollView;
	public GameObject scenBackground;
	public Transform transStageClearNum;
	public UISprite sprStageClearSlot;
	public UISprite sprStageCloseSlot;
	public UISprite sprMapStageClearLineSlot;
	public UISprite sprMapStageCloseLineSlot;
	public UISprite sprMapBookClearSlot;
	public UISprite sprMapBookCloseSlot;
	public UITexture texFriendUserPic;

	private bool _initData;
    private bool _refresh;
	private GameObject _objectRoot;
	/// <summary>
	/// Starting position of the first marker inside the root; every later marker is placed by
	/// advancing x from here.
	/// </summary>
	private float xOffset = 107;
	private float yOffset = -1088;
	/// <summary>
	/// Extra gap added after each line that joins two theme books.
	/// </summary>
	public float xThemeOffeset = 35;
	/// <summary>
	/// Parallel lists: the texture at index i shows the portrait cached at index i. They are filled
	/// together and cleared together.
	/// </summary>
	private List<UITexture> _portratitTextureList = new List<UITexture>();
	private List<PortraitCacheData> _portratitCacheDataList = new List<PortraitCacheData>();

	private void Start()
	{
		StartCoroutine(MakeFriendProgressInfo());
	}

	private void OnEnable()
	{
	}

	void Update()
	{
		if (uiScrollView != null)
		{
			float backgroundWidth = 0;
			// Background widths are summed every frame, so a change in the background textures is
			// picked up without a rebuild.
			UITexture[] scrollBackGround = scenBackground.GetComponentsInChildren<UITexture>();

			for (int i = 0; i < scrollBackGround.Length; ++i )
			{
				backgroundWidth += scrollBackGround[i].width;
			}

			FriendProgressBackgroundPos(backgroundWidth, uiScrollView.gameObject.transform.localPosition.x);
		}

		for (int i = 0; i < _portratitCacheDataList.Count; ++i )
		{
			PortraitCacheData curData = _portratitCacheDataList[i];
			UITexture curTex = _portratitTextureList[i];
			// A texture is copied only after its download has finished (loadingCoroutine null) and
			// only when it differs from what is shown, so each portrait is assigned once per
			// change.
			if ( curData != null
			  && null == curData.loadingCoroutine 
			  && curData.texture != curTex.mainTexture )
			{
				curTex.mainTexture = curData.texture;
			}
		}
	}

	void FriendProgressBackgroundPos(float backgroundWidth, float currentPos)
	{
		backgroundWidth -= 960;

		Bounds b = uiScrollView.bounds;
		// The background moves by the same fraction of its extra width as the scroll view has
		// moved. For example, with a summed width of 2960, a bounds width of 1680 and a scroll x
		// of -500, BGRate is 2000 × (-500 / 1000) = -1000.
		float BGRate = backgroundWidth * (currentPos/ (b.size.x - 680));

		if(scenBackground)
		{
			Vector3 bgLocalPos = scenBackground.transform.localPosition;

			// Skips the write when the background is already there, so the transform is not
			// changed every frame.
			if(!Mathf.Approximately(bgLocalPos.x, BGRate))
			{
				bgLocalPos.x = BGRate;
				scenBackground.gameObject.transform.localPosition = bgLocalPos;
			}
		}
	}

	private float MakeUIInterval(UISprite sprite)
	{
		if(sprite == null)
			return 0;

		// Markers advance x by half the template sprite's width, e.g. 40 for a width of 80; a
		// missing sprite adds nothing.
		return sprite.width/2f;
	}


	public void CreateThemeNumFont(int themeNum, Transform parent)
	{
		// Expects the first child of parent to carry a UILabel; the number is written as plain
		// digits.
		UILabel curThemeNum = parent.GetChild(0).gameObject.GetComponent<UILabel>();
		curThemeNum.text = themeNum.ToString();
	}


	private IEnumerator MakeFriendProgressInfo()
	{
		// The root is created only once per build; UpdateSns destroys it and nulls the field so
		// the next run makes a fresh one.
		if (null == _objectRoot)
		{
			_objectRoot = new GameObject();
			_objectRoot.name = "Root";
			_objectRoot.transform.SetParent(uiScrollView.transform);
			_objectRoot.transform.localScale = Vector3.one;
			_objectRoot.transform.localPosition = Vector3.zero;
		}

		ThemeDataHandler themeDataHandler = Singleton<GameDataManager>.Instance.ThemeTable;
		StageDataHandler stageDataHandler = Singleton<GameDataManager>.Instance.StageTable;
		ThemeUnlockData[] themeUnlockDataArray = Singleton<PlayDataManager>.Instance.GetThemeUnlockDataArray();

		Vector3 newPos = new Vector3(xOffset, yOffset, 0);

		for (int i = 0; i < themeUnlockDataArray.Length; ++i)
		{
			// Unlocked themes use the clear templates and locked ones the close templates; both
			// advance x the same way.
			if (themeUnlockDataArray[i].unlocked)
			{
				// A joining line is placed before every theme book except the first, so the map
				// starts with a book.
				if (i > 0)
				{
					GameObject newStageClearLineObject = Instantiate(sprMapStageClearLineSlot.gameObject);
					newStageClearLineObject.transform.parent = _objectRoot.transform;
					newStageClearLineObject.gameObject.transform.localPosition = newPos;
					newStageClearLineObject.gameObject.transform.localScale = Vector3.one;
					newStageClearLineObject.SetActive(true);
					newPos.x += MakeUIInterval(sprMapStageClearLineSlot);
					newPos.x += xThemeOffeset;
				}

				GameObject newMapBookClearObject = Instantiate(sprMapBookClearSlot.gameObject);
				newMapBookClearObject.transform.parent = _objectRoot.transform;
				newMapBookClearObject.gameObject.transform.localPosition = newPos;
				newMapBookClearObject.gameObject.transform.localScale = Vector3.one;
				newPos.x += MakeUIInterval(sprMapBookClearSlot);
				newMapBookClearObject.SetActive(true);
				CreateThemeNumFont(themeUnlockDataArray[i].themeID, newMapBookClearObject.transform);
			}
			else
			{
				if (i > 0)
				{
					GameObject newStageCloseLineObject = Instantiate(sprMapStageCloseLineSlot.gameObject);
					newStageCloseLineObject.transform.parent = _objectRoot.transform;
					newStageCloseLineObject.gameObject.transform.localPosition = newPos;
					newStageCloseLineObject.gameObject.transform.localScale = Vector3.one;
					newStageCloseLineObject.SetActive(true);
					newPos.x += MakeUIInterval(sprMapStageCloseLineSlot);
					newPos.x += xThemeOffeset;
				}

				GameObject newMapBookCloseObject = Instantiate(sprMapBookCloseSlot.gameObject);
				newMapBookCloseObject.transform.parent = _objectRoot.transform;
				newMapBookCloseObject.gameObject.transform.localPosition = newPos;
				newMapBookCloseObject.gameObject.transform.localScale = Vector3.one;
				newPos.x += MakeUIInterval(sprMapBookCloseSlot);
				newMapBookCloseObject.SetActive(true);
				CreateThemeNumFont(themeUnlockDataArray[i].themeID, newMapBookCloseObject.transform);
			}

			ThemeData themeData = themeDataHandler.GetThemeData(themeUnlockDataArray[i].themeID);			
            // With no theme data, only the book is placed and none of its stages.
            if (themeData != null)
			{
				for (int j = 0; j < themeData.stageArray.Length; ++j)
				{
					// Zero entries in stageArray are skipped without placing anything.
					if (themeData.stageArray[j] == 0)
						continue;

					float picXpos = 0;
					bool clearStageSlot = false;
                    // A stage counts as cleared only when it is unlocked and its cleared grade is
                    // above 0; otherwise the close line and slot are used.
                    if (Singleton<PlayDataManager>.Instance.IsUnlockedStage(themeData.stageArray[j]) &&
                        Singleton<PlayDataManager>.Instance.GetStageClearedGrade(themeData.stageArray[j]) > 0)
					{
						GameObject newStageClearObject = Instantiate(sprStageClearSlot.gameObject) as GameObject;
						GameObject newStageClearLineObject = Instantiate(sprMapStageClearLineSlot.gameObject) as GameObject;
                        StageData stageData = stageDataHandler.GetStageData(themeData.stageArray[j]);
                        if (stageData != null)
						{
                            CreateThemeNumFont(stageData.orderId, newStageClearObject.transform);
						}

						newStageClearLineObject.transform.parent = _objectRoot.transform;
						newStageClearLineObject.gameObject.transform.localPosition = newPos;
						newStageClearLineObject.gameObject.transform.localScale = Vector3.one;
						newPos.x += MakeUIInterval(sprMapStageClearLineSlot);
						newStageClearLineObject.SetActive(true);

						newStageClearObject.transform.parent = _objectRoot.transform;
						newStageClearObject.gameObject.transform.localPosition = newPos;
						newStageClearObject.gameObject.transform.localScale = Vector3.one;
						// picXpos records the stage slot's x so that friend portraits for this
						// stage line up above it.
						picXpos = newPos.x;
						newPos.x += MakeUIInterval(sprStageClearSlot);
						newStageClearObject.SetActive(true);

						clearStageSlot = true;
					}

					if (!clearStageSlot)
					{
						GameObject newStageCloseObject = Instantiate(sprStageCloseSlot.gameObject) as GameObject;
						GameObject newStageCloseLineObject = Instantiate(sprMapStageCloseLineSlot.gameObject) as GameObject;

						newStageCloseLineObject.transform.parent = _objectRoot.transform;
						newStageCloseLineObject.gameObject.transform.localPosition = newPos;
						newStageCloseLineObject.gameObject.transform.localScale = Vector3.one;
						newPos.x += MakeUIInterval(sprMapStageCloseLineSlot);
						newStageCloseLineObject.SetActive(true);

						newStageCloseObject.transform.parent = _objectRoot.transform;
						newStageCloseObject.gameObject.transform.localPosition = newPos;
						newStageCloseObject.gameObject.transform.localScale = Vector3.one;
						picXpos = newPos.x;
						newPos.x += MakeUIInterval(sprStageClearSlot);
						newStageCloseObject.SetActive(true);
					}


                    // Without a friend list response, the stage marker is still placed but no
                    // portraits are added.
                    if (Singleton<NetDataManager>.Instance.Friend.facebookFriendListRes == null)
						continue;

					cFacebookFriendInfo[] facebookFriendInfosExceptPlayer = Singleton<NetDataManager>.Instance.Friend.facebookFriendListRes.facebookFriendInfoList;

					float ySum = 0;
					float yStep = 10.0f;
					int depth = 0;
					for (int k = 0; k < facebookFriendInfosExceptPlayer.Length; ++k)
					{
						int lastScenarioStageGuid = FindLastStageGuid(facebookFriendInfosExceptPlayer[k]);
						// A friend is drawn at this stage when the stage returned by
						// FindLastStageGuid matches it.
						if (lastScenarioStageGuid == themeData.stageArray[j])
						{
							UITexture newTexFrinedUserPicBGFrm = Instantiate(texFriendUserPic);
							UITexture newTexFrinedUserPicFrm = Instantiate(texFriendUserPic);
							newTexFrinedUserPicFrm.width = 70;
							newTexFrinedUserPicFrm.height = 70;

							Vector3 pos = texFriendUserPic.transform.localPosition;
							pos.x = picXpos;
							// Each further friend on the same stage is raised by yStep: the first
							// sits at the template's y, the second 10 higher and the third 20
							// higher.
							pos.y += ySum;
							ySum += yStep;

							newTexFrinedUserPicBGFrm.transform.parent = _objectRoot.transform;
							newTexFrinedUserPicBGFrm.transform.localPosition = pos;
							newTexFrinedUserPicBGFrm.transform.localScale = Vector3.one;
							// depth grows by one per texture. The first friend's frame and picture
							// take the template depth +0 and +1, the next friend's +2 and +3, so
							// later friends are drawn over earlier ones.
							newTexFrinedUserPicBGFrm.depth = texFriendUserPic.depth + depth++;

							newTexFrinedUserPicFrm.transform.parent = (newTexFrinedUserPicBGFrm.transform);
							newTexFrinedUserPicFrm.transform.localPosition = Vector3.zero;
							newTexFrinedUserPicFrm.transform.localScale = Vector3.one;
							newTexFrinedUserPicFrm.depth = texFriendUserPic.depth + depth++;
							newTexFrinedUserPicFrm.gameObject.SetActive(true);
							newTexFrinedUserPicBGFrm.gameObject.SetActive(true);

							// The hero portrait is shown first and is replaced by the cached
							// texture when AddPortrait returns an entry. That texture may still be
							// loading, in which case Update fills it in once loadingCoroutine is
							// cleared.
							newTexFrinedUserPicFrm.mainTexture =
								CastleDefenseUtil.LoadHeroPortrait(facebookFriendInfosExceptPlayer[k].userPortraitGuid);

							PortraitCacheData portraitCacheData = Singleton<NetDataManager>.Instance.AddPortrait(
								facebookFriendInfosExceptPlayer[k].userIdx,
								facebookFriendInfosExceptPlayer[k].profilePicture,
								false);
							if (portraitCacheData != null)
							{
								newTexFrinedUserPicFrm.mainTexture = portraitCacheData.texture;
								_portratitCacheDataList.Add(portraitCacheData);
								_portratitTextureList.Add(newTexFrinedUserPicFrm);
							}
						}
					}
				}
			}

			// Yields one frame after themes 0, 5, 10 and so on, spreading the build of a long map
			// over several frames.
			if (0 == i % 5)
			{
				yield return null;
			}
		}
	}

	public int FindLastStageGuid(cFacebookFriendInfo friendInfo)
	{
		// Returns -1 when the friend has no unlocked stage list.
		if (friendInfo.unlockedStageInfoList.IsNullOrEmpty()) return -1;
 
	    int lastStageOrderId = int.MinValue;
	    StageData lastStageData = null;
	    for (int i = 0; i < friendInfo.unlockedStageInfoList.Length; ++i)
        {
			StageData curStageData = Singleton<GameDataManager>.Instance.StageTable.GetStageData(friendInfo.unlockedStageInfoList[i].stageGuid);
			// Only stages found in the stage table and scored above 0 compete, and the highest
			// orderId wins. For example, orderIds 3 (score 0), 5 (score 120) and 4 (score 50)
			// select the stage with orderId 5.
			if (curStageData != null && friendInfo.unlockedStageInfoList[i].highestScore > 0)
			{
                if (lastStageOrderId < (int)curStageData.orderId)
                {
                    lastStageOrderId = curStageData.orderId;
                    lastStageData = curStageData;
                }
			}
        }

        // If no stage qualified, the stage with orderId 1 is used, so such friends are drawn at
        // that stage; the result is -1 only when that stage is also missing.
        if (lastStageData == null)
        {
            lastStageData = Singleton<GameDataManager>.Instance.StageTable.GetStageData_OrderID(1);
            if (lastStageData == null)
                return -1;
        }

        return lastStageData.id;
	}


    public void UpdateSns()
    {
        // When enabled, the current map and portrait lists are discarded and rebuilt; otherwise
        // only _refresh is set.
        if (enabled)
        {
        	if (null != _objectRoot)
        	{
				Destroy(_objectRoot);
				_objectRoot = null;
				_portratitCacheDataList.Clear();
				_portratitTextureList.Clear();
        	}
            StartCoroutine(MakeFriendProgressInfo());
        }
        else
        {
            _refresh = true;
        }
    }

	enum UIFriendProgressType
	{
		MapBook,
		Stage,
		StageLine,
	};
}
