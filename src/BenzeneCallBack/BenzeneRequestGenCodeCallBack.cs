/*
 * Delivers a device-link code. It removes the packet-waiting UI and stops on a failed result.
 * Otherwise it parses the code and its remaining seconds and passes both to the device-link
 * window, if that window is open.
 */
using UnityEngine;

namespace BenzeneCallBack
{
	public class BenzeneRequestGenCodeCallBack : Benzene.IBenzeneCallback
	{
		public class DeviceLinkCodeData
		{
			public string code;
			public int remainsec;
		}

		public void OnCallback(BenzeneResult result, string data)
		{
			if (null != Singleton<UIManager>.Instance.GetUI("PacketWaiting"))
			{
				Singleton<UIManager>.Instance.DestroyUI("PacketWaiting");
			}

			if (BenzeneErrorMsg.CheckResult(result))
			{
				return;
			}

			DeviceLinkCodeData deviceLinkCodeData = JsonFx.Json.JsonReader.Deserialize <DeviceLinkCodeData>(data);
			UI_DeviceLink ui = Singleton<UIManager>.Instance.GetUI<UI_DeviceLink>("DeviceLink");
			if (null != ui)
			{
                // 서버의 remainsec의 경우 Time.time 대신 Time.realtimeSinceStartup 적용 필요
				ui.ReciveGenCode(deviceLinkCodeData.code, deviceLinkCodeData.remainsec + Time.realtimeSinceStartup);
			}
		}
	}
}
