/*
 * Shop slot for the defense sword. It shows the price and shows a disable overlay while the player
 * already holds a sword. OnClickBuy picks one of three message boxes, and their callbacks, named
 * as strings on this GameObject, either send the purchase request or open the ruby tab.
 */
using System;
using UnityEngine;

//#.#Mark 성지방어전 상점 UI 슬롯 관리 클래스
public class UI_ShopDefSwordSlot : UI_ShopSlot
{
	public UISprite _ImageScrollIcon;
	public UISprite _ImageDisable;
	public UILabel _LabelPrice;

    protected override void OnSetShopSlot( StoreData storeData )
	{
		// Groups thousands, so a price of 12000 shows as 12,000.
		_LabelPrice.text = String.Format( "{0:#,###}", storeData.price );
		
		_ImageDisable.gameObject.SetActive( Singleton<CastleDefenseManager>.Instance.GetSword() > 0 );
    }
	
	//스토어 아이템 슬롯 구매 버턴 클릭
	public override void OnClickBuy()
	{
        //#.#Mark 구입 가능한 상품타입만 넘김.
        if ( _storeData.type != StoreItemType.DefenseSoldier )
            return;

		MessageData msgData = null;

		// The holding-limit check comes first, so a player who already has a sword sees message
		// 116 even with enough ruby.
		if( Singleton<CastleDefenseManager>.Instance.GetSword() > 0 ) {
			//보유한도 초과 메세지를 보여준다.
			msgData = Singleton<GameDataManager>.Instance.messageDataHandler.GetData( 116 );
			Singleton<UIManager>.Instance.MessageBox( msgData.text , false );
		}
		else if( Singleton<PlayDataManager>.Instance.UserData.ruby >= _storeData.price ) {
			//구매 메세지 창을 보여준다.
			msgData = Singleton<GameDataManager>.Instance.messageDataHandler.GetData(1319);
			string message = string.Format( msgData.text , _storeData.price );
			// The callback names are passed as strings, so renaming these methods breaks the box
			// buttons.
			Singleton<UIManager>.Instance.MessageBox( message , gameObject , "onClickBuyYes" , "onClickBuyNo", false );
		}
		else {
			//이동 메세지창을 보여준다.
			msgData = Singleton<GameDataManager>.Instance.messageDataHandler.GetData( 14 );
			Singleton<UIManager>.Instance.MessageBox( msgData.text , gameObject , "onClickMoveRubyShop" , "OnClickCloseMoveRubyShop", false );
		}
    }

    void onClickBuyYes()
	{
        //구매 버턴 처리
        cCG_PURCHASE_STORE_ITEM_REQ request = new cCG_PURCHASE_STORE_ITEM_REQ();
		request.storeGuid = _storeData.id;
		// Sends this slot's store id and waits for the matching purchase response.
		Singleton<NetManager>.Instance.SendPacket( ePacketOpcode.CG_PURCHASE_STORE_ITEM_REQ , ePacketOpcode.GC_PURCHASE_STORE_ITEM_RES , request ,true );
	}
	
	void onClickBuyNo()
	{
	}

	void onClickMoveRubyShop()
    {
        UI_GlobalMenu menu = Singleton<UIManager>.Instance.GetUI<UI_GlobalMenu>();
		menu.OnTapRuby();
	}
	
	void OnClickCloseMoveRubyShop()
	{
	}
}
