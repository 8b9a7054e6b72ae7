/*
 * Tracks the current language id and loads localized fonts, atlases and rank texts. Awake builds
 * CSV-backed handlers for languages, UI texture paths and fonts, starts from English, then
 * CheckLanguage either reads the saved choice from a config file or picks one from the system
 * language and saves it. SetLanguage and the load path both go through LanguageChanged, which
 * refreshes the cached language row and reloads scenario data. The language tag selects font
 * names, size adjustments and atlas folders. The build sync methods at the end have empty bodies.
 */
using UnityEngine;
using ProjectA;
using System.Collections;
using System.Collections.Generic;
using System.IO;

public class LocalizeManager : Singleton<LocalizeManager>
{
    /// <summary>
    /// Each value is used as a text id for GameDataManager's textDataHandler in GetRankText.
    /// </summary>
    public enum EnglishRankType
    {
        First  = 6108,
        Second = 6109,
        Third  = 6110,
        Others = 6111,
    }

    public static readonly string FontDataPath = "/Localize/FontData";
    private static readonly string commonPath = "Assets/ProjectA/Resources/";

    public int CurrentLanguage { get; private set; }

    private const string LanguageFileName = "Langauge.cfg";
    public const int LanguageKoreaId = 1;
    public const int LanguageEnglishId = 2;
    /// <summary>
    /// English (2) is the starting language and the fallback when the system language has no usable
    /// mapping.
    /// </summary>
    public const int DefaultLanguageId = LanguageEnglishId;

    public System.Action<bool> LanguageChangeListener;

    /// <summary>
    /// Cache for both GetLanguageTag overloads and GetLanguageCode; SetLanguage clears it. Because
    /// of this, after GetLanguageTag(id) the parameterless overload keeps returning that id's tag
    /// until the cache is cleared.
    /// </summary>
    private LanguageData _languageData;
    private bool _languageLoaded;
    /// <summary>
    /// Row at index 0 of the language table; when the current language is this one, atlas names get
    /// no language suffix.
    /// </summary>
    private LanguageData _baseLangData = null;

    /// <summary>
    /// Row for CurrentLanguage used by the font and atlas lookups; LanguageChanged refreshes it.
    /// </summary>
    private LanguageData _currentLangData = null;
    /// <summary>
    /// Set only in LoadLanguage. When no saved file existed it stays 0, so IsLanguageChanged
    /// reports true for any language with a nonzero id.
    /// </summary>
    private int _firstLoadedLangId;

    private Stack<string> _msgStack = new Stack<string>();

    public LanguageDataHandler languageDataHandler { get; private set; }
    public UITexturePathDataHandler uiTexturePathDataHandler { get; private set; }
    public GenericDataHandler<FontData> FontDataHandler { get; private set; }

    int tagLength = 3;

    protected override void Awake()
    {
        base.Awake();
        languageDataHandler = new LanguageDataHandler(EDataType.CSV, "7.GameDatas/Localize/LanguageData");
        uiTexturePathDataHandler = new UITexturePathDataHandler(EDataType.CSV, "7.GameDatas/Localize/UITexturePathData");
        FontDataHandler = new GenericDataHandler<FontData>(EDataType.CSV, "7.GameDatas" + FontDataPath, true);

        // DEFAULT 영어
        CurrentLanguage = DefaultLanguageId;
        _baseLangData = Instance.languageDataHandler.GetLanguageDataByIndex(0);
        _currentLangData = Instance.languageDataHandler.GetLanguageData(DefaultLanguageId);
        // May replace the English default with the saved or system language.
        CheckLanguage();
    }

    /// <summary>
    /// LanguageChanged runs only when the id actually differs. The tag cache is still cleared, the
    /// file rewritten and listeners told whether it changed. When it did change,
    /// ScenarioDataManager is loaded twice: once inside LanguageChanged and once below.
    /// </summary>
    public void SetLanguage(int language)
    {
        bool isChangedLanguage = (language != CurrentLanguage);
        CurrentLanguage = language;
        if (isChangedLanguage)
        {
            LanguageChanged();
        }
        
        _languageData = null;
        _languageLoaded = true;
        SaveLanguage();

        if (LanguageChangeListener != null) LanguageChangeListener(isChangedLanguage);

        if (Singleton<ScenarioDataManager>.IsExistInstance())
        {
            Singleton<ScenarioDataManager>.Instance.Load();
        }

        TimeUtil.OnNotify_ChangeLocalize();
    }

    public Font GetFont(string fontName)
    {
        return ProjectA.Util.ResourceLoad<Font>(ProjectA.ResourceType.Anything, string.Format("{0}/{1}", "1.Prefabs/10.Fonts", fontName));
    }

    /// <summary>
    /// Returns null with fontAdjustSize 0 when no FontData exists for the id; otherwise the font
    /// name and size adjustment both depend on the current language tag.
    /// </summary>
    public Font GetLocalizedFont(int fontId, out int fontAdjustSize)
    {
        if (_currentLangData == null)
            _currentLangData = languageDataHandler.GetLanguageData(CurrentLanguage);

        FontData data = FontDataHandler.GetData(fontId);
        if (data != null)
        {
            fontAdjustSize = data.GetAdjustSize(_currentLangData.tag);
            return ProjectA.Util.ResourceLoad<Font>(ProjectA.ResourceType.Anything, string.Format("{0}/{1}", "1.Prefabs/10.Fonts", data.GetFontName(_currentLangData.tag)));
        }

        fontAdjustSize = 0;
        return null;
    }

    /// <summary>
    /// Returns true in both branches; on first run the chosen language is written out at once, so
    /// later starts take the load path.
    /// </summary>
    public bool CheckLanguage()
    {
        string fullPath = Util.GetSaveFilePath(LanguageFileName);
        if (!File.Exists(fullPath))
        {                    
            CurrentLanguage = GetLanguageBySystemLanguage();
            LanguageChanged();
            _languageLoaded = true;
            SaveLanguage();
        }
        else
        {
            LoadLanguage();
        }

        return true;
    }

    /// <summary>
    /// Japanese is mapped to the English entry. A lookup result of -1, or any other system
    /// language, falls back to the default.
    /// </summary>
    public int GetLanguageBySystemLanguage()
    {
        int languageId = -1;
        switch (Application.systemLanguage)
        {
            case SystemLanguage.Japanese:
            case SystemLanguage.English:
                languageId = languageDataHandler.GetLanguageIdBySystemLanguage(SystemLanguage.English);
                break;
            case SystemLanguage.Korean:
                languageId = languageDataHandler.GetLanguageIdBySystemLanguage(SystemLanguage.Korean);
                break;
            default:
                languageId = DefaultLanguageId;
                break;
        }

        if (languageId == -1)
        {
            languageId = DefaultLanguageId;
        }

        return languageId;
    }

    void MessageBox()
    {
        if (_msgStack.Count == 0) return;
        Singleton<UIManager>.Instance.MessageBox(_msgStack.Pop(), false);
    }


    public string GetLanguageTag()
    {
        if(_languageData == null) _languageData = languageDataHandler.GetLanguageData(CurrentLanguage);

        return _languageData.tag;
    }

    /// <summary>
    /// Re-fetches only when the requested id differs from the cached row.
    /// </summary>
    public string GetLanguageTag(int languageId)
    {
        if (_languageData == null || languageId != _languageData.id)
            _languageData = languageDataHandler.GetLanguageData(languageId);

        return _languageData.tag;
    }

    public string GetLanguageCode()
    {
        if (_languageData == null)
            _languageData = languageDataHandler.GetLanguageData(CurrentLanguage);

        return _languageData.code;
    }

    public bool IsLanguageLoaded()
    {
        return _languageLoaded;
    }

    /// <summary>
    /// True only for the Korean id, 1.
    /// </summary>
    public bool IsDevelopLanguage()
    {
        return (CurrentLanguage == LanguageKoreaId);
    }

    public string GetBaseLanguageTag()
    {
        return _baseLangData.tag;
    }

    /// <summary>
    /// Strips the text after the last underscore, then builds the path 12.UIAtlas/tag/name, adding
    /// _tag unless the current language is the base one. Example: "Shop_01" with tag T gives
    /// 12.UIAtlas/T/Shop in the base language and 12.UIAtlas/T/Shop_T otherwise. A name without an
    /// underscore is used whole.
    /// </summary>
    public UIAtlas GetLocalizedAtlas(string atlasName, bool loadFromResources = false)
    {
        if (string.IsNullOrEmpty(atlasName)) return null;

        string normalName = atlasName;
        if (atlasName.Contains("_"))
        {
            int subLen = atlasName.LastIndexOf('_');
            normalName = normalName.Substring(0, subLen);
        }

        if (_currentLangData == null)
        {
            _currentLangData = languageDataHandler.GetLanguageData(CurrentLanguage);
            if (_currentLangData == null)
            {
                Singleton<UIManager>.Instance.MessageBox("Load Language Failed! Id: " + CurrentLanguage, false);
                return null;
            }
        }

        string normalLangTag = string.Format("_{0}", _currentLangData.tag);
        
        if (_baseLangData.id == _currentLangData.id)
        {
            normalLangTag = string.Empty;
        }

        string atlasPath = string.Empty;
        if (normalLangTag.Length == 0)
        {
            atlasPath = string.Format("{0}/{1}/{2}", "12.UIAtlas", _currentLangData.tag, normalName);
        }
        else
        {
            atlasPath = string.Format("{0}/{1}/{2}{3}",
                "12.UIAtlas",
                _currentLangData.tag,
                normalName,
                normalLangTag
                );           
        }

        GameObject atlasPrefab = null;
        UIAtlas atlas = null;

        if (loadFromResources)
        {
            atlas = ProjectA.Util.ResourceLoad<UIAtlas>(ProjectA.ResourceType.Resource, atlasPath);
            atlasPrefab = atlas.gameObject;
        }
        else
        {            
            // Uses GameFramework's resource type when that singleton exists, otherwise Anything,
            // and reads UIAtlas off the loaded prefab.
            if (Singleton<GameFramework>.IsExistInstance())
            {
                atlasPrefab = ProjectA.Util.ResourceLoad<GameObject>(Singleton<GameFramework>.Instance.GetResourceType(), atlasPath);
            }
            else
            {
                atlasPrefab = ProjectA.Util.ResourceLoad<GameObject>(ProjectA.ResourceType.Anything, atlasPath);
            }
        }
        
        if (null != atlasPrefab)
        {
            atlas = atlasPrefab.GetComponent<UIAtlas>();
         }
        atlasPrefab = null;

        if (null == atlas)
        {
            return null;
        }

        return atlas;
    }

    /// <summary>
    /// Writes two lines, the header "Version\t1" and then the id; FileMode.Create replaces any
    /// earlier file.
    /// </summary>
    void SaveLanguage()
    {
        string fullPath = Util.GetSaveFilePath(LanguageFileName);
        FileStream file = new FileStream(fullPath, FileMode.Create, FileAccess.Write);
        StreamWriter stream = new StreamWriter(file);
        stream.WriteLine("Version\t1");
        stream.WriteLine(CurrentLanguage.ToString());        
        stream.Close();
        file.Close();
    }

    /// <summary>
    /// If the first line contains "Version", the second line is parsed as the id, and a non-numeric
    /// line makes int.Parse throw. Any other first line is the older format: the language falls
    /// back to English and _languageLoaded stays false. _firstLoadedLangId is recorded on both
    /// paths.
    /// </summary>
    void LoadLanguage()
    {
        string fullPath = Util.GetSaveFilePath(LanguageFileName);
        FileStream file = new FileStream(fullPath, FileMode.Open, FileAccess.Read);
        StreamReader stream = new StreamReader(file);
        string version = stream.ReadLine();
        int languageID = LanguageEnglishId;
        bool isOldVer = false;

        if (version.Contains("Version"))
        {
            isOldVer = true;
            languageID = int.Parse(stream.ReadLine());        
        }
        else
        {
            // 예전 버젼
            _languageLoaded = false;
            CurrentLanguage = languageID;
            LanguageChanged();
        }

        stream.Close();
        file.Close();

        _firstLoadedLangId = languageID;

        if (isOldVer)
        {
            CurrentLanguage = languageID;
            _languageLoaded = true;
            LanguageChanged();
        }
    }

    /// <summary>
    /// Runs on every path that sets CurrentLanguage, keeping _currentLangData and scenario data in
    /// step with it.
    /// </summary>
    void LanguageChanged()
    {
        _currentLangData = languageDataHandler.GetLanguageData(CurrentLanguage);
        if (Singleton<ScenarioDataManager>.IsExistInstance())
        {
            Singleton<ScenarioDataManager>.Instance.Load();
        }
    }

    /// <summary>
    /// False until any language row is cached; after that, it compares the current language with
    /// the one read from the file.
    /// </summary>
    public bool IsLanguageChanged()
    {
        if (_currentLangData == null) return false;

        return (_firstLoadedLangId != _currentLangData.id);
    }

    /// <summary>
    /// 11 to 13 always use Others; other ranks use the last digit. Examples: 21 gives First, 112
    /// gives Second, and 111 gives First because only 11 to 13 themselves are excluded. A negative
    /// rank yields a negative remainder and so gets Others.
    /// </summary>
    public string GetRankText(int rank)
    {
        if (11 <= rank && 13 >= rank)
        {
            return Singleton<GameDataManager>.Instance.textDataHandler.GetText((int)LocalizeManager.EnglishRankType.Others);
        }
        else
        {
            int calc = rank % 10;
            switch (calc)
            {
            case 1:
                return Singleton<GameDataManager>.Instance.textDataHandler.GetText((int)LocalizeManager.EnglishRankType.First);
            case 2:
                return Singleton<GameDataManager>.Instance.textDataHandler.GetText((int)LocalizeManager.EnglishRankType.Second);
            case 3:
                return Singleton<GameDataManager>.Instance.textDataHandler.GetText((int)LocalizeManager.EnglishRankType.Third);
            default:
                return Singleton<GameDataManager>.Instance.textDataHandler.GetText((int)LocalizeManager.EnglishRankType.Others);
            }
        }
    }

    #region Sync Function (Empty Function!!!)

    /// <summary>
    /// PreBuild and PostBuild run their remove and restore steps in the same order: labels,
    /// sprites, textures.
    /// </summary>
    public static void PreBuild()
    {
        RemoveReferenceLabels();
        RemoveReferenceSprites();
        RemoveReferenceTextures();
    }

    public static void PostBuild()
    {
        RestoreReferenceLabels();
        RestoreReferenceSprites();
        RestoreReferenceTextures();
    }

    public static void LocalizeDataSync()
    {
        SaveUrlLabels();
        SaveUrlSprites();
        SaveUrlTextures();
    }

    static void RemoveReferenceSprites()
    {
    }

    static void SaveUrlSprites()
    {
  
    }

    static void RemoveReferenceTextures()
    {
       
    }

    static void SaveUrlTextures()
    {
  
    }

    static void RemoveReferenceLabels()
    {
  
    }

    static void SaveUrlLabels()
    {
    }

    static void RestoreReferenceSprites()
    {
   
    }

    static void RestoreReferenceTextures()
    {

    }

    static void RestoreReferenceLabels()
    {  
    }

    public static void LogUsingFonts()
    {
    }

    public static ArrayList GetComponents<T>()
    {
        return null;
    }

    public static List<T> GetComponentList<T>()
    {
        return null;
    }

    #endregion

}
