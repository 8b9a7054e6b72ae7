/*
 * Handles the portrait-change response by deserializing the JSON and stopping if the result-code
 * check flags it. Otherwise it stores the new portrait id in user data and redraws the portrait on
 * the global menu when that UI is open.
 */
using UnityEngine;                            
using JsonFx.Json;

public class cGC_CHANGE_USER_PORTRAIT_RES_HANDLER : RecvPacketHandler
{
    public cGC_CHANGE_USER_PORTRAIT_RES_HANDLER()
    {
    }

    public override ePacketOpcode GetOpcode()
    {
        return ePacketOpcode.GC_CHANGE_USER_PORTRAIT_RES;
    }

    private cGC_CHANGE_USER_PORTRAIT_RES res;
    public override void RecvPacket(string packetData)
    {
        res = JsonFx.Json.JsonReader.Deserialize<cGC_CHANGE_USER_PORTRAIT_RES>(packetData);

        if (PacketErrorMsg.CheckResultCode(res.resultCode))
        {
            return;
        }
        Singleton<PlayDataManager>.Instance.UserData.userPortraitId = res.userPortraitGuid;

        if (Singleton<UIManager>.Instance.GetUI("GlobalMenu") != null)
        {
            UI_GlobalMenu versus = Singleton<UIManager>.Instance.GetUI("GlobalMenu") as UI_GlobalMenu;
            versus.SetPortrait();
        }
    }

}
