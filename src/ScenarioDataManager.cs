/*
 * Holds scenario content as chapters containing scenes containing frames, read from an XML text
 * asset, and keeps a per-stage record of which prologues and epilogues the player has seen. Awake
 * creates the default blur settings and reads the seen record from a semicolon-separated text file
 * in the save folder; SetScenarioSeenData rewrites that file after every change. Load calls Init
 * to reset the chapter list and ID counters, builds the tree, finds terminate frames that point at
 * no existing frame, then asks PlayDataManager to load scenario play data. The editing helpers
 * work on the lists Init created, so Init or Load must run before them.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using System.Globalization;
using UnityEngine;
using ProjectA;
using System;

/// <summary>
/// Timing and strength values for one blur target; Init sets all three to -1, and IsSame compares
/// each field with exact float equality.
/// </summary>
public struct ScenarioBlurBaseData
{
    public float ratio;
    public float beginTime;
    public float endTime;

    public void Init()
    {
        this.ratio = -1f;
        this.beginTime = -1f;
        this.endTime = -1f;
    }

    public bool IsSame(ScenarioBlurBaseData compareData)
    {
        if (compareData.ratio != this.ratio)
            return false;

        if (compareData.beginTime != this.beginTime)
            return false;

        if (compareData.endTime != this.endTime)
            return false;

        return true;
    }

    public void CopyFrom(ScenarioBlurBaseData srcData)
    {
        this.ratio = srcData.ratio;
        this.beginTime = srcData.beginTime;
        this.endTime = srcData.endTime;
    }
}

public class ScenarioDataManager : Singleton<ScenarioDataManager>
{
    /// <summary>
    /// Load stops on files whose Version attribute is greater than this value; lower or equal
    /// versions are parsed and the number is passed to each Load call.
    /// </summary>
    public const int Version = 4;
    public const int Tool_Version = 1;

    public int debugSelectedSceneIndex;

    private const string FileName = "ScenarioData";
    private const string ScenarioSeenFileName = "ScenarioSeenData.txt";

    private const string FileExt = ".xml";

    private const string BgImagePath = "5.Textures/3.UI/Scenario/Image/";
    private const string CutSceneImagePath = "5.Textures/3.UI/Scenario/Image/";
    private const string CharacterImagePath = "5.Textures/3.UI/Scenario/Character/";
    private const string PortraitImagePath = "5.Textures/3.UI/Scenario/Character/Portrait/";

    public ScenarioBlurData ScenarioDefaultBlurData { get; set; }

    /// <summary>
    /// Scenario tree in file order; the list index is the chapter index used by GetChapterData,
    /// DeleteChapter and DeleteChapters.
    /// </summary>
    private List<ChapterData> _chapterList;
    /// <summary>
    /// Terminate frames whose frameID matched no frame id at the last
    /// DetectBrokenFrameDataReferences run.
    /// </summary>
    private List<FrameDataTerminate> _brokenReferenceList;

    // 각종 ID 들 (csv Table 은 없애고 File 에서 직접 받아와서 ScenarioDataManager 에서 관리)
    private int _chapterNextID;
    /// <summary>
    /// Together with _chapterNextID, these are set to 1 by Init and replaced by the root's
    /// ChapterNextID, SceneNextID and FrameNextID attributes in Load; the add and insert methods
    /// take ids from their callers and do not advance them.
    /// </summary>
    private int _sceneNextID;
    private int _frameNextID;

    /// <summary>
    /// Counts AddScene calls only; Load, InsertScene, Init and the delete methods leave it as it
    /// is.
    /// </summary>
    private int _sceneCount;
    private bool _isInitialized;

    // 이야기 재생 목록 조회 완료 여부
    private Dictionary<int, ScenarioSeenData> _scenarioSeenDict = new Dictionary<int, ScenarioSeenData>();
    
    /// <summary>
    /// Blur settings for the background and for characters. Both start at -1 from the constructor;
    /// Load fills them from six attributes and records whether each target is fully off.
    /// </summary>
    public class ScenarioBlurData
    {
        public ScenarioBlurBaseData blurBg;
        public ScenarioBlurBaseData blurCharacter;

        /// <summary>
        /// True only when the last Load read ratio, begin time and end time all as 0 for that
        /// target; CopyFrom and direct field writes do not change them.
        /// </summary>
        bool _isOffBg;
        bool _isOffCharacter;

        public ScenarioBlurData()
        {
            blurBg.Init();
            blurCharacter.Init();
        }

        /// <summary>
        /// The floats are written with the invariant culture's ToString, and Load parses them with
        /// float.Parse in the invariant culture. Both sides therefore rely on the same number format.
        /// </summary>
        public virtual void Save(XmlElement element)
        {
            element.SetAttribute("BlurCharRatio", blurCharacter.ratio.ToString(CultureInfo.InvariantCulture));
            element.SetAttribute("BlurCharBeginTime", blurCharacter.beginTime.ToString(CultureInfo.InvariantCulture));
            element.SetAttribute("BlurCharEndTime", blurCharacter.endTime.ToString(CultureInfo.InvariantCulture));

            element.SetAttribute("BlurBgRatio", blurBg.ratio.ToString(CultureInfo.InvariantCulture));
            element.SetAttribute("BlurBgBeginTime", blurBg.beginTime.ToString(CultureInfo.InvariantCulture));
            element.SetAttribute("BlurBgEndTime", blurBg.endTime.ToString(CultureInfo.InvariantCulture));
        }

        public virtual void Load(XmlNode node, int version)
        {
            // 아직 로드된 new 버퍼가 없는 경우는 패스.
            if(null == node.Attributes["BlurCharRatio"])
                return;

            // An element without BlurCharRatio leaves the current values, including the -1
            // defaults, untouched; once it is present, the other five attributes must be present
            // as well.
            blurCharacter.ratio = float.Parse(node.Attributes["BlurCharRatio"].Value, CultureInfo.InvariantCulture);
            blurCharacter.beginTime = float.Parse(node.Attributes["BlurCharBeginTime"].Value, CultureInfo.InvariantCulture);
            blurCharacter.endTime = float.Parse(node.Attributes["BlurCharEndTime"].Value, CultureInfo.InvariantCulture);

            blurBg.ratio = float.Parse(node.Attributes["BlurBgRatio"].Value, CultureInfo.InvariantCulture);
            blurBg.beginTime = float.Parse(node.Attributes["BlurBgBeginTime"].Value, CultureInfo.InvariantCulture);
            blurBg.endTime = float.Parse(node.Attributes["BlurBgEndTime"].Value, CultureInfo.InvariantCulture);

            // Example: background attributes of 0, 0, 0 set _isOffBg; 0.4, 0, 0 do not.
            _isOffBg = (blurBg.ratio == 0.0f && blurBg.beginTime == 0.0f && 0.0f == blurBg.endTime);
            _isOffCharacter = (blurCharacter.ratio == 0.0f && blurCharacter.beginTime == 0.0f && 0.0f == blurCharacter.endTime);
        }

        /// <summary>
        /// Struct assignment copies the three floats of each target, so later changes to the source
        /// do not reach this object; the off flags are not copied.
        /// </summary>
        public void CopyFrom(ScenarioBlurData srcData)
        {
            blurBg = srcData.blurBg;
            blurCharacter = srcData.blurCharacter;
        }

        /// <summary>
        /// Compares both targets field by field; the off flags play no part.
        /// </summary>
        public bool IsSame(ScenarioBlurData compareData)
        {
            if (!compareData.blurBg.IsSame(blurBg))
                return false;

            if (!compareData.blurCharacter.IsSame(blurCharacter))
                return false;

            return true;
        }

        public bool IsOffBg()
        {
            return _isOffBg;
        }
        public bool IsOffCharacter()
        {
            return _isOffCharacter;
        }
    }

    /// <summary>
    /// One line of the seen file: a stage order id and whether its prologue and epilogue were seen.
    /// </summary>
    public class ScenarioSeenData
    {
        public int stageOrderId;

        // 프롤로그
        public bool seenPrologue;

        // 에필로그
        public bool seenEpilogue;
    }

    /// <summary>
    /// The default blur object must exist before Load, which reads and may overwrite it.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        ScenarioDefaultBlurData = new ScenarioBlurData();
        LoadScenarioSeenData();
    }

    /// <summary>
    /// Reads lines of the form id;prologue;epilogue, where 1 means seen; for example 3;1;0 marks
    /// stage 3's prologue as seen and its epilogue not. A missing file leaves the record empty.
    /// </summary>
    private void LoadScenarioSeenData()
    {
        string path = Util.GetSaveFilePath(ScenarioSeenFileName);
        if (!File.Exists(path))
            return;

        try
        {
            var file = new FileStream(path, FileMode.Open, FileAccess.Read);
            var reader = new StreamReader(file);
            while (!reader.EndOfStream)
            {
                string line = reader.ReadLine();
                string[] values = line.Split(new char[] { ';' });

                var data = new ScenarioSeenData();
                data.stageOrderId = int.Parse(values[0]);
                data.seenPrologue = (int.Parse(values[1]) == 1);
                data.seenEpilogue = (int.Parse(values[2]) == 1);

                // Add throws on a repeated stage id; that, a short line or a non-number all land
                // in the catch, which drops every entry read so far.
                _scenarioSeenDict.Add(data.stageOrderId, data);
            }
            reader.Close();
            file.Close();
        }
        catch
        {
            _scenarioSeenDict.Clear();
        }
    }

    /// <summary>
    /// Creates the entry on first use, sets only the flag for the given type and then rewrites the
    /// whole file; other seen types still create and save an entry with both flags false.
    /// </summary>
    public void SetScenarioSeenData(int stageOrderId, ScenarioSeenType seenType)
    {
        ScenarioSeenData data = null;

        if (_scenarioSeenDict.ContainsKey(stageOrderId))
        {
            data = _scenarioSeenDict[stageOrderId];
        }
        else
        {
            data = new ScenarioSeenData();
            data.stageOrderId = stageOrderId;
            _scenarioSeenDict.Add(stageOrderId, data);
        }

        switch (seenType)
        {
            case ScenarioSeenType.Prologue:
                data.seenPrologue = true;
                break;

            case ScenarioSeenType.Epilogue:
                data.seenEpilogue = true;
                break;
        }

        SaveScenarioSeenData();
    }

    private void SaveScenarioSeenData()
    {
        string path = Util.GetSaveFilePath(ScenarioSeenFileName);

        // Write errors are caught and ignored, so the in-memory record can be ahead of the file.
        try
        { 
            // FileMode.Create truncates an existing file, so every save writes the full
            // dictionary, one line per stage in the dictionary's enumeration order.
            var file = new FileStream(path, FileMode.Create, FileAccess.Write);
            var writer = new StreamWriter(file);

            Dictionary<int, ScenarioSeenData>.Enumerator enumerator = _scenarioSeenDict.GetEnumerator();
            while (enumerator.MoveNext())
            {
                ScenarioSeenData data = enumerator.Current.Value;
                // Flags are written as 1 or 0 to match what LoadScenarioSeenData parses.
                string saveStr = string.Format("{0};{1};{2}", data.stageOrderId.ToString(), data.seenPrologue ? 1 : 0,
                    data.seenEpilogue ? 1 : 0);
                writer.WriteLine(saveStr);
            }

            writer.Close();
            file.Close();
        }
        catch
        { 
        }
    }

    /// <summary>
    /// Unknown stages and seen types other than Prologue and Epilogue report false.
    /// </summary>
    public bool HasSeenScenario(int stageOrderId, ScenarioSeenType seenType)
    {
        if (!_scenarioSeenDict.ContainsKey(stageOrderId))
            return false;

        switch (seenType)
        {
            case ScenarioSeenType.Prologue:
                return _scenarioSeenDict[stageOrderId].seenPrologue;

            case ScenarioSeenType.Epilogue:
                return _scenarioSeenDict[stageOrderId].seenEpilogue;
        }

        return false;
    }

    /// <summary>
    /// Replaces the chapter list and broken-reference list with empty ones and resets the three ID
    /// counters to 1; any earlier tree is dropped.
    /// </summary>
    public void Init()
    {
        _chapterList = new List<ChapterData>();
        _brokenReferenceList = new List<FrameDataTerminate>();
        _chapterNextID = 1;
        _sceneNextID = 1;
        _frameNextID = 1;

        _isInitialized = true;
    }

    private void InitEditorConfig()
    {
        //nothing
    }

    public void Load()
    {
        // Each call starts from Init, so a missing text asset leaves an empty tree and the earlier
        // content is gone.
        Init();

        TextAsset textAsset = GameDataManager.GetTextData("7.GameDatas/" + FileName);
        if (null == textAsset)
            return;

        XmlDocument xmlDoc = new XmlDocument();
        xmlDoc.LoadXml(textAsset.text);

        // The document's last child is taken as the root element, which skips nodes such as an XML
        // declaration that come before it.
        XmlNode rootNode = xmlDoc.LastChild;

        int version = int.Parse(rootNode.Attributes["Version"].Value);

        // A newer file stops here with the empty tree from Init; the broken-reference scan and the
        // play data load below do not run.
        if (version > Version)
            return;

        // The root must carry these three ID attributes as well as Version; they replace the
        // counters Init set to 1.
        _chapterNextID = int.Parse(rootNode.Attributes["ChapterNextID"].Value);
        _sceneNextID = int.Parse(rootNode.Attributes["SceneNextID"].Value);
        _frameNextID = int.Parse(rootNode.Attributes["FrameNextID"].Value);

        // 아직 저장하지 않은 경우, 기본 data 넣어줌 
        if (this.ScenarioDefaultBlurData.blurBg.ratio == 0.0f &&
            this.ScenarioDefaultBlurData.blurBg.beginTime == 0.0f &&
            this.ScenarioDefaultBlurData.blurBg.endTime == 0.0f)
        {
            this.ScenarioDefaultBlurData.blurBg.ratio = 0.4f;
            this.ScenarioDefaultBlurData.blurBg.beginTime = 0.5f;
            this.ScenarioDefaultBlurData.blurBg.endTime = 0.5f;

        }

        if (this.ScenarioDefaultBlurData.blurCharacter.ratio == 0.0f &&
                this.ScenarioDefaultBlurData.blurCharacter.beginTime == 0.0f &&
                this.ScenarioDefaultBlurData.blurCharacter.endTime == 0.0f)
        {
            this.ScenarioDefaultBlurData.blurCharacter.ratio = 0.4f;
            this.ScenarioDefaultBlurData.blurCharacter.beginTime = 0.5f;
            this.ScenarioDefaultBlurData.blurCharacter.endTime = 0.5f;
        }

        // Every root child other than DefaultBlur is read as a chapter, and every child of a
        // chapter as a scene; only scene children named Frame become frames.
        for (int i = 0; i < rootNode.ChildNodes.Count; ++i)
        {
            XmlNode chapterNode = rootNode.ChildNodes[i];

            if (chapterNode.Name.Equals("DefaultBlur"))
            {
                this.ScenarioDefaultBlurData.Load(chapterNode, version);
                continue;
            }

            ChapterData chapterData = new ChapterData();
            chapterData.sceneDataList = new List<SceneData>();

            chapterData.Load(chapterNode, version);

            foreach (XmlNode sceneNode in chapterNode.ChildNodes)
            {
                SceneData sceneData = new SceneData();
                sceneData.frameDataList = new List<FrameData>();

                sceneData.Load(sceneNode, version);

                foreach (XmlNode frameNode in sceneNode.ChildNodes)
                {
                    if (!frameNode.Name.Equals("Frame"))
                        continue;

                    FrameData frameData = null;
                    // FrameType is stored as the enum's integer value; a value with no case below
                    // throws and aborts the whole Load.
                    FrameDataType frameDataType = (FrameDataType)(int.Parse(frameNode.Attributes["FrameType"].Value));

                    switch (frameDataType)
                    {
                        case FrameDataType.Talk:
                            frameData = new FrameDataTalk();
                            break;
                        case FrameDataType.BgImage:
                            frameData = new FrameDataBgImage();
                            break;
                        case FrameDataType.Bgm:
                            frameData = new FrameDataBgm();
                            break;
                        case FrameDataType.Se:
                            frameData = new FrameDataSe();
                            break;
                        case FrameDataType.CutScene:
                            frameData = new FrameDataCutScene();
                            break;
                        case FrameDataType.Fade:
                            frameData = new FrameDataFade();
                            break;
                        case FrameDataType.Effect:
                            frameData = new FrameDataEffect();
                            break;
                        case FrameDataType.CameraShake:
                            frameData = new FrameDataCameraShake();
                            break;
                        case FrameDataType.Terminate:
                            frameData = new FrameDataTerminate();
                            break;
                        case FrameDataType.WaitNext:
                            frameData = new FrameDataWaitNext();
                            break;
                        case FrameDataType.SceneTitle:
                            frameData = new FrameDataSceneTitle();
                            break;
                        case FrameDataType.CameraAnimation:
                            frameData = new FrameDataCameraAnimation();
                            break;
                        case FrameDataType.Cinematic:
                            frameData = new FrameDataCinematic();
                            break;
                        case FrameDataType.CinematicOff:
                            frameData = new FrameDataCinematicOff();
                            break;
                        case FrameDataType.FinalScreenCover:
                            frameData = new FrameDataFinalScreenCover();
                            break;
                        default:
                            {
                                throw new Exception();
                            }
                    }

                    // The back link to the owning scene is set after Load, so it is not yet set
                    // while frameData.Load runs.
                    frameData.Load(frameNode, version);

                    frameData.parentSceneData = sceneData;
                    sceneData.frameDataList.Add(frameData);
                }

                chapterData.sceneDataList.Add(sceneData);
            }

            _chapterList.Add(chapterData);
        }

		// Runs after the whole tree exists, since a terminate frame may name a frame in any
		// chapter or scene.
		DetectBrokenFrameDataReferences();

        Singleton<PlayDataManager>.Instance.LoadScenarioPlayData();	
    }

    /// <summary>
    /// Works in two passes: it first collects every Terminate frame, then for each one searches the
    /// whole tree for a frame whose id equals its frameID. For example, a terminate frame with
    /// frameID 12 is recorded as broken when no frame anywhere has id 12. The work grows with the
    /// number of terminate frames times the number of all frames.
    /// </summary>
    public void DetectBrokenFrameDataReferences()
    {
        _brokenReferenceList.Clear();

        List<FrameData> allTerminateFrameList = new List<FrameData>();
        foreach (var chapterData in _chapterList)
        {
            foreach (var sceneData in chapterData.sceneDataList)
            {
                foreach (var frameData in sceneData.frameDataList)
                {
                    if (frameData.type == FrameDataType.Terminate)                    
                        allTerminateFrameList.Add(frameData);
                }
            }
        }

        // The foreach casts each collected entry to FrameDataTerminate; Load creates that class
        // for the Terminate type.
        foreach(FrameDataTerminate terminateData in allTerminateFrameList)
        {
            bool isBroken = true;
            foreach (var chapterData in _chapterList)
            {
                foreach (var sceneData in chapterData.sceneDataList)
                {
                    foreach (var frameData in sceneData.frameDataList)
                    {
                        if (terminateData.frameID == frameData.id)
                        {
                            isBroken = false;
                            break;
                        }
                    }

                    if (!isBroken)
                        break;
                }

                if (!isBroken)
                    break;
            }

            if (isBroken)
                _brokenReferenceList.Add(terminateData);
         }
    }

    /// <summary>
    /// Reflects the last DetectBrokenFrameDataReferences run; edits made after it count only once
    /// it runs again.
    /// </summary>
    public bool IsBrokenFrameDataReference(FrameDataTerminate terminateData)
    {
        return _brokenReferenceList.Contains(terminateData);
    }

    /// <summary>
    /// Absolute path under Application.dataPath to the same 7.GameDatas resource folder that Load
    /// reads from.
    /// </summary>
    public string GetDataFilePath()
    {
        return Application.dataPath + "/ProjectA/Resources/7.GameDatas/";
    }

    /// <summary>
    /// Appends a chapter with an empty scene list; the id is taken as given, with no check against
    /// existing ids or the counters.
    /// </summary>
    public void AddChapter(int id, string chapterName)
    {
        ChapterData chapterData = new ChapterData();
        chapterData.id = id;
        chapterData.name = chapterName;
        chapterData.sceneDataList = new List<SceneData>();

        _chapterList.Add(chapterData);
    }

    public void InsertChapter(int insertIndex, ChapterData data)
    {
        _chapterList.Insert(insertIndex, data);
    }
    
    public void DeleteChapter(int chapterIndex)
    {
        _chapterList.RemoveAt(chapterIndex);
    }
    
    /// <summary>
    /// Walks from the end so RemoveAt does not shift indices still to be visited; the array needs
    /// at least one entry per chapter. With flags true, false, true on three chapters, index 2 and
    /// then index 0 are removed.
    /// </summary>
    public void DeleteChapters(bool[] deleteChapterArray)
    {
        int chapterCount = GetChapterCount();

        for (int i = chapterCount - 1; i >= 0; --i)
        {
            if (!deleteChapterArray[i])
                continue;

            _chapterList.RemoveAt(i);
        }
    }
    
    public int GetChapterCount()
    {
        return _chapterList.Count;
    }

    public int GetSceneCount()
    {
        return _sceneCount;
    }

    public ChapterData GetChapterData(int index)
    {
        return _chapterList[index];
    }

    public ChapterData GetChapterDataByID(int chapterID)
    {
        foreach (var chapterData in _chapterList)
        {
            if (chapterData.id == chapterID)
                return chapterData;
        }

        return null;
    }

    /// <summary>
    /// Returns 0 when no chapter holds the scene; if a scene id occurs more than once, the first
    /// match in list order wins.
    /// </summary>
    public int GetChapterIdBySceneId(int sceneId)
    {
        foreach (var chapterData in _chapterList)
        {
            foreach (var sceneData in chapterData.sceneDataList)
            {
                if (sceneData.id == sceneId)
                    return chapterData.id;
            }
        }

        return 0;
    }

    /// <summary>
    /// For an unknown scene id the chapter id is 0, and because the scene exists in no chapter, the
    /// result is null.
    /// </summary>
    public SceneData GetSceneDataByID(int sceneId)
    {
        return GetSceneDataByID(GetChapterIdBySceneId(sceneId), sceneId);
    }
    
    /// <summary>
    /// Stops after the first chapter with the given id, even when the scene is not in it.
    /// </summary>
    public SceneData GetSceneDataByID(int chapterId, int sceneId)
    {
        foreach (var chapterData in _chapterList)
        {
            if (chapterData.id != chapterId)
                continue;

            foreach (var sceneData in chapterData.sceneDataList)
            {
                if (sceneData.id == sceneId)
                    return sceneData;
            }

            break;
        }

        return null;
    }

    /// <summary>
    /// The template is cloned so the caller can keep reusing it; the clone gets the given id and
    /// goes to the end of the chapter.
    /// </summary>
    public void AddScene(int id, ChapterData parentChapter, SceneData creatingSceneData)
    {        
        SceneData sceneData = creatingSceneData.Clone();
        sceneData.id = id;

        parentChapter.sceneDataList.Add(sceneData); 

        _sceneCount++;
    }

    /// <summary>
    /// Unlike AddScene, this does not raise the scene count.
    /// </summary>
    public void InsertScene(int indexToInsert, int id, ChapterData parentChapter, SceneData creatingSceneData)
    {
        SceneData sceneData = creatingSceneData.Clone();
        sceneData.id = id;

        parentChapter.sceneDataList.Insert(indexToInsert, sceneData);
    }

    /// <summary>
    /// Frames are cloned from the template and given the id, in the same way as scenes.
    /// </summary>
    public void AddFrame(int id, SceneData parentScene, FrameData creatingFrameData)
    {
        FrameData frameData = creatingFrameData.Clone();
        frameData.id = id;

        parentScene.frameDataList.Add(frameData);        
    }

    public void InsertFrame(int indexToInsert, int id, SceneData parentScene, FrameData creatingFrameData)
    {
        FrameData frameData = creatingFrameData.Clone();
        frameData.id = id;

        parentScene.frameDataList.Insert(indexToInsert, frameData);
    }

    /// <summary>
    /// Same backwards removal as DeleteChapters, by position in the chapter's scene list; the array
    /// needs an entry for each scene.
    /// </summary>
    public void DeleteScenes(ChapterData parentChapterData, bool[] deleteSceneArray)
    {
        int sceneCount = parentChapterData.sceneDataList.Count;

        for (int i = sceneCount-1; i >= 0; --i)
        {
            if (!deleteSceneArray[i])
                continue;

            parentChapterData.sceneDataList.RemoveAt(i);
        }
    }

    /// <summary>
    /// Same backwards removal, by position in the scene's frame list.
    /// </summary>
    public void DeleteFrames(SceneData parentSceneData, bool[] deleteFrameArray)
    {
        int frameCount = parentSceneData.frameDataList.Count;

        for (int i = frameCount-1; i >= 0; --i)
        {
            if (!deleteFrameArray[i])
                continue;

            parentSceneData.frameDataList.RemoveAt(i);
        }
    }

    /// <summary>
    /// Uses the same type-to-class mapping as the switch in Load, but an unlisted type returns null
    /// here instead of throwing.
    /// </summary>
    public FrameData CreateFrameData(FrameDataType frameDataType)
    {
        switch (frameDataType)
        {
            case FrameDataType.Talk:
                return new FrameDataTalk();
            case FrameDataType.BgImage:
                return new FrameDataBgImage();
            case FrameDataType.Bgm:
                return new FrameDataBgm();
            case FrameDataType.Se:
                return new FrameDataSe();
            case FrameDataType.CutScene:
                return new FrameDataCutScene();
            case FrameDataType.Fade:
                return new FrameDataFade();
            case FrameDataType.Effect:
                return new FrameDataEffect();
            case FrameDataType.CameraShake:
                return new FrameDataCameraShake();
            case FrameDataType.Terminate:
                return new FrameDataTerminate();
            case FrameDataType.WaitNext:
                return new FrameDataWaitNext();
            case FrameDataType.SceneTitle:
                return new FrameDataSceneTitle();
            case FrameDataType.CameraAnimation:
                return new FrameDataCameraAnimation();
            case FrameDataType.Cinematic:
                return new FrameDataCinematic();
            case FrameDataType.CinematicOff:
                return new FrameDataCinematicOff();
            case FrameDataType.FinalScreenCover:
                return new FrameDataFinalScreenCover();
        }

        return null;
    }

    public bool IsExistChapterName(int chapterNameTextId)
    {
        foreach (var chapterData in _chapterList)
        {
            if (chapterData.nameTextId.Equals(chapterNameTextId))
                return true;
        }

        return false;
    }

    /// <summary>
    /// A text id counts as a scene name if it is a scene's nameTextId or the title text of any
    /// SceneTitle frame.
    /// </summary>
    public bool IsExistSceneName(int sceneNameTextId)
    {
        foreach (var chapterData in _chapterList)
        {
            foreach (var sceneData in chapterData.sceneDataList)
            {
                if (sceneData.nameTextId.Equals(sceneNameTextId))
                    return true;

                foreach (var frameData in sceneData.frameDataList)
                {
                    if (frameData.type == FrameDataType.SceneTitle)
                    {
                        FrameDataSceneTitle sceneTitleData = frameData as FrameDataSceneTitle;
                        if (sceneTitleData.sceneTitleTextId.Equals(sceneNameTextId))
                            return true;
                    }
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Only Talk frames are checked, by talker name text id.
    /// </summary>
    public bool IsExistCharacterName(int characterNameTextId)
    {
        foreach (var chapterData in _chapterList)
        {
            foreach (var sceneData in chapterData.sceneDataList)
            {
                foreach (var frameData in sceneData.frameDataList)
                {
                    if (frameData.type != FrameDataType.Talk)
                        continue;

                    FrameDataTalk talkData = frameData as FrameDataTalk;

                    if (talkData.talkerNameTextId.Equals(characterNameTextId))
                        return true;
                }
            }
        }

        return false;
    }

    public bool IsExistTalk(int talkTextId)
    {
        foreach (var chapterData in _chapterList)
        {
            foreach (var sceneData in chapterData.sceneDataList)
            {
                foreach (var frameData in sceneData.frameDataList)
                {
                    if (frameData.type != FrameDataType.Talk)
                        continue;

                    FrameDataTalk talkData = frameData as FrameDataTalk;

                    if (talkData.talkTextId.Equals(talkTextId))
                        return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Replaces exact matches of srcName with destName in each scene's background URL and in the
    /// image URLs of BgImage, CutScene and Talk frames; Equals is called on each field, so each
    /// must be non-null.
    /// </summary>
    public void ReplaceTexture(string srcName, string destName)
    {
        foreach (var chapterData in _chapterList)
        {
            foreach (var sceneData in chapterData.sceneDataList)
            {
                if (sceneData.bgImageUrl.Equals(srcName))
                    sceneData.bgImageUrl = destName;

                foreach (var frameData in sceneData.frameDataList)
                {
                    switch (frameData.type)
                    {
                        case FrameDataType.BgImage:
                            {
                                FrameDataBgImage bgImageFrameData = frameData as FrameDataBgImage;
                                if (bgImageFrameData.bgImageUrl.Equals(srcName))
                                    bgImageFrameData.bgImageUrl = destName;
                            }
                            break;
                        case FrameDataType.CutScene:
                            {
                                FrameDataCutScene cutSceneFrameData = frameData as FrameDataCutScene;
                                if (cutSceneFrameData.cutSceneImageUrl.Equals(srcName))
                                    cutSceneFrameData.cutSceneImageUrl = destName;
                            }
                            break;
                        case FrameDataType.Talk:
                            {
                                FrameDataTalk talkFrameData = frameData as FrameDataTalk;
                                if (talkFrameData.characterExpressionUrl.Equals(srcName))
                                    talkFrameData.characterExpressionUrl = destName;
                                if (talkFrameData.characterImageUrl.Equals(srcName))
                                    talkFrameData.characterImageUrl = destName;
                            }
                            break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Same approach for sound: the scene's BGM URL and the URLs of Bgm and Se frames.
    /// </summary>
    public void ReplaceSound(string srcName, string destName)
    {
        foreach (var chapterData in _chapterList)
        {
            foreach (var sceneData in chapterData.sceneDataList)
            {
                if (sceneData.bgmUrl.Equals(srcName))
                    sceneData.bgmUrl = destName;

                foreach (var frameData in sceneData.frameDataList)
                {
                    switch (frameData.type)
                    {
                        case FrameDataType.Bgm:
                            {
                                FrameDataBgm bgmFrameData = frameData as FrameDataBgm;
                                if (bgmFrameData.bgmUrl.Equals(srcName))
                                    bgmFrameData.bgmUrl = destName;
                            }
                            break;
                        case FrameDataType.Se:
                            {
                                FrameDataSe seFrameData = frameData as FrameDataSe;
                                if (seFrameData.soundEffectUrl.Equals(srcName))
                                    seFrameData.soundEffectUrl = destName;
                            }
                            break;
                    }
                }
            }
        }
    }
}
