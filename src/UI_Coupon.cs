/*
 * Takes a coupon code from an input field and rejects empty or special-character codes with a
 * message box. Otherwise it shows a waiting UI and sends the code through Benzene.
 */
using UnityEngine;

public class UI_Coupon : UIBase 
{
	public UIInput labelCouponCode;
	
	public void OnNotify_Close()
	{
        Singleton<UIManager>.Instance.DestroyUI("Coupon");
	}

	public void OnNotify_RegisterCoupon()
	{
		// The code is upper-cased before it is checked and sent.
		string code = labelCouponCode.value.ToUpper();

		if( string.IsNullOrEmpty( code ) || ProjectA.Util.CheckingSpecialText( code ) )
        {
            Singleton<UIManager>.Instance.MessageBox(Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage(126), false);
            return;
        }
        
		Singleton<UIManager>.Instance.CreateUI("PacketWaiting", true, true, null, true);
		Benzene.Instance.CouponUse( code, new BenzeneCallBack.BenzeneCouponUseCallBack() );
	}

	public override bool AndroidBackButton()
	{
		OnNotify_Close();
		return true;
	}
}
