/*
 * Lists the defense-soldier store items. Awake hides the slot template, and each enable destroys
 * the previous clones, then clones the template once for every StoreData of type DefenseSoldier
 * and stacks the clones downward.
 */
using UnityEngine;
using System.Collections.Generic;

//#.#Mark 성지방어전 상점 UI 관리 클래스
public class UI_ShopDefSword : UI_SubShopBase
{
	public GameObject _ShopCastleDefenseSoldierSlot;

	List<GameObject> _createdSlotObjs = new List<GameObject>();

	public UI_ShopDefSword() : base(EShopType.DefSword)
	{
	}

	public void Awake()
	{
		//슬롯의 Sample 은 숨김처리 하고 복사
		if( _ShopCastleDefenseSoldierSlot != null )
			_ShopCastleDefenseSoldierSlot.SetActive(false);
	}
	
	public void OnEnable()
	{
		Initialize();
	}

	void Initialize()
	{
		CreateShopSlots();
	}
	
	void CreateShopSlots()
	{
		//Store DataHendler
		StoreDataHandler storeHandler = Singleton<GameDataManager>.Instance.storeDataHandler;

		// Old clones are destroyed first, so repeated enables don't pile up duplicate slots.
		foreach (GameObject oldSlot in _createdSlotObjs) {
			if (oldSlot != null)
				GameObject.Destroy(oldSlot);
		}
		_createdSlotObjs.Clear();
		
		int dataCount = storeHandler.GetCount();
		// slotNumber counts only matching entries, so skipped store rows leave no gaps in the
		// layout.
		int slotNumber = 0;

		//스토어 전체 데이터를 검색해서, 종류별로 리스트에 추가
		for (int i = 0; i < dataCount; i++) {

			StoreData storeData = storeHandler.GetStoreDataByIndex(i);
			if (storeData == null)
				continue;
			
			// 20160205 분류 추가
			if ( storeData.type == StoreItemType.DefenseSoldier ) {
				CreateShopSlot(slotNumber++, storeData);
			}
		}
	}

	void CreateShopSlot( int slotNum , StoreData data )
	{
		GameObject slotObj = GameObject.Instantiate(_ShopCastleDefenseSoldierSlot) as GameObject;
		_createdSlotObjs.Add(slotObj);
		// Clones share the template's parent, so their positions are relative to the template.
		slotObj.transform.parent = _ShopCastleDefenseSoldierSlot.transform.parent;
		slotObj.SetActive( true );
		
		UI_ShopDefSwordSlot slot = slotObj.GetComponent<UI_ShopDefSwordSlot>();
		
		if( slot != null ) {
			slot.slotNum = slotNum;
			
			Vector3 pos = _ShopCastleDefenseSoldierSlot.transform.localPosition;
			// Each slot sits 175 units below the one before it, so slot 2 lands 350 units below
			// the template.
			pos.y -= ( slotNum * 175f );
			slot.transform.localPosition = pos;
			slot.transform.localScale = Vector3.one;

			slot.SetShopSlot( data );
			slot.SetBgColor( slotNum );
		}
	}
}
