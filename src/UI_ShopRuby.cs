using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

// 루비 상인 '미래인'

/*====================================================================================================================*/
public class UI_ShopRuby : UI_SubShopBase
{
	public GameObject		originUI_ShopRubySlot;
	
	UIBase					_inGameShopHUD;
    
    public float SlotHeight = 132f;
    public float SlotWidth = 80f;
    
    public int SlotColumnCount = 3;
	
    List<GameObject> rubySlotList = new List<GameObject>();

	int _timeScaleKey = TimeManager.None_TimeKey;
	
	public UI_ShopRuby() : base(EShopType.Ruby)
	{
	}


    public void Awake()
	{
		Init();
    }
	
	public void Refresh()
	{
		Init();
	}
	
	void cleanup()
	{
		while (rubySlotList.Count > 0)
		{
			GameObject obj = rubySlotList[0];	// first one
			rubySlotList.RemoveAt(0);
			#if UNITY_EDITOR
			UnityEngine.Object.DestroyImmediate(obj);
			#else
			UnityEngine.Object.Destroy(obj);
			#endif
		}
	}
	
	public void CreateShopSlots()
	{
		// Factories
		StoreDataHandler storeDataHandler = Singleton<GameDataManager>.Instance.storeDataHandler;

		int dataCount = storeDataHandler.GetCount();
        int slotIndex = 0;

        List<StoreData> filteredList = new List<StoreData>();

		for (int i = 0; i < dataCount; ++i)
		{
			var storeData = storeDataHandler.GetStoreDataByIndex(i);
			if (null == storeData) {
				continue;	// should never happening
			}

			if (storeData.type == StoreItemType.Ruby) {
                CreateShopSlot(slotIndex++, storeData);
			}
		}
	}


	private void CreateShopSlot(int slotNum, StoreData storeData)
	{
		GameObject obj = UnityEngine.Object.Instantiate(originUI_ShopRubySlot) as GameObject;
		obj.transform.parent = originUI_ShopRubySlot.transform.parent;
		obj.SetActive(true);
		
		UI_ShopRubySlot script = obj.GetComponent<UI_ShopRubySlot>();
		if (null != script)
		{
			script.slotNum = slotNum;
			script.transform.localPosition = getSlotPos(slotNum);
			script.transform.localScale = Vector3.one;
			script.SetShopSlot(storeData);
			script.UpdateButtonState(Singleton<PlayDataManager>.Instance.UserData.ruby);
		}
		
		rubySlotList.Add(obj);
	}

    private Vector3 getSlotPos(int slotNumber)
    {
        Vector3 pos = originUI_ShopRubySlot.transform.localPosition;

        pos.y -= ((slotNumber / SlotColumnCount) * SlotHeight);
        pos.x += ((slotNumber % SlotColumnCount) * SlotWidth);

        return pos;
    }
	
	
	public void Init()
	{
        if (originUI_ShopRubySlot)
		{
			originUI_ShopRubySlot.SetActive(false);
		}
		
		cleanup();
		CreateShopSlots();
		
		// 플레이어 정보 변경
		Singleton<PlayDataManager>.Instance.UserData.OnChangedRubyListenter -= OnRubyChanged;
		Singleton<PlayDataManager>.Instance.UserData.OnChangedRubyListenter += OnRubyChanged;
		
		// 스테이지, 보너스, 여신 월드 스테이지 플레이일 경우 연출
		if (Singleton<GameFramework>.Instance.GetGameModeType() == GameModeType.Stage ||
		    Singleton<GameFramework>.Instance.GetGameModeType() == GameModeType.Bonus ||
		    Singleton<GameFramework>.Instance.GetGameModeType() == GameModeType.SCN_Battle)
		{
			if (Singleton<StageManager>.IsExistInstance() &&
				Singleton<StageManager>.Instance.stageMode == StageMode.Normal &&
				Singleton<StageManager>.Instance.IsPlaying())
			{
				Singleton<TimeManager>.Instance.ReleaseTimeScale(_timeScaleKey);
				_timeScaleKey = Singleton<TimeManager>.Instance.SetTimeScale(0.0f);
				
				ShowTopStageUI(false);
				
				playBlurOnAwake = true;
				playGreyScaleOnAwake = true;
				
				PlayEffects();
			}
			
			if (Singleton<UIManager>.Instance.GetUI("InGameShopHUD") == null)
			{
				_inGameShopHUD = Singleton<UIManager>.Instance.CreateUI("InGameShopHUD", true, true, Singleton<UIManager>.Instance.topStageWindowUI.transform, true);
			}
		}
		

        InAppEvent eventData = Singleton<NetDataManager>.Instance.ClientEvent.GetFirstCloseInAppEvent(eEventType.EventType_Billing, true);
		if (eventData != null) {
			StartCoroutine(coEventClose(eventData));
		}

        // 구매 확인 창 삭제 
        Singleton<UIManager>.Instance.DestroyUI("CommonItemPurchase");

        
		UpdateMainBack();
	}

    //이벤트 만기 시간 이후, 체크 하여 새로 갱신 한다.
	IEnumerator coEventClose(InAppEvent eventData) {
		while (eventData != null) {
			TimeSpan closeSpan = eventData.enddate.Subtract( DateTime.UtcNow );
			if (closeSpan.TotalSeconds <= 0) {
				break;    
			}
			yield return new WaitForSeconds(1f);
		}
		Init();
	}
	
	void ShowTopStageUI(bool isShow)
	{
		Singleton<UIAlphaProcessor>.Instance.Remove(Singleton<UIManager>.Instance.topStageUI.gameObject);
		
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
		if (Singleton<UIManager>.Instance.topStageUI.gameObject.activeSelf)
		{
			Singleton<UIManager>.Instance.topStageUI.gameObject.SetActive(false);
		}
	}
	
	void OnRubyChanged(long ruby)
	{
		// Factories
		if (null == originUI_ShopRubySlot) return;
		var uiShopRubyParent = originUI_ShopRubySlot.transform.parent;
		if (null == uiShopRubyParent) return;

		for (int i = 0; i < uiShopRubyParent.childCount; ++i)
		{
			var child = uiShopRubyParent.GetChild(i);
			if (null == child) continue;
			if (!child.gameObject.activeSelf) continue;

			var shopRubySlot = child.GetComponent<UI_ShopRubySlot>();
			if (null == shopRubySlot) continue;

			shopRubySlot.UpdateButtonState(ruby);
		}
	}
	
	protected override void OnDestroy()
	{
		base.OnDestroy();
		
		// 스테이지, 보너스, 여신 월드 스테이지 플레이일 경우 타임 스케일 정상화
		if (Singleton<GameFramework>.Instance.GetGameModeType() == GameModeType.SCN_Battle ||
		    Singleton<GameFramework>.Instance.GetGameModeType() == GameModeType.Bonus ||
		    Singleton<GameFramework>.Instance.GetGameModeType() == GameModeType.Stage)
		{
			if (Singleton<StageManager>.IsExistInstance() && Singleton<StageManager>.Instance.IsPlaying())
			{
				Singleton<TimeManager>.Instance.ReleaseTimeScale(_timeScaleKey);
				ShowTopStageUI(true);
				ReleseUIBase();
			
				UI_ScenarioPause ui_ScenarioPause = Singleton<UIManager>.Instance.GetUI<UI_ScenarioPause>("ScenarioPause");
				if (ui_ScenarioPause != null)
				{
					ui_ScenarioPause.OnNotify_Continue();
				}
			}
		}

		// 플레이어 정보 변경
		if (Singleton<PlayDataManager>.IsExistInstance()) {
			Singleton<PlayDataManager>.Instance.UserData.OnChangedRubyListenter -= OnRubyChanged;
		}
		
		if (_inGameShopHUD != null)
		{
			Singleton<UIManager>.Instance.DestroyUI("InGameShopHUD");
			_inGameShopHUD = null;
		}
	}
}
