/*
 * Drives the book-style stage map: it plays the page animations, creates one map icon per stage
 * under that stage's dummy transform, and attaches a map spot (pin) to the icon's "Dummy_IconRoot"
 * child. Icons and spots are faded in or kept invisible through the materials' "_AlphaFactor", and
 * roads are revealed with an alpha fade. The shared field _mapSpotDummy is set by the private
 * GenerateMapIcon and read by SetMapSpotPosition, so a spot ends up under the right icon only if
 * the icon was created before it, or if the spot is repositioned afterwards. Every icon and spot
 * created is tracked in a list so RemoveMapIcons can destroy them together.
 */
using UnityEngine;
using ProjectA;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 본백 마왕 발동 시 노트 맵
/// </summary>
public class UI_BookMap : MonoBehaviour
{	
    /// <summary>
    /// Seconds a newly unlocked road takes to fade in; it is also added to the icon fade delay, so
    /// new icons wait until their road is shown.
    /// </summary>
    public const float NewRoadShowTime = 1.0f;
    /// <summary>
    /// Fade time for a new icon; alphaSpeed is set to its reciprocal, 1 / 0.6 ≈ 1.67.
    /// </summary>
    public const float NewIconShowTime = 0.6f;

    private const int MapIconCount = 6;		// 최대 맵스팟 개수(배경은 한개 뿐)
    private const float ShowMapIconDefaultDelay = 0.0f;

    /// <summary>
    /// Prefix of road child names; ShowRoad looks for RoadName + (index + 1), so index 1 matches
    /// "SelectStage_BigBookMap001_Road002".
    /// </summary>
    public string RoadName = "SelectStage_BigBookMap001_Road00";	/// 길 이름 (2016.12.6)

    /// <summary>
    /// Instantiated once per spot; its local scale, rotation and position are copied onto every
    /// spot, and a null value makes unlocked stages return before a spot is made.
    /// </summary>
    public UI_MapSpot					prefabMapSpot;				// 맵 이펙트 프리팹

    /// <summary>
    /// Its clip names are read once in Awake; indices 0, 3, 4 and 5 are played, so the clip list
    /// needs at least six entries.
    /// </summary>
    public Animation					mapAnimation;				// 맵 애니메이션
    /// <summary>
    /// Every entry is deactivated by each Appear variant.
    /// </summary>
    public GameObject[]					roadArray;					// 맵에 해당하는 길(2016.12.6)
    /// <summary>
    /// One value per road: it sets the road's target alpha in ShowRoad (half the value) and the
    /// per-icon show delays in SetShowMapIconSpeed.
    /// </summary>
    public float[]						roadLengthArray;			// 도로 길이 (2016.12.6)
    /// <summary>
    /// Indexed by the stage's position in the theme; it gives each icon its parent and its
    /// children's layer, so it must be at least as long as the stage indices used.
    /// </summary>
    public Transform[]					dummyArray;					// 맵 더미 오브젝트
    private string[]					_aniNameArray;				// 맵 애니메이션 순서대로 반환
    /// <summary>
    /// Every instantiated icon, in creation order; it is scanned by OnStageEnter and emptied by
    /// RemoveMapIcons.
    /// </summary>
    private List<GameObject>			_mapIconArray = new List<GameObject>();
    /// <summary>
    /// Every spot created, searched by findMapSpot and destroyed by RemoveMapIcons.
    /// </summary>
    private List<UI_MapSpot> 			_mapSpotList = new List<UI_MapSpot>();
    /// <summary>
    /// Slot 0 is always 0; slot i holds half of road i-1's length divided by showRoadSpeed.
    /// </summary>
    private float[]						_mapIconShowDelayArray;		// 클리어가 있을때 어떤 스테이지까지 했는지 알려주기위해 로드를 보여주는 속도 (2016.12.6)
    /// <summary>
    /// Overwritten each time an icon with a "Dummy_IconRoot" child is created; if no icon has one
    /// yet, it is null and spots are placed at the scene root.
    /// </summary>
    private Transform					_mapSpotDummy;				// 맵 스팟이 생성될 더미

    public  float                 generateMapRoadInterval = 0.25f;
    /// <summary>
    /// With the defaults, a new icon's fade delay is 1.5 + 1.0 = 2.5 seconds.
    /// </summary>
    public  float                 showNewRoadDelay = 1.5f; // 새로운 길이 등장하기 시작하는 타이밍 (생성 이후 딜레이만큼 기다린 후 새로운 길이 등장)
    /// <summary>
    /// Divisor for the icon show delays and fade rate for roads that are not new; a value of zero
    /// makes the delays infinite.
    /// </summary>
    public  float                 showRoadSpeed = 4.0f;     // 길이 등장하는 속도


    /// 싱글턴 인스턴스
    public static UI_BookMap Instance = null;

    /// <summary>
    /// Awake
    /// </summary>
    void Awake()
    {
        // Last instance to wake becomes the singleton; OnDestroy clears it only while it still
        // points here.
        Instance = this;
        // Built once, so the clip order used by every Play call below is fixed here.
        _aniNameArray = Util.GetAnimationNameArray(mapAnimation);
    }

    /// <summary>
    /// Appear
    /// </summary>
    public void Appear()
    {
        // Speed is reset to 1 because AppearImmediately leaves this same clip state at speed 0.
        mapAnimation[_aniNameArray[0]].speed = 1.0f;
        mapAnimation.Play(_aniNameArray[0]);

        // Roads start hidden so that ShowRoad can reveal them one by one afterwards.
        foreach(GameObject obj in roadArray)
            obj.SetActive(false);
    }

    /// <summary>
    /// 랜덤스테이지용 페이지 나오기
    /// </summary>
    public void UnseadedAppear()
    {
        // Same as Appear, but plays clip 4.
        mapAnimation[_aniNameArray[4]].speed = 1.0f;
        mapAnimation.Play(_aniNameArray[4]);

        foreach(GameObject obj in roadArray)
            obj.SetActive(false);
    }

    /// <summary>
    /// 즉시 노출
    /// </summary>
	public void AppearImmediately()
	{
		// Placing the clip at its end with speed 0 holds the page on its final frame, with no
		// transition.
		mapAnimation[_aniNameArray[0]].time = mapAnimation[_aniNameArray[0]].length;
		mapAnimation[_aniNameArray[0]].speed = 0.0f;
		mapAnimation.Play(_aniNameArray[0]);

		foreach(GameObject obj in roadArray)
			obj.SetActive(false);
	}



    /// <summary>
    /// GetPrefabMapIcon
    /// </summary>
    private GameObject GetPrefabMapIcon(string objName)
    {
        // Prefabs are looked up by the stage's spotImagePath through the lobby manager.
        return ScenarioLobbyManager.Instance.GetMapSpotPrefab(objName);
    }

    /// <summary>
    /// GenerateMapIconMultiple
    /// </summary>
    public void GenerateMapIconMultiple(ThemeData currentTheme, int index, bool newStageUnlocked, MultipleClearStageData clearStageData, float generateMapIconDelay = 0.0f)
    {
		// A missing stage returns before anything is created, so no icon and no spot exist for
		// that index.
		StageData stageData = GameDataManager.Instance.StageTable.GetStageData(currentTheme.stageArray[index]);
		if(stageData == null)
			return;

		FileLogManager.Instance.WriteLog(FileLogName.NoticeFlow.ToString(), "GenerateMapIconMultiple");
		// The delay table is recomputed on every call, so later changes to showRoadSpeed take
		// effect.
		SetShowMapIconSpeed();

        // 지도 스팟 생성
        UI_MapSpot mapSpot = null;
        // Pin type: a new unlock is forced; otherwise a stage with unlock info gets
        // GetMapSpotType, and any other stage is Disabled.
        if (newStageUnlocked == true)
        {

            mapSpot = GenerateMapSpot(currentTheme, index, MapPinType.NewStageUnlocked, clearStageData);                                           
        }
        else
        {
            cUnlockedStageInfo stageUnlock = PlayDataManager.Instance.GetUnlockedStageInfo(currentTheme.stageArray[index]);

            if (stageUnlock != null)
            {
                mapSpot = GenerateMapSpot(currentTheme, index, GetMapSpotType(currentTheme, stageUnlock, index), clearStageData);
            }
            else
            {
                mapSpot = GenerateMapSpot(currentTheme, index, MapPinType.Disabled, clearStageData);
            }
        }

        // Only a delay that is effectively zero builds the icon now; any positive delay creates
        // the spot immediately and the icon later.
        if (MathUtil.NearlyEqual(generateMapIconDelay, 0.0f, float.Epsilon))
        {
            GameObject mapIcon = GenerateMapIcon(stageData, index);
            SetMapIconAlphaFactor(mapIcon, currentTheme, index, newStageUnlocked, clearStageData);
            // The spot was created while _mapSpotDummy still pointed at an earlier icon (or was
            // null); calling again reparents it under the icon just created.
            SetMapSpotPosition(mapSpot);
        }
        else
        {
            // The coroutine runs on this component, so deactivating this object (for example with
            // Hide) before the delay ends stops it and the icon is never built.
            StartCoroutine(
                GenerateMapIconDelayed(currentTheme, index, newStageUnlocked, clearStageData, mapSpot, generateMapIconDelay)
            );
        }
    }

    /// <summary>
    /// GenerateMapIconDelayed
    /// </summary>
    private IEnumerator GenerateMapIconDelayed(ThemeData currentTheme, int index, bool newStageUnlocked, MultipleClearStageData clearStageData, UI_MapSpot spot, float delayedTime)
    {
        yield return new WaitForSeconds(delayedTime);

        // The stage id is the same one that passed the null check in the caller.
        StageData stageData = GameDataManager.Instance.StageTable.GetStageData(currentTheme.stageArray[index]);
        GameObject mapIcon = GenerateMapIcon(stageData, index);
        SetMapIconAlphaFactor(mapIcon, currentTheme, index, newStageUnlocked, clearStageData);
        SetMapSpotPosition(spot);
    }

    /// <summary>
    /// SetMapIconAlphaFactor
    /// </summary>
    private void SetMapIconAlphaFactor(GameObject mapIcon, ThemeData currentTheme, int index, bool newStageUnlocked, MultipleClearStageData clearStageData)
    {
        // New unlocks start at alpha 0 and fade in; locked stages and Closed pins are set to alpha
        // 0 with no fade; all other types keep their materials unchanged.
        if(newStageUnlocked == true)
        {
            List<Material> tempMatArray = new List<Material>();

            Renderer[] renderers = mapIcon.GetComponentsInChildren<Renderer>();
            foreach(Renderer rendererObj in renderers)
            {
                // Renderer.materials returns per-renderer instances, so the alpha change affects
                // only this icon and not the shared prefab materials.
                foreach(Material mat in rendererObj.materials)
                {
                    mat.SetFloat("_AlphaFactor", 0.0f);
                    tempMatArray.Add(mat);
                }
            }

            AlphaFactorIncrease alphaFactorIncrease = mapIcon.AddComponent<AlphaFactorIncrease>();
            alphaFactorIncrease.targetMaterialArray = tempMatArray.ToArray();
            alphaFactorIncrease.alpha = 0.0f;
            alphaFactorIncrease.alphaTo = 1.0f;
            alphaFactorIncrease.alphaSpeed = 1.0f / NewIconShowTime;
            // Delays the icon's fade until the new road has had time to appear (2.5 seconds with
            // the defaults).
            alphaFactorIncrease.delay = showNewRoadDelay + NewRoadShowTime;
        }
        else
        {
            cUnlockedStageInfo stageUnlock = PlayDataManager.Instance.GetUnlockedStageInfo(currentTheme.stageArray[index]);
            if(stageUnlock == null)
            {
                Renderer[] renderers = mapIcon.GetComponentsInChildren<Renderer>();
                foreach(Renderer rendererObj in renderers)
                    foreach(Material mat in rendererObj.materials)
                        mat.SetFloat("_AlphaFactor", 0.0f);
            }
            else
            {
                // Leaves the icon fully visible when no spot prefab is set.
                if (null == prefabMapSpot)
                    return;

                // Recomputed with the same inputs as the spot's pin type, so the icon's visibility
                // matches its pin.
                MapPinType mapType = GetMapSpotType(currentTheme, stageUnlock, index);

                if (mapType == MapPinType.Closed)
                {
                    Renderer[] renderers = mapIcon.GetComponentsInChildren<Renderer>();
                    foreach(Renderer rendererObj in renderers)
                        foreach(Material mat in rendererObj.materials)
                            mat.SetFloat("_AlphaFactor", 0.0f);
                }
            }
        }
    }

    /// <summary>
    /// GenerateMapIcon
    /// </summary>
    public void GenerateMapIcon(ThemeData currentTheme, int index, bool immediately = false, bool newStageUnlocked = false)
    {
        // Unlike GenerateMapIconMultiple, this builds the icon first and runs without a delay, so
        // the spot is parented to the new icon straight away; the clear data is always null.
        StageData stageData = GameDataManager.Instance.StageTable.GetStageData(currentTheme.stageArray[index]);
        if(stageData == null)
            return;

        FileLogManager.Instance.WriteLog(FileLogName.NoticeFlow.ToString(), "GenerateMapIcon");
        SetShowMapIconSpeed();

        GameObject mapIcon = GenerateMapIcon(stageData, index);

        // 지도 스팟 생성
        if(newStageUnlocked == true)
        {
            List<Material> tempMatArray = new List<Material>();

            Renderer[] renderers = mapIcon.GetComponentsInChildren<Renderer>();
            foreach(Renderer rendererObj in renderers)
            {
                foreach(Material mat in rendererObj.materials)
                {
                    mat.SetFloat("_AlphaFactor", 0.0f);
                    tempMatArray.Add(mat);
                }
            }

            AlphaFactorIncrease alphaFactorIncrease = mapIcon.AddComponent<AlphaFactorIncrease>();
            alphaFactorIncrease.targetMaterialArray = tempMatArray.ToArray();
            alphaFactorIncrease.alpha = 0.0f;
            alphaFactorIncrease.alphaTo = 1.0f;
            alphaFactorIncrease.alphaSpeed = 1.0f / NewIconShowTime;
            alphaFactorIncrease.delay = showNewRoadDelay + NewRoadShowTime;

            // Created after the icon, so GenerateMapSpot's own positioning already uses this
            // icon's Dummy_IconRoot.
            GenerateMapSpot(currentTheme, index, MapPinType.NewStageUnlocked, null);
        }
        else
        {
            cUnlockedStageInfo stageUnlock = PlayDataManager.Instance.GetUnlockedStageInfo(currentTheme.stageArray[index]);

            if(stageUnlock == null)
            {
                Renderer[] renderers = mapIcon.GetComponentsInChildren<Renderer>();
                foreach(Renderer rendererObj in renderers)
                    foreach(Material mat in rendererObj.materials)
                        mat.SetFloat("_AlphaFactor", 0.0f);

                UI_MapSpot mapSpot = GenerateMapSpot(currentTheme, index, MapPinType.Disabled, null);
            }
            else
            {
                // Returning here also skips the last-stage check below.
                if (null == prefabMapSpot)
                    return;

                UI_MapSpot mapSpot = GenerateMapSpot(currentTheme, index, GetMapSpotType(currentTheme, stageUnlock, index), null);

                // Uses the pin type stored in the spot to decide whether a Closed stage's icon
                // stays invisible.
                if (mapSpot.GetMapPinType() == MapPinType.Closed)
                {
                    Renderer[] renderers = mapIcon.GetComponentsInChildren<Renderer>();
                    foreach(Renderer rendererObj in renderers)
                        foreach(Material mat in rendererObj.materials)
                            mat.SetFloat("_AlphaFactor", 0.0f);
                }
            }
        }

        // Walks back to the last non-zero stage id, treating zeros as empty slots, and breaks
        // after it. With {11, 12, 13, 0, 0}, only 13 is compared, so the notice fires only for
        // that stage.
        for (int i = currentTheme.stageArray.Length - 1; i >= 0; --i)
        {
            if (currentTheme.stageArray[i] == 0)
                continue;

            // 최종 스테이지인 경우 - 안내문 처리 (2016.12.13)
            if (currentTheme.stageArray[i] == stageData.id)
            {
                UI_MapSpot.DoneNoticeLastStage();
            }
            
            break;
        }
    }

    /// <summary>
    /// GenerateMapIcon
    /// </summary>
    private GameObject GenerateMapIcon(StageData stageData, int index)
    {
        // Controls whether the icon's "FX" child is active.
        bool unlocked = PlayDataManager.Instance.IsUnlockedStage(stageData.id);
        GameObject goPrefabMapIcon = GetPrefabMapIcon(stageData.spotImagePath);          
        GameObject goFX = null;

        GameObject goMapIcon = GameObject.Instantiate(goPrefabMapIcon);
        // The root takes this map's layer while each child takes the dummy's layer, so both must
        // be set for the icon to render with its dummy.
        goMapIcon.layer = gameObject.layer;

        // Only direct children are checked for the "Dummy_IconRoot" and "FX" names.
        for (int i = 0; i < goMapIcon.transform.childCount; ++i)
        {
            Transform child = goMapIcon.transform.GetChild(i);
            child.gameObject.layer = dummyArray[index].gameObject.layer;

			
			if (child.name.Equals("Dummy_IconRoot"))
			{
				_mapSpotDummy = child;
			}
			else if (child.name.Equals("FX"))
            {
                goFX = child.gameObject;
            }
        }

        if (null != goFX)
            goFX.SetActive(unlocked);

        // Local scale, position and rotation are reset after reparenting so the icon sits exactly
        // on its dummy.
        goMapIcon.transform.parent = dummyArray[index];
		goMapIcon.transform.localScale = Vector3.one;
		goMapIcon.transform.localPosition = Vector3.zero;
		goMapIcon.transform.localEulerAngles = new Vector3(90.0f, -180.0f, 0.0f);
        // The icon prefab's root must carry an Animation component.
        goMapIcon.GetComponent<Animation>().Play();

        _mapIconArray.Add(goMapIcon);

        return goMapIcon;
    }

    /// <summary>
    /// GenerateMapSpot
    /// </summary>
    private UI_MapSpot GenerateMapSpot(ThemeData currentTheme, int index, MapPinType pinType, MultipleClearStageData clearStageData)
    {   
		FileLogManager.Instance.WriteLog(FileLogName.NoticeFlow.ToString(), "GenerateMapSpot - clearStageData: " + clearStageData);
        
		// Instantiating a component returns the copy's component, so the cast gives the new spot.
		UI_MapSpot mapSpot = GameObject.Instantiate(prefabMapSpot) as UI_MapSpot;
        // Positioned before Init, under whatever _mapSpotDummy holds at this moment.
        SetMapSpotPosition(mapSpot);
        mapSpot.Init(currentTheme, index, pinType, clearStageData);

        // 팝업을 위해서 생성된 스팟들 저장
        _mapSpotList.Add(mapSpot);

        return mapSpot;
    }

    /// <summary>
    /// SetMapSpotPosition
    /// </summary>
    private void SetMapSpotPosition(UI_MapSpot spot)
    {
        // A null spot is ignored, so callers can pass one that was never created.
        if (null == spot)
            return;

        spot.transform.parent = _mapSpotDummy;
        // Copying the prefab's local transform gives every spot the same offset from its icon
        // root.
        spot.transform.localScale = prefabMapSpot.transform.localScale;		
        spot.transform.localRotation = prefabMapSpot.transform.localRotation;
		spot.transform.localPosition = prefabMapSpot.transform.localPosition;
        // Called after reparenting so the spot can refresh its position relative to its new
        // parent.
        spot.UpdatePosition();
    }

    /// <summary>
    /// SetShowSpeed
    /// </summary>
    private void SetShowMapIconSpeed()
    {
        // Allocated once; its size comes from roadLengthArray's length at the first call.
        if (_mapIconShowDelayArray == null)
        {
            _mapIconShowDelayArray = new float[roadLengthArray.Length + 1];
        }

        _mapIconShowDelayArray[0] = 0.0f;
        for(int i = 1; i < _mapIconShowDelayArray.Length; ++i)
        {
            // Example: roadLengthArray {0.8, 0.6} with speed 4 gives {0, 0.1, 0.075}.
            _mapIconShowDelayArray[i] = (roadLengthArray[i-1] * 0.5f) / showRoadSpeed;
        }
    }

    /// <summary>
    /// GetShowSpeed
    /// </summary>
    public float GetShowMapIconSpeed(int index)
    {
        // Valid indices run from 0 to roadLengthArray.Length; the table is null until a Generate
        // method has run.
        return _mapIconShowDelayArray[index];
    }

    /// <summary>
    /// ShowRoad
    /// </summary>
    public void ShowRoad(int index, bool isNewRoad)
    {
        // Searches only the direct children of this map for the road name.
        int roadCount = this.transform.childCount;
        for(int i = 0; i < roadCount; ++i)
        {
            Transform temp = this.transform.GetChild(i);

            if(temp.name.Equals(RoadName + (index + 1)))/// 길2~6에 해당함 (2016.12.6)
            {
                    SkinnedMeshRenderer skinnedMeshRender = temp.GetComponent<SkinnedMeshRenderer>();
                    // An existing fade component is reused, so calling again restarts the fade
                    // from 0.
                    AlphaFactorIncrease kAlpha = temp.GetComponent<AlphaFactorIncrease>();
                    if (null == kAlpha)
                    {
                        kAlpha = temp.gameObject.AddComponent<AlphaFactorIncrease>();
                    }

			        kAlpha.alpha = 0.0f;
			        // Simplifies to half the road length: 0.8 gives a target alpha of 0.4.
			        kAlpha.alphaTo = 0.5f - ((1.0f - roadLengthArray[index]) * 0.5f); 
                    if (isNewRoad == true)
                    {
                        // Sets the rate so the fade finishes in NewRoadShowTime: 0.4 / 1.0 = 0.4.
                        kAlpha.alphaSpeed = (kAlpha.alphaTo - kAlpha.alpha) / NewRoadShowTime;
                    }
                    else
                    {
                        kAlpha.alphaSpeed = showRoadSpeed;
                    }
			        // Accessing .material gives this renderer its own instance, so fading one road
			        // leaves the others unchanged.
			        kAlpha.targetMaterial = skinnedMeshRender.material;

			        kAlpha.enabled = true;
                    temp.gameObject.SetActive(true);
                    // Only the first matching child is revealed.
                    break;
            }
        }
    }

    /// <summary>
    /// GetMapSpotType
    /// </summary>
	private MapPinType GetMapSpotType(ThemeData themeData, cUnlockedStageInfo stageUnlock, int index)
	{
        // Priority: first clear, then new record, then the latest unlocked stage, then ordinary
        // unlock info; anything else stays Disabled.
        cUnlockedStageInfo newUnlockedStageInfo = PlayDataManager.Instance.LatestUnlockedStage;

        MapPinType type = MapPinType.Disabled;

        if (Util.IsNewCleared(themeData.stageArray[index]))
        {
            type = MapPinType.FirstClear;
        }
        else if(Util.IsNewRecord(themeData.stageArray[index]))
        {
            type = MapPinType.NewRecord;
        }
        else if(themeData.stageArray[index] == newUnlockedStageInfo.stageGuid)
		{
            type = MapPinType.NewStageUnlocked;
            // The latest unlocked stage shows as Cleared, not new, if it has ever been cleared.
            if(newUnlockedStageInfo.bestClearingTypeEver != ClearType.Clear_Not)
            {
                type = MapPinType.Cleared;
            }
        }
        else if(stageUnlock != null)
		{
            // 새로운 스테이지 처리된 상황 ( 새로운 스테이지 해금, New, 클리어, 연출 )
            if(stageUnlock.bestClearingTypeEver != ClearType.Clear_Not)
            {
                type = MapPinType.Cleared;
            }
            else
            {
                type = MapPinType.Enabled;
            }
        }

        return type;
    }

    /// <summary>
    /// RemoveMapIcons
    /// </summary>
    public void RemoveMapIcons()
    {
        // 맵 스팟 삭제
        foreach(GameObject mapIcon in _mapIconArray)
        {
            GameObject.Destroy(mapIcon);
        }
        // Spots stored in _mapSpotList are destroyed and cleared here as well.
        foreach(UI_MapSpot mapSpot in _mapSpotList)
        {
            // Spots already destroyed elsewhere compare equal to null in Unity and are skipped.
            if (mapSpot != null)
                GameObject.Destroy(mapSpot.gameObject);
        }
        // Both lists are emptied so later generation starts fresh and findMapSpot does not return
        // destroyed spots.
        _mapSpotList.Clear();
        _mapIconArray.Clear();
    }

    /// <summary>
    /// HideRoads
    /// </summary>
    public void HideRoads()
    {
        // Deactivates every tracked map icon; the road objects in roadArray are left as they are.
        foreach(GameObject mapIcon in _mapIconArray)
        {
            mapIcon.SetActive(false);
        }
    }

    /// <summary>
    /// CloneBookMap
    /// </summary>
    public void CloneBookMap(Transform parent, bool left, bool reverseAppear = false)
    {
        // Duplicates the whole animated map object under the given parent, leaving this map
        // unchanged.
        Animation cloneMapAnimation = GameObject.Instantiate(mapAnimation) as Animation;
        cloneMapAnimation.transform.parent = parent;
        cloneMapAnimation.transform.localPosition = Vector3.zero;
        // Forward mode plays clip 3 for the left side and clip 5 for the right.
        if (reverseAppear == false)
        {
            if (left == true)
            {
                cloneMapAnimation.Play(_aniNameArray[3]);
            }
            else
            {
                cloneMapAnimation.Play(_aniNameArray[5]);
            }
        }
        else
        {
            // Starting at normalized time 1 with speed -1 plays the opening clip backwards.
            cloneMapAnimation[_aniNameArray[0]].normalizedTime = 1.0f;
            cloneMapAnimation[_aniNameArray[0]].speed = -1.0f;
            cloneMapAnimation.Play(_aniNameArray[0]);

            // Assigns the parent's layer to the whole clone, children included.
            NGUITools.SetLayer(cloneMapAnimation.gameObject, parent.gameObject.layer);
        }

        // After 0.25 seconds the clone's book bone root is hidden.
        StartCoroutine(HideBookMap(0.25f, cloneMapAnimation.gameObject));
    }

    /// <summary>
    /// Coroutine HideBookMap
    /// </summary>
    public IEnumerator HideBookMap(float time, GameObject bookMap)
    {
        yield return new WaitForSeconds(time);
        
        // If the child is missing, the clone is left visible.
        Transform trans = bookMap.transform.FindChild("Bone_BigBook_Root");

        if( trans != null )
            trans.gameObject.SetActive(false);
    }

    /// <summary>
    /// Hide
    /// </summary>
    public void Hide()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// OnStageEnter
    /// </summary>
	public void OnStageEnter()
	{
		for (int i = 0; i < _mapIconArray.Count; ++i)
		{
			GameObject obj = _mapIconArray[i];
			// Spots sit under the icon's Dummy_IconRoot, so searching the icon's children finds
			// them; icons without a spot are skipped.
			UI_MapSpot mapSpot = obj.GetComponentInChildren<UI_MapSpot>();
			if (null == mapSpot)
				continue;

			mapSpot.OnStageEnter();
		}
	}

    /// <summary>
    /// OnDebugCancelStageEnter
    /// </summary>
    public void OnDebugCancelStageEnter()
    {
        for (int i = 0; i < _mapIconArray.Count; ++i)
        {
            GameObject obj = _mapIconArray[i];
            UI_MapSpot mapSpot = obj.GetComponentInChildren<UI_MapSpot>();
            if (null == mapSpot)
                continue;

            mapSpot.OnDebugCancelStageEnter();
        }
    }

    /// <summary>
    /// OnDestroy
    /// </summary>
    private void OnDestroy()
    {
        // Only clears the singleton if no newer instance has replaced it.
        if (this == Instance)
            Instance = null;
    }

    /// <summary>
    /// Linear search that returns the first spot with a matching stage id, or null if none matches.
    /// </summary>
    public UI_MapSpot findMapSpot(int stageId)
    {
        UI_MapSpot retMapSpot = null;
        int listCount = _mapSpotList.Count;
        for (int i = 0; i < listCount; i++)
        {
            if (_mapSpotList[i].StageID == stageId)
            {
                retMapSpot = _mapSpotList[i];
                break;
            }
        }
        return retMapSpot;
    }
}
