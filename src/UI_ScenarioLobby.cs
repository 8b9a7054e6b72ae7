/*
 * Runs the scenario lobby screen. It shows the current theme's star count, the player's total
 * score and friend rank, and up to four book-reward markers placed along a star gauge. It also
 * flies each newly earned star from its source to a target dummy. Awake reads the starting state
 * and deliberately holds back stars earned in the last play, so they can be added back one at a
 * time as each Bezier flight lands. Every landing goes through Notify_StarBezierFinishe. That
 * method raises the counters, restarts the gauge animation and refreshes the markers. It then
 * tells NoticeFlowManager the sequence is done, either at once, after a delay, or through the
 * defense-mode message coroutine. Theme changes cancel star flights in progress and rebuild the
 * gauge, while drag gestures and focus notifications page through or open stages on the bookshelf.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using ProjectA;

public class UI_ScenarioLobby : UIBase
{
    private const int FullStarCount = 3;

    public Vector3 starPosition = new Vector3(176, 474, -3f);

	public Transform starTargetDummy;					// 별 타겟 더미 트랜스폼

    /// <summary>
    /// Awake looks this name up with GameObject.Find, so an active object with this name that
    /// carries UI_BookShelf must exist when the lobby wakes.
    /// </summary>
    public string bookShelfName = "SelectStageObjects";

	public UILabel labelTotalScore;     // 전체 점수
    public UILabel labelAchievement;                            // 클리어 별 갯수
    public UILabel labelBookStarCount;                          // 책에서 모은 별의 카운트
    public UILabel labelRanking;                                // 순위
    public UILabel labelBookNumber;                             // 현재 구역 번호
    public UISprite spriteGaugeReward;                          // 전체 게이지
    public UISprite spriteGaugeRewardLight;                     // 전체 게이지 빛

    public GameObject PrefabGainedStarEffect;                   // 별 이펙트 프리팹

    public Transform StarEffectContainer;						// 획득한 별이 생성될 컨테이너

    public Queue<GameObject> starEffectQueue = new Queue<GameObject>();		// 대기중인 별 이펙트 목록
    /// <summary>
    /// Also divides the gauge curve time in UpdateStarGaugeUp, so one star's flight and the gauge
    /// rise it triggers last the same span.
    /// </summary>
    public float starEffectTime = 1f;							// 별 이펙트간 간격

    public float openStageDelay = 1f;						// 스테이지 창열기까지 대기 시간

    public float DefRewardMessageTime = 1.0f;      // 스타 모션 끝나고 방어 모드 별 출력 메시지 대기 시간
    /// <summary>
    /// Shared by the delayed NoticeFinishGainedStar call and by coDefRewardMessage.
    /// </summary>
    public float gainedStarFinishDelay = 1.4f;    // 스타 모션 끝나고 UI 알림까지 대기 시간

    public float scenarioLobbyCameraMoveHeight = 4400.0f;
    public float motionBlurCameraMoveHeight    = 700.0f;

    public TouchGesture touchGesture;

    public AnimationCurve animCurveGaugeUp;
    public Vector2 itemGuideStartPos;
    public UIBookRewardGroupData bookRewardData;

    /// <summary>
    /// Set by both reserve methods and cleared only by ReleseGainedStarEffect; Notify_ThemeChange
    /// reads it to decide whether star flights must be cancelled.
    /// </summary>
    bool playingStarEffect = false;

    /// <summary>
    /// Start point for UpdateStarGaugeUp. It is re-read from the sprite before each restart, so an
    /// interrupted rise continues from the fill currently on screen.
    /// </summary>
    float _starGaugeFillAmount = 0.0f;

    Vector3      rewardLightPos;
    ThemeDataHandler _themeTable;					     

    int   _themeID = -1;				// 스테이지 ID
    int   _StageOrderID = -1;           // orderid
    Coroutine _openStageCoroutine;
    Coroutine _defRewardInstantMessageCoroutine;

    UIBookRewardGroupData[] _bookRewardDataArray;

    /// <summary>
    /// Stars shown for the current theme. It starts below _finalCurrentStar by the stars still to
    /// fly in, and each landing raises it by one.
    /// </summary>
    int   _currentStar;					// 현재 Page 의 Star
    int   _maxStar;                     // 현재 Page 의 MaxStar

    int   _prevCurrentStar;				// 현재 Page 의 Star
    int   _finalCurrentStar;
    int   _startCurrentStar;
    /// <summary>
    /// Number of star flights that have been reserved but have not landed yet. Each landing lowers
    /// it by one, and a release resets it to zero.
    /// </summary>
    int _reserveStarCount = 0;
    /// <summary>
    /// Raised by every release. A GainedStarEffect coroutine compares it with the value it captured
    /// so it can tell that a release happened during its one-frame wait.
    /// </summary>
    int _starEffectGeneration = 0;

    ThemeData _currentThemeData;

    Coroutine _coroutineUpdateStarGaugeUp;

    public UI_BookShelf bookShelf { get; private set; }

    /// <summary>
    /// Scenario-wide star total shown in labelAchievement. It starts below the saved
    /// scenarioStarCount and climbs by one per landing until it reaches it.
    /// </summary>
    public int StartCount { get; set; }

    void Awake()
	{
        _themeTable       = Singleton<GameDataManager>.Instance.ThemeTable;

        GameObject bookShelfObject = GameObject.Find(bookShelfName);

        bookShelf = bookShelfObject.GetComponent<UI_BookShelf>();
        bookShelf.themeFoldListener += OnNotify_ThemeFold;

        // Stars gained on the stage just played are taken off the saved total. Example: best 1
        // before, grade 3 now, a saved total of 40, so the diff is 2 and StartCount is 38.
        int beginStarCount = Singleton<PlayDataManager>.Instance.ScenarioBeginStageBestClear;
        int stageCleardStarCount = Singleton<PlayDataManager>.Instance.GetStageClearedGrade(Singleton<PlayDataManager>.Instance.ScenarioBeginStageId);
        int beginThemeStarDiff = ProjectA.Util.MinusToZero(stageCleardStarCount - beginStarCount);
        StartCount = Singleton<PlayDataManager>.Instance.UserData.scenarioStarCount - beginThemeStarDiff;

        // Captured before any gauge update, because SetStarGaugeFillAmount places the light at
        // this base plus the fill width each time; reading it later would stack the offsets.
        rewardLightPos = spriteGaugeRewardLight.transform.localPosition;
        labelTotalScore.text = Singleton<PlayDataManager>.Instance.UserData.scenarioTotalScore.ToString("n0");
        SetMyRank();

        // These three subscriptions are the ones OnDestroy removes, except the drag handler, which
        // is left on touchGesture.
        Singleton<PlayDataManager>.Instance.ThemeChangeListener += Notify_ThemeChange;

		touchGesture.event_DragEnd += Process_DragEnd;

		Singleton<SnsConnectManager>.Instance.OnConnectedListner += SnsConnected;

        // Order matters here. The theme must be set before stars are counted, and InitAchieveItems
        // and the gauge both depend on _maxStar and _currentStar computed by
        // UpdateCurrentBookStar.
        InitCurrentTheme();
        UpdateCurrentBookStar();
        InitAchieveItems();

        UpdateStarGaugeImmediate();
    }
    void SetMyRank()
    {
        var friendRankList = Singleton<NetDataManager>.Instance.Friend.GetScenarioRankList();
        // Stays 1 when the player is not found in the friend rank list.
        int rank =1;
        for(int i=0 ; i<friendRankList.Count ; ++i)
        {
            if ( Singleton<PlayDataManager>.Instance.userIdx == friendRankList[i].userIdx)
            {
                rank = friendRankList[i].rank;
                break;
            }
        }

        TextDataHandler textDataHandler = Singleton<GameDataManager>.Instance.textDataHandler;
        // The text entry is a format string that receives the numeric rank and its localized rank
        // text.
        labelRanking.text = string.Format(textDataHandler.GetText(2322), rank, Singleton<LocalizeManager>.Instance.GetRankText(rank));
    }

    void InitCurrentTheme()
    {
        int themeId = Singleton<PlayDataManager>.Instance.ScenarioBeginStageId;

        // A nonzero begin stage means the player came back from a stage, so the lobby opens on the
        // theme that owns it. Otherwise it opens on the latest unlocked stage's theme, or on theme
        // 1 if nothing is unlocked.
        if ( themeId != 0 )
        {
            _currentThemeData = GetThemeDataByOwnedStageId(Singleton<PlayDataManager>.Instance.ScenarioBeginStageId);
            Singleton<PlayDataManager>.Instance.SetCurrentTheme(_currentThemeData.id);
        }
        else
        {
            if ( Singleton<PlayDataManager>.Instance.LatestUnlockedStage == null )
            {
                Singleton<PlayDataManager>.Instance.SetCurrentTheme(1);
                _currentThemeData = _themeTable.GetData(1);
            }
            else
            {
                _currentThemeData = GetThemeDataByOwnedStageId(Singleton<PlayDataManager>.Instance.LatestUnlockedStage.stageGuid);
                Singleton<PlayDataManager>.Instance.SetCurrentTheme(_currentThemeData.id);
            }
        }
        labelBookNumber.text = _currentThemeData.themeOrder.ToString();
    }

    public void UpdateAchieveItems()
    {
        InitAchieveItems();
    }



    void InitAchieveItems()
    {
        // The first call builds four slots. Slot 0 is the scene's own bookRewardData; the others
        // are clones of it made below.
        if(null == _bookRewardDataArray)
        {
            _bookRewardDataArray = new UIBookRewardGroupData[4];

            for(int i =0 ; i < _bookRewardDataArray.Length ; ++i)
            {
                _bookRewardDataArray[i] = null;
            }

            _bookRewardDataArray[0] = bookRewardData;
        }

        // On every call, slots 1 to 3 are reparented beside the template's group and hidden. Slot
        // 0 is not hidden here.
        for(int i = 1 ; i< _bookRewardDataArray.Length ;++i)
        {
            if(null == _bookRewardDataArray[i])
            {
                _bookRewardDataArray[i] = Instantiate(bookRewardData) as UIBookRewardGroupData;
            }
            _bookRewardDataArray[i].transform.parent = bookRewardData.achieveGroup.transform.parent;
            _bookRewardDataArray[i].achieveGroup.SetActive(false);
        }

        // Assumes the theme lists at most four reward ids, matching the four slots.
        for(int i = 0 ; i < _currentThemeData.bookRewardDataIdList.Count; ++i)
        {
            ScenarioBookRewardData scenarioBookRewardData = Singleton<GameDataManager>.Instance.ScenarioBookRewardDataHandler.GetData(_currentThemeData.bookRewardDataIdList[i]);

            // A reward id with no table entry leaves its slot as it already was.
            if( null == scenarioBookRewardData ) continue;

            _bookRewardDataArray[i].achieveGroup.SetActive(true);
            // Places the marker along the gauge at its star threshold. Example: gauge 600 wide,
            // threshold 15 of _maxStar 30, so the marker sits 300 right of itemGuideStartPos.x.
            _bookRewardDataArray[i].achieveGroup.transform.localPosition = new Vector3(itemGuideStartPos.x + spriteGaugeReward.width * ( (float)scenarioBookRewardData.condStarCount/ (float)_maxStar),itemGuideStartPos.y,0);
            _bookRewardDataArray[i].labelStarAchieveCount.text = scenarioBookRewardData.condStarCount.ToString();

             _bookRewardDataArray[i].dataId = scenarioBookRewardData.id;

            UIBookRewardGroupData.State state = (scenarioBookRewardData.condStarCount <= _currentStar) ? UIBookRewardGroupData.State.RewardAvailable : UIBookRewardGroupData.State.NotAvailable;


            // A reward whose id is already in the claimed list is shown as Complete, whatever the
            // star count.
            for(int j =0 ; j < Singleton<PlayDataManager>.Instance.UserData.scenarioBookRewardGuidList.Length; ++j)
            {
                if(Singleton<PlayDataManager>.Instance.UserData.scenarioBookRewardGuidList[j] == scenarioBookRewardData.id)
                {
                    state = UIBookRewardGroupData.State.Complete;
                    break;
                }
            }

            _bookRewardDataArray[i].textureItem.transform.localScale = Vector3.one;

            // Only a reward that is reached and still unclaimed can be clicked; OnClickRewardItem
            // relies on this collider state.
            if ( state == UIBookRewardGroupData.State.RewardAvailable )
            {
                _bookRewardDataArray[i].buttonCollider.enabled = true;
            }
            else
            {
                _bookRewardDataArray[i].buttonCollider.enabled = false;
            }

            _bookRewardDataArray[i].SetState(state);

            ItemData itemData = Singleton<GameDataManager>.Instance.itemDataHandler.GetData(scenarioBookRewardData.itemId);

            // Without item data the slot keeps whatever texture it had before.
            if( null == itemData ) continue;

            _bookRewardDataArray[i].textureItem.mainTexture = ProjectA.Util.ResourceLoad<Texture2D>(Singleton<GameFramework>.Instance.GetResourceType(), string.Format("{0}/128x128/{1}","5.Textures/3.UI/Icon" ,itemData.icon));
        }
        // Hides slots beyond the theme's reward count; the bound 4 matches the array length.
        for (int i = _currentThemeData.bookRewardDataIdList.Count; i < 4; ++i)
        {
            _bookRewardDataArray[i].achieveGroup.SetActive(false);
        }

    }
    //-----------------------------------------------------------------------------
    // 별 갯수 UI Update.
    //-----------------------------------------------------------------------------
    void UpdateCurrentBookStar()
    {
        if (_currentThemeData == null) return;

        _maxStar = 0;
        _currentStar = 0;


        for ( int i = 0; i < _currentThemeData.stageArray.Length; ++i )            
        {
            // Zero entries in stageArray are empty slots and count toward neither total.
            if ( _currentThemeData.stageArray[i] == 0 )
                continue;

            //스타 갯수 찾기.
            _currentStar += Singleton<PlayDataManager>.Instance.UserData.GetClearGrade(_currentThemeData.stageArray[i]); //플레이어 스테이지(PlayerStageData)
            //맥스는 별 갯수.
            ++_maxStar;
        }
        
        // The true total after all pending stars land; IsAllStarArrived compares against it.
        _finalCurrentStar = _currentStar;


        //획득할 별 갯수를 UI 올리기 전에 대기.
        int CurrentStarCount = 0;

        var multipleClearStageDataList = Singleton<PlayDataManager>.Instance.ScenarioPlayStageDataList;


        // For every stage played this session that belongs to this theme and set a new record, the
        // grade gain is a star that still has to fly in.
        for ( int i = 0; i < multipleClearStageDataList.Count; ++i )
        {
            if ( !_currentThemeData.HasStageID(multipleClearStageDataList[i].stageId) )
            {
                continue;
            }

           if ( !multipleClearStageDataList[i].IsNewRecord() )
                continue;
            
            CurrentStarCount += multipleClearStageDataList[i].clearRecordNew - multipleClearStageDataList[i].clearRecord;
        }

        


        // Example: 10 stages with grades summing to 20, and one stage raised from 1 to 3 this
        // session. That gives _currentStar 18, _finalCurrentStar 20, and _maxStar 30 after the
        // multiply below.
        _currentStar = _currentStar - CurrentStarCount;
        _startCurrentStar = _currentStar;

        // Up to this point _maxStar counted stages; three stars per stage gives the maximum.
        _maxStar *= 3;
        labelAchievement.text = StartCount.ToString();
        labelBookStarCount.text = string.Format("{0} / {1}", _currentStar, _maxStar);

        
       
    }


    /// <summary>
    /// 현재 별갯수와 전체 별갯수를 기준으로 게이지 업데이트.
    /// </summary>
    void UpdateStarGaugeImmediate()
    {
        float fillAmount = (float)_currentStar / (float)_maxStar;
        SetStarGaugeFillAmount(fillAmount);
        // Stores the ratio before clamping, as the base that the next UpdateStarGaugeUp starts
        // from.
        _starGaugeFillAmount = fillAmount;
        _prevCurrentStar = _currentStar;
    }

    void SetStarGaugeFillAmount(float fillAmount)
    {
        // The light follows the clamped value, so it never moves past the gauge's end.
        fillAmount = Mathf.Clamp(fillAmount, 0.0f, 1.0f);

        float width = 0;
        
        spriteGaugeReward.fillAmount = fillAmount;  // 게이지 업데이트!!

        width = spriteGaugeReward.width * fillAmount;

        // While the filled part is narrower than the light sprite, the light is cut to match.
        // Example: gauge 600 wide at fill 0.05 is 30 px, and a 60 px light gets fill 0.5.
        if (width < spriteGaugeRewardLight.width)
        {
            spriteGaugeRewardLight.fillAmount = width / spriteGaugeRewardLight.width;
        }
        else
        {
            spriteGaugeRewardLight.fillAmount = 1.0f;
        }

        // Keeps the light at the moving edge of the fill, measured from the position captured in
        // Awake.
        spriteGaugeRewardLight.transform.localPosition = new Vector3(rewardLightPos.x + width, rewardLightPos.y, rewardLightPos.z);
    }

    /// <summary>
    /// 별갯수 증가를 테스트 하기 위함.
    /// </summary>
    public void Test1(int currentStar, int maxStar)
    {
        // Shows an empty gauge at once, then animates it up to currentStar over _maxStar.
        _currentStar = 0;

        UpdateStarGaugeImmediate();

        _currentStar = currentStar;

        StartCoroutine(UpdateStarGaugeUp());
    }


    /// <summary>
    ///  별갯수 증가에 대해서 게이지 업 처리.
    /// </summary>
    /// <returns></returns>
    private IEnumerator UpdateStarGaugeUp()
    {
        float time = 0;

        float targetFillAmount = (float)_currentStar / (float)_maxStar;
        // Only the difference is animated, added on top of the fill the gauge held when the
        // coroutine started.
        float addFillAmount = targetFillAmount - _starGaugeFillAmount;
        float fillAmount = 0.0f;

        // Runs until the curve brings the scaled amount up to the full difference. A difference of
        // zero or less skips the loop entirely.
        while (addFillAmount > fillAmount)
        {
            
            fillAmount = addFillAmount * animCurveGaugeUp.Evaluate(time);
            // Min keeps a curve that overshoots 1 from going past the target.
            SetStarGaugeFillAmount(_starGaugeFillAmount + Mathf.Min(fillAmount, addFillAmount));

            // Normalizes time so curve time 0 to 1 lasts starEffectTime seconds.
            time += TimeManager.GetDeltaTime() / starEffectTime;

            yield return null;
        }

        yield return null;

        // Clearing the handle lets the next caller see that no rise is running.
        _coroutineUpdateStarGaugeUp = null;
    }

    //-----------------------------------------------------------------------------
    // Init
    //-----------------------------------------------------------------------------
    void Start()
    {
        // 버전이 다르면 재시작 유도..
        if(Singleton<GameFramework>.Instance.GetDirtyVersion() != 0)
        {
            // The message box calls OnRestartGame on the UIManager object when it is answered.
            Singleton<UIManager>.Instance.MessageBox(Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage(3), Singleton<UIManager>.Instance.gameObject, "OnRestartGame");
        }
    }
    public int CompareThemeOrder(ThemeData data1,ThemeData data2)
    {

        // Sorts themes by ascending themeOrder; usable as a Comparison for List.Sort.
        return data1.themeOrder.CompareTo(data2.themeOrder);
    }
    
    
    // bookshelf 에 index 요청
    public Transform GetMapSpot(int index)
    {
        return bookShelf.GetDummyIconTransform(index);
    }

    public ThemeData GetNextTheme(int themeId)
    {
        return bookShelf.GetNextTheme(themeId);
    }

    public void Refresh()
    {
        if ( bookShelf )
        {
            bookShelf.Refresh();
        }
    }
    //-----------------------------------------------------------------------------
    // 획득별 이펙트 즉시 삭제.
    //-----------------------------------------------------------------------------
    public void ReleseGainedStarEffect()
    {
        // Resets all pending star state so a new theme starts counting from zero reservations.
        starEffectQueue.Clear();
        playingStarEffect = false;
        this._reserveStarCount = 0;
        // Both names must match the method names used with Invoke.
        CancelInvoke("GainedStarEffect");
        CancelInvoke("IncreaseStarCount");
        // Bumping the generation makes coroutines that are still waiting exit before they spawn a
        // star.
        ++_starEffectGeneration;
        if (null != StarEffectContainer)
        {
            // Flights still in the air are unsubscribed and destroyed, so they never reach
            // Notify_StarBezierFinishe and never raise the counts.
            foreach (TweenBezier flyingStar in StarEffectContainer.GetComponentsInChildren<TweenBezier>())
            {
                flyingStar.OnFinishedEvent -= Notify_StarBezierFinishe;
                Destroy(flyingStar.gameObject);
            }
        }
    }

    //-----------------------------------------------------------------------------
    // 여러 개별별에 대해서 예약.
    //-----------------------------------------------------------------------------
    public void ReserveGainedStarEffect(GameObject starObject, System.Action<GameObject> notifyEffectEnd)
    {
        // Ignored entirely, with no counters touched, unless the theme owning the begin stage is
        // the one on screen.
        ThemeData themeData = GetThemeDataByOwnedStageId(Singleton<PlayDataManager>.Instance.ScenarioBeginStageId);

        if ( themeData.id != Singleton<PlayDataManager>.Instance.CurrentThemeID )
        {
            return;
        }

        playingStarEffect = true;

        // Counted on reservation, not at spawn, so coDefRewardMessage waits for this star even
        // during the coroutine's one-frame delay.
        _reserveStarCount++;
        StartCoroutine(GainedStarEffect(starObject, notifyEffectEnd));
    }

    public void ReserveGainedStarEffectMultiple(GameObject starObject, System.Action<GameObject> notifyEffectEnd,int stageId,int themeId)
    {
        // Unlike ReserveGainedStarEffect there is no theme check, and the star spawns in the same
        // call.
        playingStarEffect = true;

        _reserveStarCount++;
        
      
        GainedStarEffectNoCoroutine(starObject, notifyEffectEnd);
    }

    //-----------------------------------------------------------------------------
    // 별획득 이펙트 출력 즉시 출력.
    //-----------------------------------------------------------------------------
    public void GainedStarEffectNoCoroutine(GameObject target, System.Action<GameObject> notifyEffectEnd)
    {    

        if (null == PrefabGainedStarEffect) return;

        GameObject starEffect = Instantiate(PrefabGainedStarEffect) as GameObject;
        if (null == starEffect) return;

        Transform starTrans = starEffect.transform;
        starTrans.parent = StarEffectContainer;

        starTrans.localScale = Vector3.one;
        // NGUIMath.OverlayPosition puts the new star over the target object on screen, even though
        // the target may sit under another camera.
        NGUIMath.OverlayPosition(starTrans, target.transform);

        Vector3 localPos = starTrans.localPosition;
        // A fixed z of -3 puts every star on the same depth as the target path.
        localPos.z = -3.0f;
        starTrans.localPosition = localPos;

        Vector3 sideBotDir = new Vector3(0.2f, -0.8f);
        sideBotDir.Normalize();

        // The middle control point lies 30% of the way to the target, pushed by 40% of the
        // distance toward down-right. Example: start (0,0) and target (100,0) give about (39.7,
        // -38.8).
        float distance = Vector3.Distance(localPos, starTargetDummy.localPosition) * 0.4f;
        Vector3 center = (starTargetDummy.localPosition - localPos) * 0.3f;
        Vector3 bezierCenter = center + sideBotDir * distance;
        bezierCenter.z = -3.0f;

        Vector3 rendomPos = Vector3.zero;
        // Each axis of the real control point is drawn between plus and minus that point, so every
        // star takes a different curve.
        rendomPos.x = Random.Range(-bezierCenter.x, bezierCenter.x);
        rendomPos.y = Random.Range(-bezierCenter.y, bezierCenter.y);
        rendomPos.z = Random.Range(-bezierCenter.z, bezierCenter.z);

        TweenBezier bezier = starEffect.GetComponent<TweenBezier>();
        bezier.OnFinishedEvent += Notify_StarBezierFinishe;
        // Three points make a quadratic path: start, random bend, target dummy.
        bezier.pList.Add(localPos);
        bezier.pList.Add(rendomPos);
        bezier.pList.Add(starTargetDummy.localPosition);
        bezier.duration = starEffectTime;
        bezier.Play();
    }

    //-----------------------------------------------------------------------------
    /// <summary>
    /// 별획득 이펙트 출력
    /// </summary>
    /// <param name="target">타겟</param>
    /// <param name="notifyEffectEnd">이펙트 종료시 실행되는 대리자함수</param>
    /// <returns></returns>
    //-----------------------------------------------------------------------------
    public IEnumerator GainedStarEffect(GameObject target, System.Action<GameObject> notifyEffectEnd)
    {
        // Captures the generation before yielding. If a release happens during the one-frame wait,
        // the star is never spawned.
        int generation = _starEffectGeneration;
        yield return null;

        if (generation != _starEffectGeneration) yield break;

        if (null == PrefabGainedStarEffect) yield break;

        GameObject starEffect = Instantiate(PrefabGainedStarEffect) as GameObject;
        if (null == starEffect) yield break;

        Transform starTrans = starEffect.transform;
        starTrans.parent = StarEffectContainer;

        starTrans.localScale = Vector3.one;
        NGUIMath.OverlayPosition(starTrans, target.transform);

        Vector3 localPos = starTrans.localPosition;
        localPos.z = -3.0f;
        starTrans.localPosition = localPos;

        Vector3 sideBotDir = new Vector3(0.2f, -0.8f);
        sideBotDir.Normalize();

        float distance = Vector3.Distance(localPos, starTargetDummy.localPosition) * 0.4f;
        Vector3 center = (starTargetDummy.localPosition - localPos) * 0.3f;
        Vector3 bezierCenter = center + sideBotDir * distance;
        bezierCenter.z = -3.0f;

        Vector3 rendomPos = Vector3.zero;
        rendomPos.x = Random.Range(-bezierCenter.x, bezierCenter.x);
        rendomPos.y = Random.Range(-bezierCenter.y, bezierCenter.y);
        rendomPos.z = Random.Range(-bezierCenter.z, bezierCenter.z);

        TweenBezier bezier = starEffect.GetComponent<TweenBezier>();
        bezier.OnFinishedEvent += Notify_StarBezierFinishe;
        bezier.pList.Add(localPos);
        bezier.pList.Add(rendomPos);
        bezier.pList.Add(starTargetDummy.localPosition);
        bezier.duration = starEffectTime;
        // Added after the counting handler, so the caller's callback runs once this star has been
        // counted.
        bezier.OnFinishedEvent += (finished) => { if (null != notifyEffectEnd) notifyEffectEnd(target); };
        bezier.Play();
    }
    private void IncreaseStarCount()
    {
        // Raises the total by one but never above the saved scenarioStarCount.
        StartCount = Mathf.Clamp(StartCount + 1, StartCount, Singleton<PlayDataManager>.Instance.UserData.scenarioStarCount);
        _prevCurrentStar = _currentStar;
        ++_currentStar;

        // Each landing stops the running rise and restarts it from the sprite's current fill, so
        // quick landings chain without jumps.
        if (null != _coroutineUpdateStarGaugeUp)
        {
            StopCoroutine(_coroutineUpdateStarGaugeUp);
        }

        _starGaugeFillAmount = spriteGaugeReward.fillAmount;
        _coroutineUpdateStarGaugeUp = this.StartCoroutine(UpdateStarGaugeUp());

		labelBookStarCount.text = string.Format( "{0} / {1}", _currentStar, _maxStar);

        // Re-evaluates the markers, so a reward unlocks the moment its threshold is crossed.
        UpdateAchieveItems();
    }

    public int GetCurrentStarCount()
    {
        return _currentStar;
    }
    public int GetFinalStarCount()
    {
        return _finalCurrentStar;
    }

    //-----------------------------------------------------------------------------
    // 모든 별이 도착했는지 검사.
    //-----------------------------------------------------------------------------
    public bool IsAllStarArrived()
    {
        // Becomes true once landings have raised _currentStar to the total computed in
        // UpdateCurrentBookStar.
        return _finalCurrentStar == _currentStar;
    }
    void UpdateTotalStarCount()
    {
        // Does nothing when the shown total already equals the saved one; otherwise it snaps to it
        // and restarts the gauge rise.
        if ( StartCount == Singleton<PlayDataManager>.Instance.UserData.scenarioStarCount)
            return;

        StartCount = Singleton<PlayDataManager>.Instance.UserData.scenarioStarCount;
        labelAchievement.text = StartCount.ToString();
        labelBookStarCount.text = string.Format("{0} / {1}", _currentStar, _maxStar);

        if (null != _coroutineUpdateStarGaugeUp)
        {
            StopCoroutine(_coroutineUpdateStarGaugeUp);
        }

        _starGaugeFillAmount = spriteGaugeReward.fillAmount;
        _coroutineUpdateStarGaugeUp = this.StartCoroutine(UpdateStarGaugeUp());
    }

    //-----------------------------------------------------------------------------
    // 중간에 끼어드는 데이터의 예외처리.
    //-----------------------------------------------------------------------------
    public void UpdateStarCount()
    {
        // Uses "n0" group separators, unlike the plain ToString used in Awake.
        labelAchievement.text = StartCount.ToString("n0");
    }


    //-----------------------------------------------------------------------------
    // 별획득 이펙트 월드와 NGUI 좌표를 맞추기 때문에, 이벤트에서 별을 숨기고 끝난 후 삭제 시킨다.
    //-----------------------------------------------------------------------------
    public void Notify_StarBezierFinishe(GameObject target)
    {
        // Counting happens before the reservation is released, so by the time _reserveStarCount
        // reaches zero the last star has already been counted.
        IncreaseStarCount();
        this._reserveStarCount--;

        UpdateStarCount();
		

        // When the shown total reaches the saved one, the finish is reported here, unless defense
        // mode is open, in which case coDefRewardMessage reports it.
        if ( StartCount == Singleton<PlayDataManager>.Instance.UserData.scenarioStarCount)
        {
            UpdateTotalStarCount();

            if(!Singleton<CastleDefenseManager>.Instance.isDefModeOpen())
                Singleton<NoticeFlowManager>.Instance.NoticeFinished(NoticeType.GainedStar);
        }

        


        // In defense mode every landing drops an item icon, but only one message coroutine runs at
        // a time.
        if( Singleton<CastleDefenseManager>.Instance.isDefModeOpen() )
        {
            createDropItem();

            // 횟득 성 별에서.... 아이템 얻었을 때.. 메시지 띄우기  UIInstantMessage 사용  <- 특정 UI 에 좌표가 없다... 좌표는 강제로(?)

            if ( null == _defRewardInstantMessageCoroutine )
            {
                _defRewardInstantMessageCoroutine = StartCoroutine(coDefRewardMessage());
            }
        }

        // With no message coroutine and no pending stars, the finish notice goes out after
        // gainedStarFinishDelay, unless it was already sent above when the totals matched.
        if (null == _defRewardInstantMessageCoroutine && 0 >= _reserveStarCount && StartCount != Singleton<PlayDataManager>.Instance.UserData.scenarioStarCount)
        {
            Invoke("NoticeFinishGainedStar", gainedStarFinishDelay);
        }
    }

    //-----------------------------------------------------------------------------
    // 별획득 연출 종료 Notify
    //-----------------------------------------------------------------------------
    void NoticeFinishGainedStar()
    {   
        // Invoked by name from Notify_StarBezierFinishe; the string there must match.
        Singleton<NoticeFlowManager>.Instance.NoticeFinished(NoticeType.GainedStar);       
    }

    IEnumerator coDefRewardMessage()
    {
        // Waits until every reserved star has landed before counting down the delay.
        while ( 0 < _reserveStarCount )
        {
            yield return null;
        }

        yield return new WaitForSeconds(gainedStarFinishDelay);

        StageData stageData = Singleton<GameDataManager>.Instance.StageTable.GetData(Singleton<PlayDataManager>.Instance.ScenarioBeginStageId);

        if( null != stageData)
        {
            if( null != stageData.starDefItemArray)
            {
                // A message is shown only when the begin stage lists a nonzero first defense item.
                if( 0 !=  stageData.starDefItemArray[0] ) 
                {
                    Singleton<UIManager>.Instance.AddInstantMessage(Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage(1316), DefRewardMessageTime);
                    yield return new WaitForSeconds(DefRewardMessageTime);


                }
            }
        }
        
        // Always reports the finish, with or without a message. Clearing the handle afterwards
        // lets a later landing start a new coroutine.
        Singleton<NoticeFlowManager>.Instance.NoticeFinished(NoticeType.GainedStar);

        _defRewardInstantMessageCoroutine = null;
    }    

    bool createDropItem()
    {
        StageData stageData = Singleton<GameDataManager>.Instance.StageTable.GetData(Singleton<PlayDataManager>.Instance.ScenarioBeginStageId);

        if (null != stageData.starDefItemArray)
        {
            if (0 != stageData.starDefItemArray[0])
            {
                // The drop appears at the star target, in the star container.
                UI_DropItem drop = Singleton<UIManager>.Instance.CreateUI<UI_DropItem>("DropItem", true, false, null, true);
                drop.transform.parent = this.StarEffectContainer;
                drop.transform.localPosition = this.starTargetDummy.localPosition;
                // The sprite is cleared first, so a missing item leaves it blank instead of
                // showing a stale icon.
                drop.SetSpriteName(0, string.Empty);
                ItemData itemData = Singleton<GameDataManager>.Instance.itemDataHandler.GetData(stageData.starDefItemArray[0]);
                if (null != itemData)
                {
                    drop.SetSpriteName(0, itemData.icon);
                }

                return true;
            }

        }

        return false;
    }

    public void Notify_ThemeChange()
    {
        // Flights still in the air belong to the old theme and are discarded rather than counted.
        if (playingStarEffect)
        {
            ReleseGainedStarEffect();
        }

        _currentThemeData = _themeTable.GetThemeData(Singleton<PlayDataManager>.Instance.CurrentThemeID);
        labelBookNumber.text = _currentThemeData.themeOrder.ToString();

        // Same sequence as in Awake: count stars, place markers, then set the gauge without
        // animation.
        UpdateCurrentBookStar();
        InitAchieveItems();
        UpdateStarGaugeImmediate();
    }

    public ThemeData GetThemeDataByOwnedStageId(int stageId)
    {
        // Without a bookshelf, falls back to the first theme in the table.
        if (null == bookShelf)
        {
            return Singleton<GameDataManager>.Instance.ThemeTable.GetThemeDataByIndex(0);
        }

		return bookShelf.GetThemeDataByOwnedStageId( stageId);
    }

	private string GetThemeStarComplete(ThemeData themeData)
    {
		int stageCount = 0;
		int starCount = 0;

        for (int i = 0; i < themeData.stageArray.Length; ++i)
        {
            if (0 == themeData.stageArray[i])
                continue;

            starCount += Singleton<PlayDataManager>.Instance.UserData.GetClearGrade(themeData.stageArray[i]);
			stageCount++;
        }


		// Three stars per nonzero stage. Example: 7 stars over 4 stages gives "7/12".
		return string.Format("{0}/{1}",starCount,stageCount * 3);
    }

	/// <summary>
	/// 게이지용 별 연산
	/// </summary>
	/// <returns>The star ratio.</returns>
	/// <param name="themeData">Theme data.</param>
	private float GetStarRatio(ThemeData themeData)
	{		
		int stageCount = 0;
		int starCount = 0;
		
		for (int i = 0; i < themeData.stageArray.Length; ++i)
		{
			if (0 == themeData.stageArray[i])
				continue;
			
			starCount += Singleton<PlayDataManager>.Instance.UserData.GetClearGrade(themeData.stageArray[i]);
			stageCount++;
		}

		// Returns exactly 1 when every star is earned. This also covers a theme with no stages,
		// where 0 equals 0, so there is no division by zero.
		if(starCount == stageCount*3)
		{
			return 1;
		}
		else
		{
			return (float)starCount / (float)(stageCount*3);
		}
			
	}

    void OnEnable()
    {
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        // Checked first, so teardown only unsubscribes from managers that still exist.
        if ( Singleton<PlayDataManager>.IsExistInstance()  )
        {
            Singleton<PlayDataManager>.Instance.ThemeChangeListener -= Notify_ThemeChange;
        }

        if( Singleton<SnsConnectManager>.IsExistInstance() )
        {
            Singleton<SnsConnectManager>.Instance.OnConnectedListner -= SnsConnected;
        }

        ReleseGainedStarEffect();
        CancelInvoke("UpdateUserCleardStartCount");

        if (null != Singleton<UIManager>.Instance)
        {
            Singleton<UIManager>.Instance.DestroyUI("ThemeSealed");
        }

        if (null != bookShelf)
        {
            bookShelf.themeFoldListener -= OnNotify_ThemeFold;
        }
    }

    public void Process_DragEnd()
    {
		if (Singleton<UIManager>.Instance.IsPickingUIAlways())
		{
			return;
		}

		// Drags are ignored while UI picking is active, when the drag angle is invalid, or while
		// the bookshelf refuses touch.
		if (touchGesture.IsValidDragAngle() == false)
	    {
			return;
	    }



        if ( !bookShelf._touchEnable )
        {
            return;
        }

	    // Left moves to the next theme and right to the previous one; any other direction does
	    // nothing.
	    switch (touchGesture.dragDir)
	    {
	        case TouchDragDir.Left:
	            bookShelf.OnThemeNext(false, true);
	            break;

	        case TouchDragDir.Right:
	            bookShelf.OnThemePrev(false);
			    break;
	    }
    }
    public bool isStarEffectPlay()
    {
        return playingStarEffect;
    }
    //-----------------------------------------------------------------------------
    // 시나리오 랭킹
    //-----------------------------------------------------------------------------
    public void OnScenarioRanking()
    {
        Singleton<UIManager>.Instance.CreateUI("ScenarioRanking",false,true);
    }
	void onRequestSnsConnectUIClose( bool isConnect )
	{
		// The friend ranking opens only when the callback reports false.
		if ( isConnect == false ) 
		{
			createFriendRanking();
		}
	}


	void createFriendRanking()
	{
        // Global pages are cleared before the ranking page is created.
        Singleton<UIManager>.Instance.DestroyGlobalPages();
		Singleton<UIManager>.Instance.CreateUI("FriendRanking",false,true);
	}

    public void OnNotify_OpenLatestStage()
    {
        if ( null == bookShelf )
        {
            return;
        }

        // _themeID is 1-based, while bookshelf indices start at 0.
        int themeIndex = _themeID - 1;

        // When FocusOnMove returns false and the shelf already shows that index, the stage is
        // opened here; otherwise the focus callback opens it. Any earlier open attempt is stopped
        // first.
        if (!bookShelf.FocusOnMove(themeIndex, OnNotify_FocusMoveFinished) && bookShelf._themeIndex == themeIndex)
        {
            if (null != _openStageCoroutine)
            {
                StopCoroutine(_openStageCoroutine);
                _openStageCoroutine = null;
            }
            
			_openStageCoroutine = StartCoroutine(OpenLatestStage());
        }
    }
    

    //-----------------------------------------------------------------------------
    // 키포라인 애니
    //-----------------------------------------------------------------------------
    public void OnNotify_FocusMoveFinished()
    {
        // Skipped while a scenario entry is already reserved.
        if ( Singleton<PlayDataManager>.Instance.ReserveScenarionEnter )
        {
            return;
        }

        // Started only when no open attempt is running, so a direct open and a callback never run
        // two coroutines.
        if (null == _openStageCoroutine)
        {
            _openStageCoroutine = StartCoroutine(OpenLatestStage());
        }
    }

    //-----------------------------------------------------------------------------
    // 멀티 스테이지 클리어 기준 OrderID 스테이지 열기
    //-----------------------------------------------------------------------------
    IEnumerator OpenLatestStage()
    {
        StageData stageData =  Singleton<GameDataManager>.Instance.StageTable.GetStageData_OrderID(_StageOrderID);
        
        if (null == stageData)
        {
            yield break;
        }
        // Polls every 0.1 s until the StageEnter UI exists or the pin is selected. A theme fold
        // stops it early.
        while (true)
        {
            if (null != Singleton<UIManager>.Instance.GetUI("StageEnter")) // -- 스테이지 창 열림 검사.
            {
                yield break;
            }
            
			if (bookShelf.SelectPin(stageData.id)) // -- 스테이지 선택 됨.
            {
                yield break;
            }

            yield return new WaitForSeconds(0.1f); 
        }
    }

    //-----------------------------------------------------------------------------
    // 키 포지션 이동 스킵.
    //-----------------------------------------------------------------------------
    void OnNotify_ThemeFold()
    {
        // Folding the theme cancels any pending stage open.
        if (null != _openStageCoroutine) 
        {
            StopCoroutine(_openStageCoroutine);
            _openStageCoroutine = null;
        }
    }




    //-----------------------------------------------------------------------------
    // SNS 연동 Notify
    //-----------------------------------------------------------------------------
    void SnsConnected()
    {
        
    }

    //-----------------------------------------------------------------------------
    // 선택 스테이지 하이라이트 표시.
    // UI_ScenarioPlayer Destroy
    // 스테이지 플레이결과 보기 버튼 이벤트.
    //-----------------------------------------------------------------------------
    public void OnShowPlayedScenario()
    {
        // Any existing ScenarioPlayer is destroyed first, so only one instance sits under the top
        // non-static UI.
        Singleton<UIManager>.Instance.DestroyUI("ScenarioPlayer");
        Singleton<UIManager>.Instance.CreateUI("ScenarioPlayer", true, true,Singleton<UIManager>.Instance.topNonStaticUI.transform, true);

        // 모션블러 카메라 활성화.
        Singleton<UIManager>.Instance.uiCameraMotionBlur.gameObject.SetActive(true);
        
        // 시나리오 로비 방향카메라 이동.
        Singleton<UIManager>.Instance.MoveScenarioLobbyCamera(scenarioLobbyCameraMoveHeight);

        // 모션블러 처리가 시작되도록 UI Panel Alpha 애니 처리.
        MotionBlur motionBlur = Singleton<UIManager>.Instance.uiCameraMotionBlur.GetComponent<MotionBlur>();
        if (null != motionBlur) motionBlur.enabled = false;

        UIPanel currentUIPanel = this.GetComponent<UIPanel>();
        // Removes this object's earlier alpha entry before adding the new fade, so two fades never
        // act on the panel at once.
        Singleton<UIAlphaProcessor>.Instance.Remove(this.gameObject);
        Singleton<UIAlphaProcessor>.Instance.AddUI(currentUIPanel, 1.0f, 0.0f, 2.0f, null);
    }

    /// <summary>
    /// 보상받기.
    /// </summary>
    /// <param name="rewardData"></param>
    public void OnClickRewardItem(UIBookRewardGroupData rewardData)
    {
        bool canReward = true;
        int rewardOrder = 0;
        
        // A reward id already in the claimed list cannot be claimed again.
        for (int i = 0; i < Singleton<PlayDataManager>.Instance.UserData.scenarioBookRewardGuidList.Length; ++i)
        {
                   if (Singleton<PlayDataManager>.Instance.UserData.scenarioBookRewardGuidList[i] == rewardData.dataId)
                   {
                       canReward = false;
                       break;
                   }
        }

        if(canReward)
        {

            // 상태 바꾸기.
            // 보상패킷 날리기.
            // UI 처리.
            for(int i =0 ; i< _bookRewardDataArray.Length ; ++i)
            {
                var item =_bookRewardDataArray[i];

                if(item.dataId == rewardData.dataId)
                {
                    rewardOrder = i + 1;
                    break;
                }
            }

            // ui값 변경
            if (_bookRewardDataArray[rewardOrder - 1].buttonCollider.enabled == false)
                return;
            
            // The slot is shown as claimed right away, before the server answers.
            _bookRewardDataArray[rewardOrder - 1].buttonCollider.enabled = false;
            _bookRewardDataArray[rewardOrder - 1].SetState(UIBookRewardGroupData.State.Complete);
            _bookRewardDataArray[rewardOrder - 1].textureItem.transform.localScale = Vector3.one;

            cCG_SCENARIO_GET_REWARD_BY_CLEARING_RESULT_MARK_REQ packet = new cCG_SCENARIO_GET_REWARD_BY_CLEARING_RESULT_MARK_REQ();

            packet.themeGuid = _currentThemeData.id;
            packet.rewardOrderNumber = rewardOrder;

            // Sends the theme id and the 1-based order, and records the requested reward's data id
            // on the scenario net data.
            Singleton<NetManager>.Instance.SendPacket(ePacketOpcode.CG_SCENARIO_GET_REWARD_BY_CLEARING_RESULT_MARK_REQ, ePacketOpcode.GC_SCENARIO_GET_REWARD_BY_CLEARING_RESULT_MARK_RES, packet, false);
            Singleton<NetDataManager>.Instance.Scenario.reqRewardDataId = rewardData.dataId;
        }
    }

    //-----------------------------------------------------------------------------
    // 랭킹 정보 갱신.
    //-----------------------------------------------------------------------------
    public void UpdateRank()
    {
        // Re-reads the friend rank list and rewrites the rank label.
        SetMyRank();
    }
}
