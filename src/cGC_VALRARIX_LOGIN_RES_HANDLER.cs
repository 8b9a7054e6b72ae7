/*
 * Handles the Valrarix login reply. The reply is stored on NetDataManager.Login and
 * sucessVALRARIXMapping starts as true. It is set to false when an existing account is reported,
 * when mapping data is not found, or when the Valrarix data is broken. If no account exists,
 * sign-up opens. Any open option UI is updated and any caution UI is closed at the end, whatever
 * the result.
 */
using UnityEngine;
using JsonFx.Json;

public class cGC_VALRARIX_LOGIN_RES_HANDLER : RecvPacketHandler
{
	public cGC_VALRARIX_LOGIN_RES_HANDLER() { }

	public override ePacketOpcode GetOpcode() { return ePacketOpcode.GC_VALRARIX_LOGIN_RES; }

	public override void RecvPacket(string packetData)
	{
		cGC_VALRARIX_LOGIN_RES res = JsonReader.Deserialize<cGC_VALRARIX_LOGIN_RES>(packetData);
		
		Singleton<NetDataManager>.Instance.Login.valrarixLoginRes = res;
		Singleton<PlayDataManager>.Instance.sucessVALRARIXMapping = true;

		// bExistAccount takes priority: the result code is not examined, and the switch-account UI
		// opens.
		if(res.bExistAccount)
		{
			Singleton<PlayDataManager>.Instance.sucessVALRARIXMapping = false;
            Singleton<UIManager>.Instance.CreateSwitchAccount();
		}
        else
        {
            if (res.resultCode == (int)eResultCode.RESULT_VALRARIX_MAPPING_DATA_NOT_FOUND)
            {
                Singleton<PlayDataManager>.Instance.sucessVALRARIXMapping = false;
                Benzene.Instance.Logout(new BenzeneCallBack.BenzeneLogoutCallBack());
            }

            // This is a separate if, not an else-if after the not-found check. For the not-found
            // code, the else-if below can still open sign-up when no account exists.
            if (res.resultCode == (int)eResultCode.RESULT_VALRARIX_MAPPING_FAILED_BROKEN_VALRARIX_DATA)
            {
                Singleton<PlayDataManager>.Instance.sucessVALRARIXMapping = false;
                // Only the broken-data case also clears the stored reply.
                Singleton<NetDataManager>.Instance.Login.valrarixLoginRes = null;
                Benzene.Instance.Logout(new BenzeneCallBack.BenzeneLogoutCallBack());
                Singleton<UIManager>.Instance.CreateSwitchAccountMessageBox(false);
            }
            else if (false == Singleton<NetDataManager>.Instance.isExistMyAccount)
            {
                UI_SignUp signUp = Singleton<UIManager>.Instance.CreateUI<UI_SignUp>("SignUp", true);
                signUp.OnCloseEventListener += new UI_SignUp.CloseEvent(SendPacketCreateAccount);
            }
        }

        UI_Option uiOption = Singleton<UIManager>.Instance.GetUI<UI_Option>();
        if (null != uiOption)
        {
            uiOption.UpdateVALRARIXState();
        }

        UI_CautionVALRARIX uiCautionVALRARIX = Singleton<UIManager>.Instance.GetUI<UI_CautionVALRARIX>();
        if (null != uiCautionVALRARIX)
        {
            Singleton<UIManager>.Instance.DestroyUI("CautionVALRARIX");
        }
	}
	
	/// <summary>
	/// Sends the same create request as the login handler's callback, with LocalizeManager's
	/// language tag, and records the name for the create-game-data reply.
	/// </summary>
	void SendPacketCreateAccount(string playerName)
	{
		cCG_USER_CREATE_GAME_DATA_REQ reqPacket = new cCG_USER_CREATE_GAME_DATA_REQ();
		reqPacket.playerName = playerName;
        reqPacket.lang = Singleton<LocalizeManager>.Instance.GetLanguageTag();
		Singleton<NetManager>.Instance.SendPacket(ePacketOpcode.CG_USER_CREATE_GAME_DATA_REQ, ePacketOpcode.GC_USER_CREATE_GAME_DATA_RES, reqPacket, true);
		
		Singleton<NetDataManager>.Instance.creatingPlayerId = playerName;
	}
}
