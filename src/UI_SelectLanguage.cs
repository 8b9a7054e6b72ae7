/*
 * Builds a grid of language buttons from the localize manager's language table and switches the
 * game language when one is picked. Awake reuses or clones the template button once per language
 * that is not hidden, and Start fills in each button's text and font. Picking the current language
 * just reapplies it and closes the popup. Picking another language stores the choice, then either
 * asks through a notice dialog or switches at once. The switch coroutine loads text data, applies
 * the language, swaps sprite atlases and shows a message box whose callback loads the title scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

/// <summary>
/// Holds the parts of one language button; the scene's template instance is used for the first
/// language and cloned for the rest.
/// </summary>
public class UISelectLanaguageButton : MonoBehaviour
{
    public UILabel		labelLanaguage;
    public UIButton		button;
    public UISprite		spriteFlag;
    public GameObject	selectObject;
    public GameObject	currentLanaguage;
}

public class UI_SelectLanguage : UIBase
{
    public UISelectLanaguageButton  langugeButton;
    public Vector2                  itemInterval;
    public int                      itemCountPerLine;
    public GameObject               groupChangeLanguage;
    public UILabel                  labelChangeLanguage;

    /// <summary>
    /// The two lists stay aligned by index: entry i of _labelList is the button for entry i of
    /// _validLanagugeDataList.
    /// </summary>
    private List<UISelectLanaguageButton>   _labelList          = new List<UISelectLanaguageButton>();
    private List<LanguageData>              _validLanagugeDataList = new List<LanguageData>();

    /// <summary>
    /// Pending choice kept between OnSelectLanguage and the dialog callback or coroutine that
    /// applies it.
    /// </summary>
    private int                             _prevLangId;
    private int                             _newLangId;
    private int                             _newLanguageIndex;


    public override void Awake()
    {
        base.Awake();

        int count = Singleton<LocalizeManager>.Instance.languageDataHandler.GetCount();
        for (int i = 0; i < count; ++i)
        {
            LanguageData data = Singleton<LocalizeManager>.Instance.languageDataHandler.GetLanguageDataByIndex(i);
            if (data.state == LanguageState.Hide)
            {
                continue;
            }

            // The first shown language uses the template itself, and later ones are clones laid
            // out in rows of itemCountPerLine. For example, with 4 per line and an interval of
            // (100, 80), the sixth language (Count 5) sits at column 5 % 4 = 1 and row 5 / 4 = 1,
            // which is offset (100, -80) from the template.
            UISelectLanaguageButton b = langugeButton;

            if (_validLanagugeDataList.Count != 0)
            {
                b = Instantiate(langugeButton) as UISelectLanaguageButton;
                b.transform.parent          = langugeButton.transform.parent;
                b.transform.localScale      = Vector3.one;
                b.transform.localEulerAngles = Vector3.zero;
                b.transform.localPosition   = langugeButton.transform.localPosition + new Vector3(_validLanagugeDataList.Count % itemCountPerLine * itemInterval.x, _validLanagugeDataList.Count / itemCountPerLine * -itemInterval.y);
            }

            b.selectObject.gameObject.SetActive(data.id == Singleton<LocalizeManager>.Instance.CurrentLanguage);
            b.spriteFlag.spriteName = string.Format("Flag_{0}", data.tag);

            UIButton localButton = b.button;
            // Disabled languages keep their slot in the grid and in both lists, but the flag is
            // greyed and the button and its collider are switched off so it cannot be clicked.
            if (data.state == LanguageState.Disabled)
            {
                b.spriteFlag.color = localButton.disabledColor;
                localButton.isEnabled = false;
                BoxCollider boxCollider = localButton.GetComponent<BoxCollider>();
                if (null != boxCollider)
                {
                    boxCollider.enabled = false;
                }
            }
            else
            {
                b.spriteFlag.color = localButton.defaultColor;
            }

            // The button's own label becomes the click parameter, so OnSelectLanguage can tell
            // which button was pressed by matching labels. This relies on the template's first
            // onClick entry having at least one parameter.
            localButton.onClick[0].parameters[0].obj = b.labelLanaguage;
            _labelList.Add(b);
            _validLanagugeDataList.Add(data);
        }
    }

    private void Start()
    {
        // Text and fonts are applied here, after Awake has built every button.
        int dataCount = _validLanagugeDataList.Count;
        for (int i = 0; i < dataCount; ++i)
        {
            SetLanguage(i);
        }
    }

    private void SetLanguage(int index)
    {
        LanguageData data = _validLanagugeDataList[index];
        _labelList[index].labelLanaguage.text = data.language;
        // Looks up the font data by the language's fontId, takes the font name for its tag and
        // resolves it through LocalizeManager, so each language name is drawn in its own font.
        _labelList[index].labelLanaguage.SetLocalizedFont(Singleton<LocalizeManager>.Instance.GetFont(Singleton<LocalizeManager>.Instance.FontDataHandler.GetData(data.fontId).GetFontName(data.tag)));
    }
    
    public void OnSelectLanguage(UILabel label)
    {
        int dataCount = _validLanagugeDataList.Count;
        for (int i = 0; i < dataCount; ++i)
        {
            // The pressed label is matched against each button's label to find the index of the
            // chosen language.
            if (label.Equals(_labelList[i].labelLanaguage))
            {
                if (_validLanagugeDataList[i].id == Singleton<LocalizeManager>.Instance.CurrentLanguage)
                {
                    SelectLanguage(i);
                    Singleton<UIManager>.Instance.DestroyUI("SelectLanguage");
                    return;
                }

                _prevLangId         = Singleton<LocalizeManager>.Instance.CurrentLanguage;
                _newLangId          = _validLanagugeDataList[i].id;
                _newLanguageIndex   = i;

                this.NotifyChangeGuide();
                break;
            }
        }
    }

    private void NotifyChangeGuide()
    {
        // If the notice dialog cannot be created, the change proceeds without asking. Otherwise
        // nothing happens until the dialog's apply event calls OnUserAcceptChangeLanguage.
        UI_NotifyLanguageChange ui = Singleton<UIManager>.Instance.CreateUI<UI_NotifyLanguageChange>("NotifyLanguageChange", false);
        if (null == ui)
        {
            StartCoroutine(ChangeDataByUser(_newLanguageIndex));
            return;
        }

        ui.Init(_newLangId);
        ui.applyListnener += OnUserAcceptChangeLanguage;
    }

    private void OnUserAcceptChangeLanguage()
    {
        StartCoroutine(this.ChangeDataByUser(_newLanguageIndex));
    }

    private System.Collections.IEnumerator ChangeDataByUser( int index )
    {
        Singleton<GameDataManager>.Instance.LoadTextDatas(_validLanagugeDataList[index].id);
        // groupChangeLanguage stays visible from here until one frame after the atlases are
        // swapped.
        groupChangeLanguage.SetActive(true);
        yield return null;
        yield return null;

        // 언어 세팅
        SelectLanguage(index);
        // UIAtlas 갱신
        this.UpdateAtlases();

        yield return null;
        groupChangeLanguage.SetActive(false);

        // 타이틀 화면으로 보낸다.
        Singleton<UIManager>.Instance.MessageBox(Singleton<GameDataManager>.Instance.textDataHandler.GetText(6114), this.gameObject, "GotoTitleScene", false);

        if (null != Benzene.Instance && Singleton<LocalizeManager>.IsExistInstance())
        {
            Benzene.Instance.Language = Singleton<LocalizeManager>.Instance.GetLanguageCode();
        }
    }

    private void GotoTitleScene( UI_MessageBox msgBox )
    {
        Singleton<SceneManager>.Instance.LoadSceneByName( Singleton<SceneManager>.Instance.settingVariable.titleSceneName );
        Singleton<UIManager>.Instance.DestroyUI("SelectLanguage");
    }

    private void UpdateAtlases()
    {
        // Each UISprite found in the scene is checked; a sprite whose atlas has a localized
        // version is switched to it, and the others are left as they are.
        UISprite[] sprites = FindObjectsOfType<UISprite>();
        for (int i = 0; i < sprites.Length; ++i)
        {
            UISprite sprite = sprites[i];
            UIAtlas localAtlas = Singleton<LocalizeManager>.Instance.GetLocalizedAtlas(sprite.atlasName, false);
            if ( null == localAtlas )
            {
                continue;
            }

            sprite.atlas = localAtlas;
        }
    }

    private void SelectLanguage(int index)
    {
        Singleton<LocalizeManager>.Instance.SetLanguage(_validLanagugeDataList[index].id);
    }

    /// <summary>
    /// Reapplies the language LocalizeManager currently reports and closes the popup without
    /// loading the title scene.
    /// </summary>
    public void OnClose()
    {
        // 이전 언어로 셋팅한다.
        Singleton<LocalizeManager>.Instance.SetLanguage(Singleton<LocalizeManager>.Instance.CurrentLanguage);
        Singleton<UIManager>.Instance.DestroyUI("SelectLanguage");
    }
}
