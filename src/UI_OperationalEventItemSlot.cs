/*
 * Base class for rows in an event reward list. It holds the background sprite and the parent popup
 * reference, which the creating list assigns, and provides the shared button logic driven by a
 * receive flag. Subclasses override Initialize and onReceiveEventItem.
 */
using UnityEngine;

public class UI_OperationalEventItemSlot : MonoBehaviour
{
	public UISprite _SpriteBG;

	[HideInInspector]
	public UI_OperationalEvents _parentEventUI;


	public virtual void Initialize( int slotNum )
	{

	}


	public void SetBackGroundColor( Color color )
	{
		_SpriteBG.color = color;
	}


	/// <summary>
	/// Flag 0 shows text 15009, dimmed to 0.6 alpha, with the receive button visible but disabled.
	/// Flag 1 shows text 15002, dimmed, with only the completed button. Flag 2 shows text 15009 at
	/// the current alpha, with the receive button enabled and its effect on. Any other value leaves
	/// text and colour as they are and shows a disabled receive button.
	/// </summary>
	public void updateButtonState( int receiveFlag, UIButton receiveButton, UIButton complateButton, GameObject receiveEffect, UILabel label, UITexture texture )
	{
		Color labelColor = label.color;
		Color textureColor = texture.color;

		switch ( receiveFlag )
		{
			case ( 0 ):
			{
				label.text = Singleton<GameDataManager>.Instance.textDataHandler.GetText( 15009 );
				labelColor.a = 0.6f;
				textureColor.a = 0.6f;
				break;
			}
			case ( 1 ):
			{
				label.text = Singleton<GameDataManager>.Instance.textDataHandler.GetText( 15002 );
				labelColor.a = 0.6f;
				textureColor.a = 0.6f;
				break;
			}
			case ( 2 ):
			{
				label.text = Singleton<GameDataManager>.Instance.textDataHandler.GetText( 15009 );
				break;
			}
		}

		label.color = labelColor;
		texture.color = textureColor;

		receiveButton.gameObject.SetActive( !( receiveFlag == 1 ) );	// 보상수령 버튼 보이기
		complateButton.gameObject.SetActive( receiveFlag == 1 );		// 보상수령 완료 버튼 보이기
		receiveEffect.gameObject.SetActive( receiveFlag == 2 );			// 보상수령 버튼 이펙트 보이기

		receiveButton.isEnabled = receiveFlag == 2;
		// The completed button is only a marker and is never clickable.
		complateButton.isEnabled = false;
	}


	public virtual void onReceiveEventItem( int eidx )
	{

	}
}
