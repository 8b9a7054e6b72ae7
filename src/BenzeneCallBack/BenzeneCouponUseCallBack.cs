/*
 * Completes a coupon redemption. It removes the packet-waiting UI and stops when
 * CheckCouponResultCode reports a failure; on success it closes the coupon window and shows
 * message 127 from the message table.
 */
using UnityEngine;

namespace BenzeneCallBack
{
	public class BenzeneCouponUseCallBack : Benzene.IBenzeneCallback
	{
		public void OnCallback(BenzeneResult result, string data)
		{
            if (null != Singleton<UIManager>.Instance.GetUI("PacketWaiting"))
            {
                Singleton<UIManager>.Instance.DestroyUI("PacketWaiting");
            }

			if(BenzeneErrorMsg.CheckCouponResultCode(result))
			{
				return;
			}

			Singleton<UIManager>.Instance.DestroyUI("Coupon");
			Singleton<UIManager>.Instance.MessageBox(Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage(127), false);
		}
	}

}
