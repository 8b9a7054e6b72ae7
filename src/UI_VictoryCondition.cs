/*
 * Stage-start popup that shows the stage's clear condition and optional score goal while the
 * game's time scale is held at zero. Awake takes a time scale key and calls UpdateAppearance. That
 * method resolves the stage data, sets the title by stage type, loads a background by condition
 * type and fills the condition rows. OnClose runs once: it spawns a hide effect, calls
 * OnCloseEvent or else builds the in-game HUD, fades the panel out, sets the phase to WaitStart
 * and releases the key. The end of the fade destroys the UI, and OnDestroy releases the key if it
 * is still held.
 */
using UnityEngine;
using ProjectA;

public class UI_VictoryCondition : UIBase
{
    #region delegate
    public delegate void CompleteEvent();
    #endregion

    #region contstants
    #endregion

    #region field
    public float hideSpeed = 2.0f;

    private const float DistanceFromText = 145.0f;

    public Vector3 centerConditionPos;

    public UILabel labelCondition1;
    public UILabel labelCondition2;
    public UISprite spriteIcon;

    public GameObject conditionGroup0;
    public GameObject conditionGroup1;
    public GameObject conditionGroup2;
    public GameObject bottom;

    public UI_ImageNumFont numImageFontConditionCount;

    public UISprite spriteMultiple;

    public UITexture texConditionBack;

    public UILabel labelConditionTime;

    public string fxIconHideName;

    public string conditionIconSpriteName;

    public int condition2TextId;

    /// <summary>
    /// When set, OnClose calls this instead of creating the default in-game HUD.
    /// </summary>
    public CompleteEvent OnCloseEvent = null;    

    /// <summary>
    /// Guards OnClose so repeated close requests, from the button or the back key, run it only
    /// once.
    /// </summary>
    private bool _processed          = false;
    /// <summary>
    /// Key returned by SetTimeScale. A value of 0 is treated as no key held, and it is reset to 0
    /// after release so each key is released at most once.
    /// </summary>
    private int  _timerKey           = 0;

    public int _conditionGroupHeight = 170;
    public int _bottomHeight = 161;

    public UILabel labelTitleNormal;
    public UILabel labelTitleHard;
    public UILabel labelTitleBoss;
    public UILabel labelTitleBonus;

    /// <summary>
    /// Clear condition type of the shown stage as an int. It is -1 until UpdateAppearance reads it
    /// and later picks the hide effect letter.
    /// </summary>
    private int _clearCondition = -1;

    #endregion

    #region property
    #endregion

    #region mono
    public override void Awake()
    {
        base.Awake();
        // Pauses the game while the popup is open. It is paired with ReleaseTimeScale in OnClose
        // or OnDestroy.
        _timerKey = Singleton<TimeManager>.Instance.SetTimeScale(0.0f);

        UpdateAppearance();
    }
    #endregion

    #region public method

    public void UpdateAppearance()
    {
        StageData stageData = Singleton<StageManager>.Instance.currentStageData;
        {
            // A scene object named Stage with a StageSetup overrides the stage manager's current
            // stage by looking up its id, and the lookup result replaces it even if that result is
            // null.
            GameObject select = GameObject.Find("Stage");
            if (null != select)
            {
                StageSetup stageSetup = select.GetComponent<StageSetup>();
                if (null != stageSetup)
                {
                    stageData = Singleton<GameDataManager>.Instance.StageTable.GetStageData(stageSetup.stageId);
                }
            }
        }
        // Without stage data it only shows a message box, and the groups keep their authored
        // state.
        if (stageData == null)
        {
            Singleton<UIManager>.Instance.MessageBox("UI_VC: null! stageData!!", false);
            return;
        }

        _clearCondition = -1;

        // Group 0 is always shown. Groups 1 and 2 start hidden and are turned on only by the
        // condition and score checks below.
        conditionGroup0.SetActive(true);
        conditionGroup1.SetActive(false);
        conditionGroup2.SetActive(false);

        int conditionCount = 0;

        // Always 1 here. It is the row index inserted into text 368 for the score line.
        int text_formatNum = 1;
        SetStageType((StageType)stageData.stageType);

        _clearCondition = (int)(stageData.clearCondition);
        SetClearConditionBack((EStageClearConditionType)_clearCondition);

        // A text id of 0 means the stage has no condition text.
        if (0 != stageData.clearConditionTextID)
        {
            labelCondition1.text = Singleton<GameDataManager>.Instance.textDataHandler.GetText(stageData.clearConditionTextID);
        }
        else
        {
            labelCondition1.text = string.Empty;
        }
        numImageFontConditionCount.gameObject.SetActive(false);
        spriteIcon.gameObject.SetActive(false);
        SetClearCondition(stageData);

        conditionCount++;

        // A nonzero clear score adds the score row. Text 368 is formatted with the row index and
        // with the condition2TextId text holding the score in n0 format, for example 12345 as
        // 12,345.
        if (0 != stageData.clearScore)
        {
            labelCondition2.text = string.Format(Singleton<GameDataManager>.Instance.textDataHandler.GetText(368), text_formatNum, Singleton<GameDataManager>.Instance.textDataHandler.GetText(condition2TextId, stageData.clearScore.ToString("n0")));

            conditionGroup2.SetActive(true);

            conditionCount++;
        }

        // conditionCount ends as 1 or 2. The bottom block sits at y 50 with one row and moves down
        // to -120 when the score row is also shown.
        float positionY = 50.0f;

        if (conditionCount == 2)
        {
            positionY = -120.0f;
        }

        bottom.transform.localPosition = new Vector3(0, positionY, 0);
    }

    /// <summary>
    /// Hides all four titles and then shows exactly one. Any type other than Hard, Boss or Bonus
    /// uses the normal title.
    /// </summary>
    public void SetStageType(StageType stageType)
    {
        labelTitleNormal.gameObject.SetActive(false);
        labelTitleHard.gameObject.SetActive(false);
        labelTitleBoss.gameObject.SetActive(false);
        labelTitleBonus.gameObject.SetActive(false);
        switch (stageType)
        {
            case StageType.Hard:
                labelTitleHard.gameObject.SetActive(true);
                break;
            case StageType.Boss:
                labelTitleBoss.gameObject.SetActive(true);
                break;
            case StageType.Bonus:
                labelTitleBonus.gameObject.SetActive(true);
                break;
            default:
                labelTitleNormal.gameObject.SetActive(true);
                break;
        }
    }

    /// <summary>
    /// Hides every condition widget, then turns on the set for the condition type. None hides group
    /// 1. Time shows the icon and a time label. Any other type shows the icon, the digit-image
    /// count and the multiply sprite.
    /// </summary>
    public void SetClearCondition(StageData stageData)
    {
        int value = stageData.scenarioClearCount;
        labelConditionTime.gameObject.SetActive(false);
        numImageFontConditionCount.gameObject.SetActive(false);
        spriteIcon.gameObject.SetActive(false);
        spriteMultiple.gameObject.SetActive(false);

        if ((EStageClearConditionType)stageData.clearCondition == EStageClearConditionType.None)
        {
            conditionGroup1.SetActive(false);
            return;
        }
        else if ((EStageClearConditionType)stageData.clearCondition == EStageClearConditionType.Time)
        {
            spriteIcon.gameObject.SetActive(true);
            // The sprite name is the prefix plus the icon index padded to three digits, then _Img.
            // For example, index 2 gives prefix002_Img.
            spriteIcon.spriteName = string.Format("{0}{1:000}_Img", conditionIconSpriteName, Singleton<UIManager>.Instance.GetClearIconIndex((EStageClearConditionType)stageData.clearCondition));

            labelConditionTime.gameObject.SetActive(true);
            // scenarioClearCount is read as seconds, and multiplying by 10,000,000 turns it into
            // 100-ns ticks. So 95 shows as 01:35:00 in mm:ss:ff, and minutes wrap past an hour
            // because hours are not printed.
            System.DateTime dt = new System.DateTime(stageData.scenarioClearCount * 10000000L);
            labelConditionTime.text = dt.ToString("mm:ss:ff");

            conditionGroup1.SetActive(true);
        }
        else
        {
            numImageFontConditionCount.gameObject.SetActive(true);
            spriteIcon.gameObject.SetActive(true);
            spriteIcon.spriteName = string.Format("{0}{1:000}_Img", conditionIconSpriteName, Singleton<UIManager>.Instance.GetClearIconIndex((EStageClearConditionType)stageData.clearCondition));

            // The digits are built as child objects. The first child then becomes the anchor
            // container of the multiply sprite, so the sprite follows the number's placement.
            numImageFontConditionCount.CreateImageNumber(value, numImageFontConditionCount.transform, ESFormatType.Default);

            Transform firstDigit = numImageFontConditionCount.transform.GetChild(0);
            if (firstDigit != null)
            {
                UIAnchor anchor = spriteMultiple.GetComponent<UIAnchor>();
                if (anchor != null)
                {
                    anchor.container = firstDigit.gameObject;
                }
            }

            spriteMultiple.gameObject.SetActive(true);

            conditionGroup1.SetActive(true);
        }
    }

    public void SetClearConditionBack(EStageClearConditionType stageClearConditionType)
    {
        // The texture name is condition_back_ plus the enum's int value. For example, condition 2
        // loads condition_back_2 from the UI background folder.
        string bGTextureName = "condition_back_" + ((int)stageClearConditionType).ToString();
        var texture = Util.ResourceLoad<Texture>(Singleton<GameFramework>.Instance.GetResourceType(), "5.Textures/3.UI/BackGround/" + bGTextureName);
        texConditionBack.mainTexture = texture;
        texConditionBack.SetDirty();
    }

    public void OnClose()
    {
        if (_processed == true)
        {
            return;
        }

        _processed = true;

        // The effect is spawned before the HUD is built and the fade starts, so it plays while the
        // popup disappears.
        CreateHideIconFx();

        if (OnCloseEvent != null)
        {
            OnCloseEvent();
        }
        else
        {
            // Default path: builds the in-game HUD, using the wave scoremeter in castle defense
            // and the plain scoremeter otherwise, then initialises the soldier launcher and power
            // gauge.
            Singleton<UIManager>.Instance.CreateUI("SoldierLauncher", true, true);

            if (StageMode.CastleDefense == Singleton<StageManager>.Instance.stageMode)
            {
                Singleton<UIManager>.Instance.CreateUI("WaveScoremeter", true, true);
            }
            else
            {
                Singleton<UIManager>.Instance.CreateUI("Scoremeter", true, true);
            }

            Singleton<UIManager>.Instance.CreateUI("PauseButton", true, true);
            Singleton<UIManager>.Instance.CreateUI("ItemActive", true, true);

            Singleton<UIManager>.Instance.GetUI<UI_SoldierLauncher>("SoldierLauncher").Init();
            Singleton<UIManager>.Instance.GetUI<UI_PowerGauge3>("PowerGauge3").Init();
        }

        ReleseUIBase();

        // Fades the panel alpha from 1 to 0 at hideSpeed. CompleteHide destroys the UI when the
        // fade ends.
        Singleton<UIAlphaProcessor>.Instance.AddUI(GetComponent<UIPanel>(), 1.0f, 0.0f, hideSpeed, CompleteHide);

        Singleton<StageManager>.Instance.SetPhase(StagePhase.WaitStart);
        
        // Releasing here lets time run again as the stage enters WaitStart. Zeroing the key stops
        // OnDestroy from releasing it a second time.
        if (0 != _timerKey)
        {
            Singleton<TimeManager>.Instance.ReleaseTimeScale(_timerKey);
            _timerKey = 0;
        }
    }

    private void CompleteHide(UIRect rect, float finalAlpha)
    {
        Singleton<UIManager>.Instance.DestroyUI("VictoryCondition");
    }

    private void CreateHideIconFx()
    {
        // The effect name is fxIconHideName plus a letter from the icon index: 0 gives A, 1 gives
        // B, and so on.
        string fxIconHideNameComplete = fxIconHideName + ((char)(('A') + Singleton<UIManager>.Instance.GetClearIconIndex((EStageClearConditionType)_clearCondition)));

        var prefab = Util.ResourceLoad<GameObject>(Singleton<GameFramework>.Instance.GetResourceType(), "11.FX/1.Prefabs/4.UI", fxIconHideNameComplete);

        GameObject uieffect = GameObject.Instantiate(prefab) as GameObject;
        uieffect.transform.parent = this.transform;
        uieffect.transform.localScale = Vector3.one;
        uieffect.transform.localPosition = new Vector3(0, 0, 0);
        // The effect briefly takes this transform as parent for its position and scale, then is
        // detached so it is not destroyed along with the popup.
        uieffect.transform.parent = null;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        // Releases only a key that is still held, and skips the release when the TimeManager
        // singleton no longer exists.
        if (0 == _timerKey) return;
        if (false == Singleton<TimeManager>.IsExistInstance()) return;

        Singleton<TimeManager>.Instance.ReleaseTimeScale(_timerKey);
        _timerKey = 0;
    }

    /// <summary>
    /// The back button closes the popup the same way the close button does, and returns true.
    /// </summary>
    public override bool AndroidBackButton()
	{
        OnClose();
        return true;
	}
    #endregion
}
