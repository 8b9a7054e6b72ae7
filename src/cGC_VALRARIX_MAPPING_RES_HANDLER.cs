/*
 * Handles the reply to a Valrarix mapping request. On RESULT_SUCCESS it marks the mapping as
 * successful and shows a message whose confirm calls OnRestartGame on the UIManager object. Other
 * codes change nothing here.
 */
using UnityEngine;
using JsonFx.Json;

public class cGC_VALRARIX_MAPPING_RES_HANDLER : RecvPacketHandler
{
	public cGC_VALRARIX_MAPPING_RES_HANDLER() { }
	
	public override ePacketOpcode GetOpcode() { return ePacketOpcode.GC_VALRARIX_MAPPING_RES; }
	
	public override void RecvPacket(string packetData)
	{
		cGC_VALRARIX_MAPPING_RES res = JsonReader.Deserialize<cGC_VALRARIX_MAPPING_RES>(packetData);
		
		if(res.resultCode == (int) eResultCode.RESULT_SUCCESS)
		{
			Singleton<PlayDataManager>.Instance.sucessVALRARIXMapping = true;
			
			string message = Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage(1601);
			Singleton<UIManager>.Instance.MessageBox(message, Singleton<UIManager>.Instance.gameObject, "OnRestartGame");
		}
	}
}
