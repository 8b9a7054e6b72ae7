/*
 * Castle defense HUD that shows the wave number, an easing score and a gauge of progress through
 * the current wave's score range. Each frame the score updater moves toward the stage's UI score.
 * When the shown value changes, the label and gauge are refreshed, and reaching the wave's upper
 * bound advances to the next wave id. Each wave change reloads the league members recorded on that
 * wave number and places pooled indicators for those above the player's best, plus a marker for
 * the player's previous score. ScoreBall colliders entering the trigger add their score and play a
 * gauge effect.
 */
using UnityEngine;
using System.Collections.Generic;
using ProjectA;

public class UI_WaveScoremeter : UIBase
{
    #region field
    public GameObject prefabScoreUpFx;

    public GameObjectExtend prefabIndicator;
    public Transform IndicatorRoot;

    public UILabel labelWave;
    public UILabel labelScore;
    public UISprite imageGaugeBar;

    public GameObject objNoramlGauge;
    public GameObject objBestWaveGauge;

    public GameObject objectGaugePin;

    public Animation scoreAnimation;

    public GameObject objectMyScroe;

    public Renderer rendererGaugeEffect;
    public Material materialGaugeEffect;

    public UITweener scoreTween;


    /// <summary>
    /// _currWaveID is the wave data id. _waveNumber counts the waves shown and is 1 after Awake's
    /// first UpdateWave succeeds.
    /// </summary>
    private int _currWaveID = 0;
    private int _waveNumber = 0;

    private int _score = 0;
    /// <summary>
    /// Previous best score and wave from the network data. A previous score of 0 turns off both the
    /// best-score and the best-wave checks.
    /// </summary>
    private long _beforeScore = 0;
    private long _myBestScroe = 0;

    /// <summary>
    /// Score range of the current wave, filled by FindWaveScroeRange. The gauge maps _score between
    /// these bounds.
    /// </summary>
    private int _fromScroe = 0;
    private int _toScroe = 0;

    private DefWaveData _currentWaveData = null;
    private GameObject _scoreFx;

    public System.Action<int> OnChangeScoreListener;

    List<cDefLeagueMember> _currentWaveUserList = new List<cDefLeagueMember>();
    List<UICastleDefenseFriendScoreSlot> _currentWaveFriendSlotList = new List<UICastleDefenseFriendScoreSlot>();

    public GameObjectPoolManager poolManager;

    /// <summary>
    /// Each notice fires at most once per HUD instance.
    /// </summary>
    bool _bestWaveNoticed   = false;
    bool _bestScoreNoticed  = false;
    
    long _beforeWave = 1;
    long _myBestWave = 1;
    
    SequencialNumberUpdater _numberUpdater = new SequencialNumberUpdater();

    #endregion    

    #region property
    // output
    public UIPanel Panel { get;set; }
    public int score { get { return _score; } }

    /// <summary>
    /// Becomes true once the shown wave number reaches the previous best wave. For example, with a
    /// previous wave of 5 it holds on wave 5 and later, provided the previous score is above 0.
    /// </summary>
    public bool IsBestWave { get { return (0 < _beforeScore) &&(!(_waveNumber < _beforeWave)); } }
    /// <summary>
    /// Needs a score strictly above the previous one; an equal score does not count.
    /// </summary>
    public bool IsBestScore { get { return (0 < _beforeScore) && (_beforeScore < _score); } }
    #endregion

    public override void Awake()
    {
        Panel = GetComponent<UIPanel>();
        // Renderer.material gives this renderer its own material instance, so the alpha set in
        // UpdateGauge affects only this effect.
        materialGaugeEffect = rendererGaugeEffect.material;

        _beforeWave = Singleton<NetDataManager>.Instance.CastleDefense.wave;
        _beforeScore = Singleton<NetDataManager>.Instance.CastleDefense.score;

        _myBestWave = Singleton<NetDataManager>.Instance.CastleDefense.wave;
        _myBestScroe = Singleton<NetDataManager>.Instance.CastleDefense.score;      

        _numberUpdater.Init(0, 0);
        _numberUpdater.SetUpdateNumberRatio(4f);

        // UpdateWave runs first so the score range exists before UpdateScore compares against
        // _toScroe. The immediate update then draws the label and gauge before the first frame.
        UpdateWave(Singleton<StageManager>.Instance.GetCurrentWaveInfo().id);        
        UpdateScore(true);
        UpdateGauge();
    }

    void Update()
    {
        if (UpdateScore(false))
            UpdateGauge();
    }

    private bool UpdateScore(bool immediate)
    {
        // In the per-frame path this returns false when the updater reports no change, so the
        // gauge is not redrawn. An immediate call skips the check and uses the updater's current
        // value.
        if(false==immediate && false == _numberUpdater.Update(Singleton<StageManager>.Instance.GetUiScore()))
        {
            return false;
        }

        _score = _numberUpdater.GetValue();
        labelScore.text = _score.ToString("n0");

        // Advances at most one wave per call. A score that jumps past several bounds catches up
        // one wave at a time on later changes.
        if (_score >= _toScroe)
        {
            UpdateWave(_currWaveID + 1);
        }

        if (OnChangeScoreListener != null)
            OnChangeScoreListener(_score);

        if (false == _bestScoreNoticed && IsBestScore)
        {
            _bestScoreNoticed = true;
            Singleton<UIManager>.Instance.CreateUI<UI_CastleDefenseBestScore>("CastleDefenseBestScore", true, true, Singleton<UIManager>.Instance.topStageUIMoveablePanel.transform);
        }

        return true;
    }

    private void UpdateGauge()
    {
        // InverseLerp clamps to 0..1. For example, a range of 1000 to 2000 with a score of 1500
        // gives 0.5, a bar fill of 0.5 and a pin at the bar's centre shifted 13 left.
        float ratio = Mathf.InverseLerp(_fromScroe, _toScroe, _score);

        imageGaugeBar.fillAmount = (1.0f - ratio);

        // After a best wave, the effect object is turned on once with its tween restarted, and
        // from then on its alpha follows the ratio.
        if (_bestWaveNoticed)
        {
            if (rendererGaugeEffect.gameObject.activeSelf == false)
            {
                rendererGaugeEffect.gameObject.SetActive(true);
                scoreTween.ResetToBeginning();
                scoreTween.PlayForward();
            }

            materialGaugeEffect.SetFloat("_AlphaFactor", ratio);
        }

        Vector3 pos = objectGaugePin.transform.localPosition;
        pos.x = imageGaugeBar.width * ratio - imageGaugeBar.width * 0.5f;

        pos.x -= 13;

        objectGaugePin.transform.localPosition = pos;
    }

    public void UpdateWave(int nextWaveID)
    {
        // Does nothing when the id is already shown, so repeated calls at the bound do not bump
        // the wave number.
        if (_currentWaveData != null && _currentWaveData.id == nextWaveID)
            return;

        DefWaveData nextWaveData = Singleton<GameDataManager>.Instance.DefWaveDataHandler.GetData(nextWaveID);
        
        // An id with no wave data leaves the wave, range and indicators unchanged.
        if (nextWaveData == null)
        {
            return;
        }

        _waveNumber += 1;
        _currWaveID = nextWaveID;
        _currentWaveData = nextWaveData;

        labelWave.text = _waveNumber.ToString();

        
        // The member list and score range must be updated before UpdateLeagueMember places
        // indicators against them.
        InitLeagueUserList(_waveNumber);
        Singleton<GameDataManager>.Instance.FindWaveScroeRange(out _fromScroe, out _toScroe, _currWaveID);

        UpdateLeagueMember();
    }
    
    void CreateFriendIndicator(float location, cDefLeagueMember leagueMember)
    {
        GameObjectExtend newIndicator = poolManager.GetGameObject(prefabIndicator, true);

        newIndicator.transform.SetParent(IndicatorRoot);
        newIndicator.transform.localScale = Vector3.one;

        float posX = imageGaugeBar.width * location - imageGaugeBar.width * 0.5f;
        newIndicator.transform.localPosition = new Vector3(posX, 0f);

        // force activate
        newIndicator.gameObject.SetActive(false);
        newIndicator.gameObject.SetActive(true);

        UICastleDefenseFriendScoreSlot slot = newIndicator.gameObject.GetComponent<UICastleDefenseFriendScoreSlot>();
        
        slot.SetData(this, leagueMember);
        // Depth counts up by creation order in the current wave, starting at 1.
        slot.SetDepth(_currentWaveFriendSlotList.Count + 1);

        _currentWaveFriendSlotList.Add(slot);
    }

	public Vector2 GetGaugeEndPositionIncludeScoreBalls()
    {
        // Predicts where the gauge will reach once pending score balls are added, as a world
        // position. The x value is the bar's left edge plus the clamped ratio times its local
        // width, scaled by the UIManager's x scale. The y value stays at the bar's own y.
        float currentScore =
            Singleton<StageManager>.Instance.GetUiScore()
            + Singleton<StageManager>.Instance.GetScoreBallTotalScore();

        float location = Mathf.InverseLerp(_fromScroe, _toScroe, currentScore);

        float finalPos = Mathf.Clamp01(location);

        // Vector2(imagegaugebar의 pos.x + 
        // imagegaugebar의 local width값의 절반의 음수 + local에 finalpos곱해서.)
	return new Vector2(
		imageGaugeBar.transform.position.x + ((-imageGaugeBar.localSize.x / 2.0f) +
	        (imageGaugeBar.localSize.x * finalPos)) * Singleton<UIManager>.Instance.transform.localScale.x
		, imageGaugeBar.transform.position.y);
    }

    private void OnTriggerEnter(Collider other)
    {
        // Only ScoreBall-tagged colliders count. The ball is scored and destroyed, and any
        // previous score effect is replaced, so at most one exists.
        if (!other.tag.Equals("ScoreBall")) return;

		Singleton<StageManager>.Instance.ApplyAddScoreByObject(other.gameObject);
        Destroy(other.gameObject);

        if (_scoreFx)
            Destroy(_scoreFx);

        _scoreFx = GameObject.Instantiate(prefabScoreUpFx) as GameObject;

        _scoreFx.transform.parent = imageGaugeBar.transform;
        _scoreFx.transform.localScale = Vector3.one;
        // The effect is placed at the bar's left edge plus its width times (1 − fillAmount), which
        // is the width times the current ratio.
        _scoreFx.transform.localPosition = new Vector3(-imageGaugeBar.localSize.x / 2 + (imageGaugeBar.localSize.x * (1 - imageGaugeBar.fillAmount)), 0, 0);

        scoreAnimation.Play();
    }
    
    public void UpdateLeagueMember()
    {
        // The best is the larger of the stored best and the current score, so members the player
        // has already passed get no indicator.
        _myBestScroe = Singleton<NetDataManager>.Instance.CastleDefense.score;
        _myBestScroe = Mathf.Max((int)_myBestScroe, score);

        // Every indicator from the previous wave goes back to the pool before the list is rebuilt.
        for(int inx=0; inx < _currentWaveFriendSlotList.Count; ++inx)
        {
            var slot = _currentWaveFriendSlotList[inx];

            if (null == slot) continue;

            slot.RemoveEventListener();
            poolManager.ReturnPoolObject(slot.GetComponent<GameObjectExtend>());
        }

        _currentWaveFriendSlotList.Clear();

        for(int inx = 0; inx < _currentWaveUserList.Count; ++inx)
        {
            // Only members strictly above the best get an indicator, placed at their score's
            // position in the current range.
            if (_myBestScroe >= _currentWaveUserList[inx].score)
                continue;

            float location = Mathf.InverseLerp(_fromScroe, _toScroe, _currentWaveUserList[inx].score);

            CreateFriendIndicator(location, _currentWaveUserList[inx]);
        }

        if (false == _bestWaveNoticed && IsBestWave)
        {
            _bestWaveNoticed = true;
            objNoramlGauge.SetActive(false);
            objBestWaveGauge.SetActive(true);
        }

        // MyScroe
        bool imShowUp = (_waveNumber == _beforeWave) && (0 < _beforeScore);

        // The previous-score marker shows only on the wave number equal to the previous best wave,
        // and only when there was a previous score.
        if (objectMyScroe.activeSelf != imShowUp)
        {
            objectMyScroe.SetActive(imShowUp);
        }

        if (imShowUp == true)
        {
            float location = Mathf.InverseLerp(_fromScroe, _toScroe, _beforeScore);
            float posX = imageGaugeBar.width * location - imageGaugeBar.width * 0.5f;
            
            objectMyScroe.transform.localPosition = new Vector3(posX, 0f);
        }
    }

    public void InitLeagueUserList(int currentWave)
    {
        _currentWaveUserList.Clear();

        if (Singleton<NetDataManager>.Instance.CastleDefense.leagueMemberList.IsNullOrEmpty()) return;

        for(int inx=0; inx < Singleton<NetDataManager>.Instance.CastleDefense.leagueMemberList.Count; ++inx)
        {
            cDefLeagueMember leagueUser = Singleton<NetDataManager>.Instance.CastleDefense.leagueMemberList[inx];

            if (null == leagueUser) continue;
            // Matches the member's recorded wave to the wave number, which is a count and not the
            // wave id. Members at or above the best are kept, but UpdateLeagueMember later drops
            // the ones exactly equal to it.
            if (currentWave != leagueUser.wave) continue;
            if (_myBestScroe > leagueUser.score) continue;

            _currentWaveUserList.Add(leagueUser);
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Also destroys the DefWaveFeedback UI, skipping this when the UIManager singleton is
        // already gone.
        if (Singleton<UIManager>.IsExistInstance())
        {
            Singleton<UIManager>.Instance.DestroyUI("DefWaveFeedback");
        }
    }
}
