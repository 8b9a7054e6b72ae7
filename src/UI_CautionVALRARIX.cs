/*
 * Warns the player about the VALRARIX account link, and Start closes it at once when Benzene
 * reports a VALRARIX login and the mapping has succeeded. Initialize picks the message text and
 * the Android or iOS icon by platform, and hides the connect button on iOS. ConnentVALRARIX starts
 * a login on Android when not logged in, or opens account switching when logged in but unmapped.
 * It then forwards the same call to an open CommonItemPurchase window.
 */
using UnityEngine;

public class UI_CautionVALRARIX : UIBase 
{
	[SerializeField]
	private GameObject _AndroidIcon;
	
	[SerializeField]
	private GameObject _IOSIcon;

	[SerializeField]
	private UILabel _Message;

	[SerializeField]
	private GameObject _ConnectButton;

	void Start()
	{
		if( Benzene.Instance.IsValrarixLogin && Singleton<PlayDataManager>.Instance.sucessVALRARIXMapping )
		{
			Singleton<UIManager>.Instance.DestroyUI( "CautionVALRARIX" );
			return;
		} //if( Benzene.Instance.IsValrarixLogin && Singleton<PlayDataManager>.Instance.sucessVALRARIXMapping )

		Initialize();
	}

	public void Initialize()
	{
		// These defaults cover platforms that are neither iOS nor Android, such as the editor,
		// which get the Android text and icon.
		int textId = 15114;
		bool bAndroid = true;
		
		if( ProjectA.Util.IsPlatform_IOS() )
		{
			textId = 15115;
			bAndroid = false;
		}
		else if( ProjectA.Util.IsPlatform_Andriod() )
		{
			textId = 15114;
			bAndroid = true;
		}

		_Message.text = Singleton<GameDataManager>.Instance.textDataHandler.GetText( textId );

		if( _AndroidIcon != null )
			_AndroidIcon.SetActive( bAndroid );

		if( _IOSIcon != null )
			_IOSIcon.SetActive( !bAndroid );

		if( _ConnectButton != null )
			_ConnectButton.SetActive( !ProjectA.Util.IsPlatform_IOS() );
	}

	public void ConnentVALRARIX()
	{
		if( Benzene.Instance.IsValrarixLogin == false )
		{
			if( ProjectA.Util.IsPlatform_Andriod() == true )
				Singleton<BenzeneManager>.Instance.StartValrarixLogin( new BenzeneCallBack.ValrarixLoginCallback() );
		} //if( Benzene.Instance.IsValrarixLogin == false )
		else if( Singleton<PlayDataManager>.Instance.sucessVALRARIXMapping == false && Singleton<NetDataManager>.Instance.Login.valrarixLoginRes != null )
		{
			Singleton<UIManager>.Instance.CreateSwitchAccount();
		} //else if( Singleton<PlayDataManager>.Instance.sucessVALRARIXMapping == false )

		UI_CommonItemPurchase itemPurchaseUI = Singleton<UIManager>.Instance.GetUI<UI_CommonItemPurchase>( "CommonItemPurchase" );
		if( null != itemPurchaseUI )
		{
			itemPurchaseUI.ConnentVALRARIX();
		} //if( null != itemPurchaseUI )
	}

} //public class UI_CautionVALRARIX : UIBase
