/*
 * Shows the window that presents a received item or defense unit, either from a gacha result
 * (gachaInfo) or from a store purchase (storeData). Init(StoreData) clears gachaInfo and calls
 * ShowResult. ShowResult picks the sub-view and sizes the background through PlayTweens. When a
 * battle, bonus or stage mode is playing, it also pauses time under a time-scale key and fades out
 * the top stage UI. OnDestroy calls OnCloseEventListenr, releases that key and fades the top stage
 * UI back in. gachaInfo is public and is only cleared here, so the gacha path needs the caller to
 * set it before ShowResult.
 */
using System;
using UnityEngine;

public class UI_CommonReceiveItem : UIBase 
{
	public UIPanel panel;
	public UICommonReceiveItem_Item gachaItem;	
	public UICommonReceiveItem_Item ingameItemWindow;	
	public UICommonReceiveItem_DefUnit gachaDefUnit;

	public TweenHeight twBgTop;
	public TweenHeight twBgBottom;
	public TweenHeight twBgBody;	
	public TweensPlayer tweensPlayer_BG;

	/// <summary>
	/// Background heights for each sub-view; PlayTweens splits the chosen one between the top,
	/// bottom and body tweens.
	/// </summary>
	public int inGameItem_BGHeight = 450;
	public int item_BGHeight = 430;		
	public int defUnit_BGHeight = 430;
	/// <summary>
	/// Added to the chosen height for the body only; with item_BGHeight 430 the body goes to 430 +
	/// (-66) = 364.
	/// </summary>
	public int bodyHeightOffset = -66;

	public GachaInfo gachaInfo;
	public Action OnCloseEventListenr;

	private StoreData storeData;
	/// <summary>
	/// Set only when a store item is shown during play; it makes OnNotify_Close do nothing, so that
	/// window closes through OnClick_Close or OnClickItemUse.
	/// </summary>
	private bool _IngameItemRecieve = false;
	
	/// <summary>
	/// Key returned by TimeManager.SetTimeScale and handed back to ReleaseTimeScale in ShowResult
	/// and OnDestroy.
	/// </summary>
	private int _timeScaleKey;

	public override void Awake()
	{
		base.Awake();
	}
	public void Init(StoreData _storeData)
	{	
		gachaInfo = null;
		storeData = _storeData;		

		ShowResult();
	}

    /// <summary>
    /// Reads gachaInfo.defUnitData, so gachaInfo must already be set when this overload is called.
    /// </summary>
    public void Init(cCastleDefenseUnit finalUnitData)
    {
        if (gachaInfo.defUnitData != null)
        {
            gachaDefUnit.Init(finalUnitData);
        }
    }

	/// <summary>
	/// 결과 UI를 보여줌.
	/// </summary>
	public void ShowResult()
	{
		// gachaInfo takes priority when both are set; with neither set, no sub-view is shown, but
		// the pause step below still runs.
		if(null != gachaInfo)
			showResult_gacha();
		else if(null != storeData)
		    showResult_StoreData();

            if (Singleton<GameFramework>.Instance.GetGameModeType() == GameModeType.SCN_Battle ||
                Singleton<GameFramework>.Instance.GetGameModeType() == GameModeType.Bonus ||
                Singleton<GameFramework>.Instance.GetGameModeType() == GameModeType.Stage)
            {

                // Pauses only while a stage is actually playing, and checks that a StageManager
                // exists before asking.
                if (Singleton<StageManager>.IsExistInstance() &&
                    Singleton<StageManager>.Instance.IsPlaying())
                {
                    // Releasing the previous key first means repeated ShowResult calls leave only
                    // one time-scale request from this window.
                    Singleton<TimeManager>.Instance.ReleaseTimeScale(_timeScaleKey);
                    _timeScaleKey = Singleton<TimeManager>.Instance.SetTimeScale(0.0f);

                    ShowTopStageUI(false);

                    // Both flags are set before PlayEffects so that call applies blur and
                    // greyscale together.
                    this.playBlurOnAwake = true;
                    this.playGreyScaleOnAwake = true;
                    this.PlayEffects();
                }
            }
    }


    private void ShowTopStageUI(bool isShow)
    {
		// Any fade already running on the top stage UI is removed first, so the new fade doesn't
		// run alongside it.
		Singleton<UIAlphaProcessor>.Instance.Remove(Singleton<UIManager>.Instance.topStageUI.gameObject);

		// Showing activates the object, then fades alpha 0 to 1 at rate 5; hiding fades 1 to 0 at
		// rate -5 and deactivates the object only in OnNotify_TopStageHideFinished.
		if (isShow)
		{
			Singleton<UIManager>.Instance.topStageUI.gameObject.SetActive(true);
			Singleton<UIAlphaProcessor>.Instance.AddUI(Singleton<UIManager>.Instance.topStageUI, 0f, 1f, 5f, null);
		}
		else
		{
			Singleton<UIAlphaProcessor>.Instance.AddUI(Singleton<UIManager>.Instance.topStageUI, 1f, 0f, -5f, OnNotify_TopStageHideFinished);
		}
    }

	void OnNotify_TopStageHideFinished(UIRect ui, float finalAlpha)
	{
		// Runs when the fade-out ends; it deactivates the top stage UI only if it is still active.
		if(Singleton<UIManager>.Instance.topStageUI.gameObject.activeSelf)
			Singleton<UIManager>.Instance.topStageUI.gameObject.SetActive(false);
	}
	
	private void showResult_StoreData()
    {
		bool isIngame = false;

		    // In-game means a battle, bonus or stage mode with a stage playing; that case picks
		    // ingameItemWindow with the 450 height and sets _IngameItemRecieve.
		    if (Singleton<GameFramework>.Instance.GetGameModeType() == GameModeType.SCN_Battle || 
		        Singleton<GameFramework>.Instance.GetGameModeType() == GameModeType.Bonus || 
		        Singleton<GameFramework>.Instance.GetGameModeType() == GameModeType.Stage)
		    {
                if( Singleton<StageManager>.Instance.IsPlaying())
		        {
		            isIngame = true;
				    _IngameItemRecieve = true;
		        }
            }

		if(isIngame)
		{
			ingameItemWindow.gameObject.SetActive(true);
			ingameItemWindow.Init(storeData);
			PlayTweens(inGameItem_BGHeight);
		}
		else
		{
			gachaItem.gameObject.SetActive(true);
			gachaItem.Init(storeData);
			PlayTweens(item_BGHeight);
		}
    }
	private void showResult_gacha()
	{
		bool willShow =  (null != gachaInfo);

		// The window is activated before the sub-view is picked; if it still ends up inactive, it
		// is destroyed instead of shown.
		if(gameObject.activeSelf != willShow)
			gameObject.SetActive(willShow);

		if(!gameObject.activeSelf)
		{
			DestroySelf();
			return;
		}

		// The unit view is used only when there is unit data and the item is a defense unit, the
		// same test UIShopGachaSlot uses.
		if(null != gachaInfo.defUnitData && gachaInfo.itemData.IsDefenseUnit()) 
		{		

			gachaDefUnit.gameObject.SetActive(true);
			gachaDefUnit.Show();
			PlayTweens(defUnit_BGHeight);
		}
        else
        {
            gachaItem.gameObject.SetActive(true);
			gachaItem.Init(gachaInfo);
			PlayTweens(item_BGHeight);
		}
	}

	/// <summary>
	/// 출력하려는 창과 맞게 창의 위치 및 크기 간격 변경
	/// </summary>
	/// <param name="height">Height.</param>
	public void PlayTweens(int height)
	{
		// Top and bottom each take half the height, and the body takes height plus
		// bodyHeightOffset, so 430 gives 215, 215 and 364; height/2 is integer division, so 451
		// gives 225.
		twBgTop.to = height/2;
		twBgBottom.to = height/2;
        twBgBody.to = height + bodyHeightOffset;
		tweensPlayer_BG.PlayTween_Children(UITweener.ActionType.Show, false);
	}

	public void DestroySelf()
    {
		// Destroys by the UI name "CommonReceiveItem"; the time-scale and top-UI restore happens
		// in OnDestroy.
		Singleton<UIManager>.Instance.DestroyUI("CommonReceiveItem");
    }

	protected override void OnDestroy()
	{
		base.OnDestroy();
		ReleseUIBase();

		// The close listener runs before time scale and the top stage UI are restored.
		if(null != OnCloseEventListenr)
			OnCloseEventListenr();
        
            // The restore is skipped when no GameFramework exists; in the listed modes it runs
            // without an IsPlaying check, so it also runs when ShowResult did not pause.
            if(Singleton<GameFramework>.IsExistInstance())
            {
                if(Singleton<GameFramework>.Instance.GetGameModeType() == GameModeType.SCN_Battle ||
                    Singleton<GameFramework>.Instance.GetGameModeType() == GameModeType.Bonus ||
                    Singleton<GameFramework>.Instance.GetGameModeType() == GameModeType.Stage)
                {            
                    Singleton<TimeManager>.Instance.ReleaseTimeScale(_timeScaleKey);
                
                    ShowTopStageUI(true);
                    ReleseUIBase();
                }
            }
    }

	void OnDisable()
	{
		// Hides the gacha sub-views whenever the window is disabled; showing a result activates
		// the one it needs again.
		if(gachaItem.gameObject.activeSelf)
			gachaItem.gameObject.SetActive(false);

		if(gachaDefUnit.gameObject.activeSelf)
			gachaDefUnit.gameObject.SetActive(false);
	}

	public override bool AndroidBackButton() 
	{
		// Only when the panel alpha is exactly 0 and removeNoFixedUIWhenABB is false does back
		// skip the ShopGacha result, returning true; every other case goes to the base handler.
		if(0.0f == panel.alpha)
		{
			if(false == removeNoFixedUIWhenABB)
			{
				UI_ShopGacha gachaResultWindow = Singleton<UIManager>.Instance.GetUI<UI_ShopGacha>("ShopGacha");
				if (null != gachaResultWindow) 
				{
					gachaResultWindow.OnNotify_Skip();
					return true;
				}
			}			
			return base.AndroidBackButton();
		}
		return base.AndroidBackButton();
	}

	public void OnNotify_Close()
	{
		// Ignored for in-game store receipts, so those windows stay open until an explicit close
		// or item use.
		if(false == _IngameItemRecieve)
		{
			DestroySelf();
		}
	}
	
	public void OnClick_Close()
	{
		DestroySelf();
	}

	public void OnClickItemUse()
	{
		// The window is destroyed first, then the ItemActive button for storeData.typeVal1 is
		// used; nothing more happens when storeData was never set or ItemActive is not open.
		DestroySelf();			

		UI_ItemActive ui = Singleton<UIManager>.Instance.GetUI<UI_ItemActive>("ItemActive");
		if(null != ui && null != storeData)
		{
			GameObject itemButton =  ui.GetItemActiveObj(storeData.typeVal1);
			if(null != itemButton)
			{
				ui.UseItem(itemButton);
			}
		}
	}
}
