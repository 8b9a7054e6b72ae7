/*
 * Scrolling list of scenario stages that keeps the lobby's current theme in step with the scroll
 * position and plays a selected scene's dialog, optionally inside a separately loaded cinematic
 * scene. Awake builds an order-id-to-stage map that feeds the recycled list slots. A polling
 * coroutine turns the scroll offset into a theme change. A theme change from elsewhere triggers an
 * animated, motion-blurred drag to that theme's first stage. Playing a scene fades a cover in,
 * loads the cinematic if the scene names one, shows the dialog, and on dialog end tears the covers
 * down, restores the lobby camera, render settings and BGM, and fades a fresh cover back out.
 * Several screen covers exist at once, each tracked by a field that is nulled whenever its object
 * is destroyed.
 */
using ProjectA;
using System;
using System.Collections;
using System.Collections.Generic;

public class UI_ScenarioPlayer : UIBase
{
  /// <summary>
  /// Stages keyed by their orderId, so list index i shows the stage with orderId i + 1.
  /// </summary>
  private Dictionary<int, StageData> _stageDataDict = new Dictionary<int, StageData>();
  private List<UIScenarioPlayerSlot> _slotList = new List<UIScenarioPlayerSlot>();
  public UIScenarioPlayerSlot prefabScenarioSlot;
  public int generateSlotCount = 5;
  public float playEndFadeTime = 4f;
  public float autoDragDuration = 2f;
  private MotionBlur _cameraMotionBlur;
  private ThemeData[] _themeDataArray;
  private UI_ScreenCover _coverPlayer;
  private UI_ScreenCover _coverDialog;
  public UnityEngine.Transform transformScrollPanel;
  public UnityEngine.Transform transformTexturePanel;
  public UIDraggablePanel draggablePanelScenario;
  public float slotHeight;
  public UnityEngine.AnimationCurve autoDragCurve;
  public UnityEngine.AnimationCurve blurCurve;
  public TweensPlayer tweensPlayer;
  private RenderSettingApplyer _lobbyRenderSettingApplyer;
  public UnityEngine.BoxCollider colliderCloseButton;
  private string _cinematicSceneName;
  private bool _slotInitialized;
  private bool _destroying;
  private bool _beginScenario;
  /// <summary>
  /// Visible cell count (panel height over cell height plus padding), computed once on first use
  /// and then reused.
  /// </summary>
  private float _viewCountRatio;
  /// <summary>
  /// Theme the list was last positioned for; compared with PlayDataManager's current theme to tell
  /// scroll-driven changes from external ones.
  /// </summary>
  private int _currentThemeId;
  /// <summary>
  /// Non-null while DragCoroutine runs; UpdateChangeTheme skips its sampling during that time so
  /// the animated scroll does not feed back into theme changes.
  /// </summary>
  private UnityEngine.Coroutine _dragCoroutine;
  private bool _loadCinematicScene;
  /// <summary>
  /// BGM position saved just before a scenario plays, used to resume the lobby BGM in
  /// OnEndScenario.
  /// </summary>
  private float _prevBgmTime;
  private SceneData _reservedSceneData;
  /// <summary>
  /// Together with _hideCoverDelay, defers HideCover2 to Update after the given number of seconds.
  /// </summary>
  private bool _hideCoverByUpdate;
  private float _hideCoverDelay;
  public bool enableLightMapLoad = true;
  private UnityEngine.LightmapData[] srcLightmaps;
  /// <summary>
  /// Drag displacement (as a drag-amount ratio) at which blur reaches blurMax; see DragCoroutine.
  /// </summary>
  public float blurSpeedRatio = 0.2f;
  public float blurMax = 0.78f;

  private void Awake()
  {
    // Returning here on a null table leaves the blur, the theme subscription and the stage map
    // unset.
    this._themeDataArray = Singleton<GameDataManager>.Instance.ThemeTable.GetSortedThemeDataArray();
    if (this._themeDataArray == null)
      return;
    this._cameraMotionBlur = Singleton<UIManager>.Instance.uiCameraMotionBlur.GetComponent<MotionBlur>();
    this._cameraMotionBlur.enabled = false;
    // Removed again in OnDestroy.
    Singleton<PlayDataManager>.Instance.OnCurrentThemeChanged += new Action(this.OnThemeChanged);
    this.InitStageDataDict();
    GameModeLobby gameMode = Singleton<GameFramework>.Instance.GetGameMode() as GameModeLobby;
    if (null != gameMode)
      gameMode.SetGlobalMenuVisible(false);
    UIBase ui = Singleton<UIManager>.Instance.GetUI("LineNotice");
    if (null != ui)
    {
      UIPanel component = ui.GetComponent<UIPanel>();
      // Fades the line notice from 1 to 0 while the player is open; OnClose fades it back in.
      Singleton<UIAlphaProcessor>.Instance.AddUI(component, 1f, 0.0f, 2f, null);
    }
    if (!UI_BookShelf.IsExistInstance())
      return;
    // Lobby render settings, reapplied after a cinematic scene and on destroy.
    this._lobbyRenderSettingApplyer = UI_BookShelf.Instance.gameObject.GetComponent<RenderSettingApplyer>();
  }

  private void Start()
  {
    // Positions the list before UpdateChangeTheme starts reading the scroll offset.
    this.ApplyThemeData();
    this.StartCoroutine(this.UpdateChangeTheme());
  }

  /// <summary>
  /// Walks every theme's stage ids; zero entries and ids with no StageData are skipped, and when
  /// two stages share an orderId the first one found is kept.
  /// </summary>
  private void InitStageDataDict()
  {
    for (int index1 = 0; index1 < this._themeDataArray.Length; ++index1)
    {
      ThemeData themeData = this._themeDataArray[index1];
      if (themeData != null)
      {
        for (int index2 = 0; index2 < themeData.stageArray.Length; ++index2)
        {
          if (themeData.stageArray[index2] != 0)
          {
            StageData data = Singleton<GameDataManager>.Instance.StageTable.GetData(themeData.stageArray[index2]);
            if (data != null && !this._stageDataDict.ContainsKey(data.orderId))
              this._stageDataDict.Add(data.orderId, data);
          }
        }
      }
    }
  }

  /// <summary>
  /// Every 0.2 s, turns the vertical scroll offset into a stage orderId and asks the bookshelf to
  /// step to that stage's theme. Example: cell+padding 100, 10 items, fullHeight 1000, clipOffset.y
  /// -250: ratio 0.25, (int)(2.5)+1 = 3, and since 0.25 is not a whole number it becomes 4. At
  /// offset 0 the ratio is 0 and the id stays 1.
  /// </summary>
  private IEnumerator UpdateChangeTheme()
  {
    // Heights are read once, so the list size is taken as fixed for the life of the coroutine.
    float cellHeight = this.draggablePanelScenario.CellHeight + this.draggablePanelScenario.CellPaddingHeight;
    float fullHeight = cellHeight * this.draggablePanelScenario.GetItemCount();
    ThemeDataHandler themeTable = Singleton<GameDataManager>.Instance.ThemeTable;
    while (true)
    {
      yield return new UnityEngine.WaitForSeconds(0.2f);
      if (this._dragCoroutine != null)
        continue;
      float currentRatio = -this.draggablePanelScenario.panel.clipOffset.y / fullHeight;
      int stageOrderId = (int) (currentRatio * this.draggablePanelScenario.GetItemCount()) + 1;
      if (!MathUtil.NearlyEqual(currentRatio, (int) currentRatio, float.Epsilon))
        ++stageOrderId;
      ThemeData themeData = themeTable.GetThemeDataByStageOrderId(stageOrderId);
      if (themeData == null)
        continue;
      int calculatedThemeId = themeData.id;
      if (calculatedThemeId == Singleton<PlayDataManager>.Instance.CurrentThemeID)
        continue;
      // Recording the new id first makes OnThemeChanged see matching ids if the step below raises
      // OnCurrentThemeChanged, so no auto-drag is started for a change the user's own scroll
      // caused.
      this._currentThemeId = calculatedThemeId;
      if (calculatedThemeId < Singleton<PlayDataManager>.Instance.CurrentThemeID)
        UI_BookShelf.Instance.OnThemePrev(true);
      else
        UI_BookShelf.Instance.OnThemeNext(true, true);
    }
  }

  /// <summary>
  /// Sizes the list to the stage map (re-initialising only when the count differs) and scrolls it
  /// so the current theme's first valid stage is on top.
  /// </summary>
  private void ApplyThemeData()
  {
    if (this.draggablePanelScenario.GetItemCount() != this._stageDataDict.Count)
    {
      this.draggablePanelScenario.Init(this._stageDataDict.Count, new Action<UIListItem, int>(this.OnChangeIndex));
      this.draggablePanelScenario.SetDragAmount(0.0f, 0.0f, false);
    }
    else
      this.draggablePanelScenario.ResetData();
    ThemeData data = Singleton<GameDataManager>.Instance.ThemeTable.GetData(Singleton<PlayDataManager>.Instance.CurrentThemeID);
    // Falls back to orderId 1 when the theme has no valid stage.
    int num = 1;
    for (int index = 0; index < data.stageArray.Length; ++index)
    {
      if (data.stageArray[index] != 0)
      {
        StageData stageData = Singleton<GameDataManager>.Instance.StageTable.GetData(data.stageArray[index]);
        if (stageData != null)
        {
          num = stageData.orderId;
          break;
        }
      }
    }
    if (this._viewCountRatio == 0.0)
      this._viewCountRatio = (float) ((double) this.draggablePanelScenario.panel.height / (this.draggablePanelScenario.CellHeight + (double) this.draggablePanelScenario.CellPaddingHeight));
    // Drag amount spans the scrollable range count minus visible cells. Example: 20 stages, panel
    // 500, cell+padding 100 gives 5 visible; first stage orderId 6 gives (6-1)/(20-5) = 0.333.
    float dragAmount = (num - 1) / (this._stageDataDict.Count - this._viewCountRatio);
    this.draggablePanelScenario.SetDragAmount(0.0f, dragAmount, false);
    // From here OnThemeChanged may start auto-drags.
    this._slotInitialized = true;
    this._currentThemeId = Singleton<PlayDataManager>.Instance.CurrentThemeID;
  }

  /// <summary>
  /// Reacts only to theme changes not caused by UpdateChangeTheme; any running drag is stopped and
  /// restarted toward the new theme.
  /// </summary>
  private void OnThemeChanged()
  {
    if (!this._slotInitialized || this._currentThemeId == Singleton<PlayDataManager>.Instance.CurrentThemeID)
      return;
    if (this._dragCoroutine != null)
      this.StopCoroutine(this._dragCoroutine);
    this._currentThemeId = Singleton<PlayDataManager>.Instance.CurrentThemeID;
    this._dragCoroutine = this.StartCoroutine(this.DragCoroutine());
  }

  /// <summary>
  /// Entry from a slot's prologue or epilogue button: blocks the close button, puts an opaque cover
  /// over the texture panel and fades it in; the scene is kept for ScreenCoverAppearComplete, which
  /// runs when the fade finishes.
  /// </summary>
  private void OnBeginScenario(SceneData sceneData)
  {
    this._loadCinematicScene = false;
    this._beginScenario = true;
    this.colliderCloseButton.enabled = false;
    this.CreateCoverPlayer();
    this._reservedSceneData = sceneData;
    Singleton<UIAlphaProcessor>.Instance.AddUI(this._coverPlayer.spriteCover, 0.0f, 1f, 3f, new UIAlphaProcessor.AlphaComplete(this.ScreenCoverAppearComplete));
    this.tweensPlayer.PlayTween_ChildrenByAction(UITweener.ActionType.Show, true);
  }

  /// <summary>
  /// Replaces any existing player cover: its pending fade is removed before it is destroyed, and
  /// the new cover starts fully opaque with a screen-sized collider that swallows input until
  /// HideCoverRest removes it.
  /// </summary>
  private void CreateCoverPlayer()
  {
    if (null != this._coverPlayer)
    {
      Singleton<UIAlphaProcessor>.Instance.Remove(this._coverPlayer.spriteCover.gameObject);
      UnityEngine.Object.Destroy(this._coverPlayer.gameObject);
      this._coverPlayer = null;
    }
    this._coverPlayer = Singleton<UIManager>.Instance.CreateUI<UI_ScreenCover>("ScreenCover", true, false, this.transform, true);
    this._coverPlayer.transform.localPosition = this.transformTexturePanel.localPosition - new UnityEngine.Vector3(0.0f, 130f, 0.0f);
    // The cover is put on the UIMotionBlur layer.
    this._coverPlayer.gameObject.layer = UnityEngine.LayerMask.NameToLayer("UIMotionBlur");
    this._coverPlayer.spriteCover.depth = 200;
    this._coverPlayer.spriteCover.alpha = 1f;
    UnityEngine.BoxCollider boxCollider = this._coverPlayer.gameObject.AddComponent<UnityEngine.BoxCollider>();
    boxCollider.size = new UnityEngine.Vector3(UnityEngine.Screen.width, UnityEngine.Screen.height, 1f);
  }

  /// <summary>
  /// Runs once the begin-scenario cover is opaque; sets up a cover hide after 0.35 s and starts the
  /// dialog, either directly or after loading the cinematic scene.
  /// </summary>
  private void ScreenCoverAppearComplete(UIRect ui, float alpha)
  {
    if (null != this._coverPlayer)
    {
      this._hideCoverByUpdate = true;
      this._hideCoverDelay = 0.35f;
    }
    // Cleared so OnEndScenario unloads a cinematic only if ShowDialogWithCinematic actually
    // finished loading it.
    this._cinematicSceneName = string.Empty;
    this.srcLightmaps = null;
    string cinematicSceneName = this._reservedSceneData.cinematicSceneName;
    string assetBundlePath = ProjectA.Util.GetAssetBundlePath("scene", cinematicSceneName);
    // Resume point is 0.1 s earlier than the current BGM time, clamped at 0.
    this._prevBgmTime = UnityEngine.Mathf.Max(0.0f, Singleton<SoundManager>.Instance.GetBgmCurrentTime() - 0.1f);
    Singleton<UIManager>.Instance.uiSelectStage3dCamera.cachedCamera.enabled = false;
    if (!string.IsNullOrEmpty(this._reservedSceneData.cinematicSceneName))
    {
      this.StartCoroutine(this.ShowDialogWithCinematic(this._reservedSceneData));
      this.StartCoroutine(this.CheckCinematicFinished(this._reservedSceneData));
      this.CreateDialogCover();
    }
    else
    {
      if (null != Singleton<UIManager>.Instance.Dialog)
        Singleton<UIManager>.Instance.DestroyDialog();
      Singleton<UIManager>.Instance.CreateDialog();
      // Removing before adding leaves exactly one OnDialogEnd subscription even if the same dialog
      // was already hooked.
      Singleton<UIManager>.Instance.Dialog.dialogBeforeEndListener -= new Action(this.OnDialogEnd);
      Singleton<UIManager>.Instance.Dialog.dialogBeforeEndListener += new Action(this.OnDialogEnd);
      Singleton<UIManager>.Instance.Dialog.PlayByScenarioPlayer = true;
      Singleton<UIManager>.Instance.Dialog.Show(this._reservedSceneData, true);
      this.CreateDialogCover();
    }
  }

  /// <summary>
  /// Waits for a CinematicPlayer whose name equals the cinematic scene name to report finished (or
  /// be destroyed), then makes the dialog cover opaque. FindObjectsOfTypeAll is polled each frame
  /// until at least one player exists; if none matches by name the cover is set at once.
  /// </summary>
  private IEnumerator CheckCinematicFinished(SceneData sceneData)
  {
    UnityEngine.Object[] cinematicPlayers = null;
    while (cinematicPlayers == null || cinematicPlayers.Length == 0)
    {
      cinematicPlayers = UnityEngine.Resources.FindObjectsOfTypeAll(typeof (CinematicPlayer));
      yield return null;
    }
    for (int index = 0; index < cinematicPlayers.Length; ++index)
    {
      CinematicPlayer cinematicPlayer = (CinematicPlayer) cinematicPlayers[index];
      if (string.Compare(cinematicPlayer.name, sceneData.cinematicSceneName) == 0)
      {
        while (null != cinematicPlayer && !cinematicPlayer.IsFinish(cinematicPlayer.name))
          yield return null;
        break;
      }
    }
    this.SetDialogCoverAlpha(1f);
  }

  /// <summary>
  /// Fullscreen cover under the UIManager root, created opaque; its alpha is later driven by
  /// SetDialogCoverAlpha and faded away in OnEndScenario.
  /// </summary>
  private void CreateDialogCover()
  {
    if (null != this._coverDialog)
    {
      Singleton<UIAlphaProcessor>.Instance.Remove(this._coverDialog.spriteCover.gameObject);
      UnityEngine.Object.Destroy(this._coverDialog.gameObject);
      this._coverDialog = null;
    }
    this._coverDialog = Singleton<UIManager>.Instance.CreateUI<UI_ScreenCover>("ScreenCover", true, false, Singleton<UIManager>.Instance.transform, true);
    this._coverDialog.spriteCover.alpha = 1f;
  }

  /// <summary>
  /// Counts the deferred-hide delay down each frame; on reaching zero it clears the flag so
  /// HideCover2 runs exactly once. Skipped while closing.
  /// </summary>
  private void Update()
  {
    if (!this._hideCoverByUpdate || this._destroying)
      return;
    this._hideCoverDelay -= TimeManager.GetUnscaledDeltaTime();
    if (this._hideCoverDelay > 0.0)
      return;
    this._hideCoverDelay = 0.0f;
    this._hideCoverByUpdate = false;
    this.HideCover2();
  }

  /// <summary>
  /// Fades the player cover from 1 to 0 and destroys it; a cover is recreated first if it is
  /// already gone, and any running fade on it is dropped so the two do not compete.
  /// </summary>
  private void HideCover2()
  {
    if (null == this._coverPlayer)
      this.CreateCoverPlayer();
    Singleton<UIAlphaProcessor>.Instance.Remove(this._coverPlayer.spriteCover.gameObject);
    Singleton<UIAlphaProcessor>.Instance.AddUI(this._coverPlayer.spriteCover, 1f, 0.0f, 3f, new UIAlphaProcessor.AlphaComplete(this.DestroyCoverPlayer));
  }

  private void DestroyCoverPlayer(UIRect ui, float alpha)
  {
    UnityEngine.Object.Destroy(this._coverPlayer.gameObject);
    this._coverPlayer = null;
  }

  private void OnDialogEnd()
  {
    this.OnEndScenario();
  }

  /// <summary>
  /// Saves the current lightmaps, loads the cinematic scene additively (from local resources or an
  /// asset bundle depending on resource type), and only then records its name and shows a fresh
  /// dialog for the scene.
  /// </summary>
  private IEnumerator ShowDialogWithCinematic(SceneData sceneData)
  {
    this.srcLightmaps = UnityEngine.LightmapSettings.lightmaps;
    if (Singleton<GameFramework>.Instance.GetResourceType() == ResourceType.Local)
    {
      UnityEngine.AsyncOperation asyncOperation = Singleton<SceneManager>.Instance.LoadSceneAsync(sceneData.cinematicSceneName, true);
      yield return asyncOperation;
    }
    else
    {
      AssetBundleLoadOperation loadOperation = AssetBundleManager.LoadLevelAsync(ProjectA.Util.GetAssetBundlePath("scene", sceneData.cinematicSceneName), sceneData.cinematicSceneName, true);
      yield return loadOperation;
    }
    this._cinematicSceneName = sceneData.cinematicSceneName;
    if (null != Singleton<UIManager>.Instance.Dialog)
      Singleton<UIManager>.Instance.DestroyDialog();
    Singleton<UIManager>.Instance.CreateDialog();
    Singleton<UIManager>.Instance.Dialog.dialogBeforeEndListener -= new Action(this.OnDialogEnd);
    Singleton<UIManager>.Instance.Dialog.dialogBeforeEndListener += new Action(this.OnDialogEnd);
    Singleton<UIManager>.Instance.Dialog.PlayByScenarioPlayer = true;
    Singleton<UIManager>.Instance.Dialog.Show(sceneData, true);
  }

  /// <summary>
  /// Builds lightmaps from up to 12 textures named by index under the scene's lightmap folder;
  /// missing indices are skipped, so the array holds only the found textures, in index order, and
  /// replaces the global lightmap set.
  /// </summary>
  private void LoadLightMap(SceneData sceneData)
  {
    if (!this.enableLightMapLoad)
    {
      this.srcLightmaps = null;
    }
    else
    {
      List<UnityEngine.LightmapData> lightmapDataList = new List<UnityEngine.LightmapData>();
      for (int index = 0; index < 12; ++index)
      {
        UnityEngine.Texture2D texture2D = ProjectA.Util.ResourceLoad<UnityEngine.Texture2D>(Singleton<GameFramework>.Instance.GetResourceType(), string.Format("{0}/{1}/Lightmap-{2}_comp_light", "8.LightMap", sceneData.cinematicSceneName, index));
        if (!(null == texture2D))
        {
          UnityEngine.LightmapData lightmapData = new UnityEngine.LightmapData();
          lightmapData.lightmapFar = texture2D;
          lightmapDataList.Add(lightmapData);
        }
      }
      UnityEngine.LightmapSettings.lightmaps = lightmapDataList.ToArray();
    }
  }

  /// <summary>
  /// Completion callback for the dialog cover's last fade; destroys the faded object it is handed.
  /// </summary>
  private void DestroyCoverDialog(UIRect ui, float alpha)
  {
    if (!(null != ui))
      return;
    UnityEngine.Object.Destroy(ui.gameObject);
  }

  /// <summary>
  /// Tears down a finished scenario. The dialog cover is handed to a short fade and forgotten at
  /// once, so later SetDialogCoverAlpha calls do nothing. Then a fullscreen cover fades in and,
  /// when done, StartScenarioPlayerCover takes over. The cinematic scene is unloaded, lobby render
  /// settings are reapplied and the lobby BGM resumes from the saved time.
  /// </summary>
  private void OnEndScenario()
  {
    if (null != this._coverDialog)
    {
      Singleton<UIAlphaProcessor>.Instance.AddUI(this._coverDialog.spriteCover, 1f, 0.9f, 0.1f, new UIAlphaProcessor.AlphaComplete(this.DestroyCoverDialog));
      this._coverDialog = null;
    }
    this._beginScenario = false;
    this.colliderCloseButton.enabled = true;
    if (null != this._coverPlayer)
    {
      Singleton<UIAlphaProcessor>.Instance.Remove(this._coverPlayer.spriteCover.gameObject);
      UnityEngine.Object.Destroy(this._coverPlayer.gameObject);
      this._coverPlayer = null;
    }
    // Removes any registered ScreenCover before a new one is created under the same name.
    Singleton<UIManager>.Instance.DestroyUI("ScreenCover");
    Singleton<UIManager>.Instance.uiSelectStage3dCamera.cachedCamera.enabled = true;
    UI_ScreenCover uiScreenCover = Singleton<UIManager>.Instance.CreateUI<UI_ScreenCover>("ScreenCover", true, true, null, true);
    Singleton<UIAlphaProcessor>.Instance.AddUI(uiScreenCover.spriteCover, 0.0f, 1f, 6f, new UIAlphaProcessor.AlphaComplete(this.StartScenarioPlayerCover));
    if (!string.IsNullOrEmpty(this._cinematicSceneName))
      UnityEngine.SceneManagement.SceneManager.UnloadScene(this._cinematicSceneName);
    if (null != this._lobbyRenderSettingApplyer)
      this._lobbyRenderSettingApplyer.Apply();
    string gameModeBgm = Singleton<SoundManager>.Instance.GetGameModeBGM(GameModeType.ScenarioLobby);
    if (string.IsNullOrEmpty(gameModeBgm))
      return;
    Singleton<SoundManager>.Instance.PlayBGM(gameModeBgm, this._prevBgmTime);
  }

  /// <summary>
  /// Second half of the return to the list: swaps the fullscreen cover for an input-blocking player
  /// cover and schedules HideCover in 0.5 s. It does nothing if the player is closing or another
  /// scenario started during the fade.
  /// </summary>
  private void StartScenarioPlayerCover(UIRect ui, float alpha)
  {
    if (this._destroying || this._beginScenario)
      return;
    this.CreateCoverPlayer();
    Singleton<UIManager>.Instance.DestroyUI("ScreenCover");
    // Invoke and CancelInvoke use the method name as a string, so renaming HideCover needs the
    // same change here and in OnClose.
    this.CancelInvoke("HideCover");
    this.Invoke("HideCover", 0.5f);
    this.tweensPlayer.PlayTween_ChildrenByAction(UITweener.ActionType.Show, false);
  }

  private void HideCover()
  {
    if (null == this._coverPlayer)
      return;
    // First stage of the end fade, from 1 to 0.7; HideCoverRest continues from the alpha it
    // reaches.
    Singleton<UIAlphaProcessor>.Instance.AddUI(this._coverPlayer.spriteCover, 1f, 0.7f, 1f / this.playEndFadeTime, new UIAlphaProcessor.AlphaComplete(this.HideCoverRest));
  }

  private void HideCoverRest(UIRect ui, float alpha)
  {
    if (null == this._coverPlayer)
      return;
    // Removing the collider lets input reach the list while the rest of the fade runs.
    UnityEngine.BoxCollider component = this._coverPlayer.GetComponent<UnityEngine.BoxCollider>();
    if (null != component)
      UnityEngine.Object.Destroy(component);
    Singleton<UIAlphaProcessor>.Instance.AddUI(this._coverPlayer.spriteCover, alpha, 0.0f, 1f / this.playEndFadeTime, new UIAlphaProcessor.AlphaComplete(this.DestroyScreenCover));
  }

  private void DestroyScreenCover(UIRect ui, float alpha)
  {
    if (null != this._coverPlayer)
      UnityEngine.Object.Destroy(this._coverPlayer.gameObject);
    this._coverPlayer = null;
  }

  /// <summary>
  /// Scrolls the list from its current offset to the current theme's first stage over
  /// autoDragDuration, shaped by autoDragCurve, with motion blur growing with distance travelled.
  /// On exit it clears _dragCoroutine, which resumes UpdateChangeTheme's sampling.
  /// </summary>
  private IEnumerator DragCoroutine()
  {
    MotionBlur blur = Singleton<UIManager>.Instance.uiCameraMotionBlur.GetComponent<MotionBlur>();
    if (null != blur)
      blur.enabled = true;
    this.draggablePanelScenario.ResetData();
    float prevTime = TimeManager.GetTime();
    ThemeData themeData = Singleton<GameDataManager>.Instance.ThemeTable.GetData(Singleton<PlayDataManager>.Instance.CurrentThemeID);
    int currentStageOrder = 1;
    for (int index = 0; index < themeData.stageArray.Length; ++index)
    {
      if (themeData.stageArray[index] != 0)
      {
        StageData stageData = Singleton<GameDataManager>.Instance.StageTable.GetData(themeData.stageArray[index]);
        if (stageData != null)
        {
          currentStageOrder = stageData.orderId;
          break;
        }
      }
    }
    float cellHeight = this.draggablePanelScenario.CellHeight + this.draggablePanelScenario.CellPaddingHeight;
    if (this._viewCountRatio == 0.0)
      this._viewCountRatio = this.draggablePanelScenario.panel.height / cellHeight;
    float fullHeight = cellHeight * this.draggablePanelScenario.GetItemCount();
    float startRatio = -this.draggablePanelScenario.panel.clipOffset.y / fullHeight;
    // Same target formula as ApplyThemeData, so both paths land on identical offsets.
    float targetRatio = (currentStageOrder - 1) / (this._stageDataDict.Count - this._viewCountRatio);
    float relativeRatio = targetRatio - startRatio;
    float duration = 0.0f;
    float timeRatio;
    // Runs at least one frame; the final step evaluates the curve at a time ratio of 1 or more.
    do
    {
      yield return null;
      float currentTime = TimeManager.GetTime();
      duration += currentTime - prevTime;
      prevTime = currentTime;
      timeRatio = duration / this.autoDragDuration;
      float ratio = this.autoDragCurve.Evaluate(timeRatio) * relativeRatio;
      // Blur is displacement from the start over blurSpeedRatio, scaled and capped at blurMax.
      // Example with 0.2 and 0.78: displacement 0.1 gives 0.39; 0.2 or more gives 0.78.
      blur.blurAmount = UnityEngine.Mathf.Min(UnityEngine.Mathf.Abs(ratio / this.blurSpeedRatio) * this.blurMax, this.blurMax);
      this.draggablePanelScenario.SetDragAmount(0.0f, startRatio + ratio, false);
    }
    while ((double) timeRatio < 1.0);
    if (null != blur)
      blur.enabled = false;
    this._dragCoroutine = null;
  }

  /// <summary>
  /// Fills a recycled list slot: index i shows the stage with orderId i + 1, or orderId 1 when that
  /// key is absent.
  /// </summary>
  private void OnChangeIndex(UIListItem item, int index)
  {
    if (null == item.Target)
      return;
    UIScenarioPlayerSlot component = item.Target.GetComponent<UIScenarioPlayerSlot>();
    if (null == component)
      return;
    int key = index + 1;
    if (!this._stageDataDict.ContainsKey(key))
      key = 1;
    component.gameObject.SetActive(true);
    component.SetSceneData(this._stageDataDict[key]);
    // Recycled slots already have their listeners; returning here keeps the += below from adding
    // OnEndScenario more than once.
    if (component.OnPrologueListener != null)
      return;
    component.OnPrologueListener = new System.Action<SceneData>(this.OnBeginScenario);
    component.OnEpilogueListener = new System.Action<SceneData>(this.OnBeginScenario);
    component.OnScenarioEndListener += new System.Action(this.OnEndScenario);
  }

  /// <summary>
  /// Linear search over the sorted theme array; returns -1 when no theme has that id.
  /// </summary>
  private int GetThemeIndexByID(int themeID)
  {
    for (int index = 0; index < this._themeDataArray.Length; ++index)
    {
      if (this._themeDataArray[index].id == themeID)
        return index;
    }
    return -1;
  }

  /// <summary>
  /// Closes the player at most once: restores the lobby UI, global menu and line notice, moves the
  /// camera back (OnCameraArrived then destroys this UI), and destroys every screen cover under
  /// UIManager.
  /// </summary>
  public void OnClose()
  {
    if (this._destroying)
      return;
    Singleton<UIManager>.Instance.DestroyDialog();
    this._destroying = true;
    UIBase ui1 = Singleton<UIManager>.Instance.GetUI("ScenarioLobby");
    if (null != ui1)
    {
      ui1.gameObject.SetActive(true);
      UIPanel uiPanel = ui1.GetComponent<UIPanel>();
      Singleton<UIAlphaProcessor>.Instance.Remove(ui1.gameObject);
      Singleton<UIAlphaProcessor>.Instance.AddUI(uiPanel, 0.0f, 1f, 0.5f, null);
    }
    this.tweensPlayer.PlayTween_ChildrenByAction(UITweener.ActionType.Show, true);
    Singleton<UIManager>.Instance.MoveScenarioLobbyCamera(0.0f, new Action(this.OnCameraArrived));
    if (Singleton<GameFramework>.IsExistInstance())
    {
      GameModeLobby gameMode = Singleton<GameFramework>.Instance.GetGameMode() as GameModeLobby;
      if (null != gameMode)
        gameMode.SetGlobalMenuVisible(true);
    }
    UIBase ui2 = Singleton<UIManager>.Instance.GetUI("LineNotice");
    if (null != ui2)
    {
      UIPanel component = ui2.GetComponent<UIPanel>();
      Singleton<UIAlphaProcessor>.Instance.Remove(ui2.gameObject);
      Singleton<UIAlphaProcessor>.Instance.AddUI(component, 0.0f, 1f, 2f, null);
    }
    if (null != this._coverPlayer)
    {
      Singleton<UIAlphaProcessor>.Instance.Remove(this._coverPlayer.spriteCover.gameObject);
      UnityEngine.Object.Destroy(this._coverPlayer.gameObject);
      this._coverPlayer = null;
    }
    UI_ScreenCover[] componentsInChildren = Singleton<UIManager>.Instance.GetComponentsInChildren<UI_ScreenCover>(true);
    if (componentsInChildren != null)
    {
      for (int index = 0; index < componentsInChildren.Length; ++index)
      {
        UI_ScreenCover uiScreenCover = componentsInChildren[index];
        Singleton<UIAlphaProcessor>.Instance.Remove(uiScreenCover.spriteCover.gameObject);
        // Covers registered with UIManager are destroyed through it so it drops its reference;
        // others are destroyed directly.
        if (null != Singleton<UIManager>.Instance.GetUI(uiScreenCover.name))
          Singleton<UIManager>.Instance.DestroyUI(uiScreenCover.name);
        else
          UnityEngine.Object.Destroy(uiScreenCover.gameObject);
      }
    }
    // Stops a pending HideCover from running after close.
    this.CancelInvoke("HideCover");
  }

  private void OnCameraArrived()
  {
    Singleton<UIManager>.Instance.DestroyUI("ScenarioPlayer");
  }

  /// <summary>
  /// Undoes the Awake subscription and the dialog hook, and reapplies lobby render settings while
  /// the bookshelf still exists.
  /// </summary>
  private void OnDestroy()
  {
    if (Singleton<PlayDataManager>.IsExistInstance())
      Singleton<PlayDataManager>.Instance.OnCurrentThemeChanged -= new Action(this.OnThemeChanged);
    if (Singleton<UIManager>.IsExistInstance() && null != Singleton<UIManager>.Instance.Dialog)
      Singleton<UIManager>.Instance.Dialog.dialogBeforeEndListener -= new Action(this.OnDialogEnd);
    if (!UI_BookShelf.IsExistInstance() || !(null != this._lobbyRenderSettingApplyer))
      return;
    this._lobbyRenderSettingApplyer.Apply();
  }

  /// <summary>
  /// Does nothing when no dialog cover exists, including after OnEndScenario has handed it off.
  /// </summary>
  public void SetDialogCoverAlpha(float coverAlpha)
  {
    if (null == this._coverDialog)
      return;
    this._coverDialog.spriteCover.alpha = coverAlpha;
  }

  /// <summary>
  /// With a dialog open, Back ends the scenario and returns to the list; otherwise it closes the
  /// player. Either way the press is reported as handled.
  /// </summary>
  public override bool AndroidBackButton()
  {
    if (null != Singleton<UIManager>.Instance.Dialog)
    {
      Singleton<UIManager>.Instance.DestroyDialog();
      this.OnEndScenario();
      return true;
    }
    this.OnClose();
    return true;
  }
}
