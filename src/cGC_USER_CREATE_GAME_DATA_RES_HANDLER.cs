/*
 * Handles the server's reply to a request to create the player's game data, and holds the callback
 * that sends that request. OnInputPlayerName sends the chosen name and records it in
 * creatingPlayerId. RecvPacket uses that id to save the account locally and log creation events,
 * marks the account as existing, notifies the sign-up UI, clears the id and then requests the four
 * game data sets. Error codes stop processing, except USER_NAME_IS_BANNED, which continues through
 * the success path.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using JsonFx.Json;

public class cGC_USER_CREATE_GAME_DATA_RES_HANDLER : RecvPacketHandler
{
    public cGC_USER_CREATE_GAME_DATA_RES_HANDLER() { }

    public override ePacketOpcode GetOpcode() { return ePacketOpcode.GC_USER_CREATE_GAME_DATA_RES; }

    public override void RecvPacket(string packetData)
    {
        cGC_USER_CREATE_GAME_DATA_RES packet = JsonReader.Deserialize<cGC_USER_CREATE_GAME_DATA_RES>(packetData);
        // creatingPlayerId is cleared on every error code. For USER_NAME_IS_BANNED, which
        // continues below, this means the AccountID save and the creation events are skipped.
        if (PacketErrorMsg.CheckResultCode(packet.resultCode))
        {
            Singleton<NetDataManager>.Instance.creatingPlayerId = string.Empty;
            // Five name-validation codes each get a specific message box whose confirm callback is
            // CreateAccountErrorComfirm. Other error codes get only what CheckResultCode already
            // did.
            if (packet.resultCode == (int)eResultCode.USER_INVALID_LETTER_IN_PLAYER_NAME ||
                packet.resultCode == (int)eResultCode.USER_INVALID_WORD_IN_PLAYER_NAME ||
                packet.resultCode == (int)eResultCode.USER_NAME_IS_TOO_LONG ||
                packet.resultCode == (int)eResultCode.USER_NAME_IS_TOO_SHORT ||
                packet.resultCode == (int)eResultCode.USER_NAME_ALREADY_EXIST)
            {
                switch ((eResultCode)packet.resultCode)
                {
                    case eResultCode.USER_INVALID_LETTER_IN_PLAYER_NAME:
                        Singleton<UIManager>.Instance.MessageBox(Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage(559), Singleton<UIEventHandler>.Instance.gameObject, "CreateAccountErrorComfirm");
                        break;
                    case eResultCode.USER_NAME_ALREADY_EXIST:
                        Singleton<UIManager>.Instance.MessageBox(Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage(1311), Singleton<UIEventHandler>.Instance.gameObject, "CreateAccountErrorComfirm");
                        break;
                    case eResultCode.USER_INVALID_WORD_IN_PLAYER_NAME:
                        // This case reads its text from textDataHandler, while the other four
                        // cases read from messageDataHandler.
                        Singleton<UIManager>.Instance.MessageBox(Singleton<GameDataManager>.Instance.textDataHandler.GetText(31331), Singleton<UIEventHandler>.Instance.gameObject, "CreateAccountErrorComfirm");
                        break;
                    case eResultCode.USER_NAME_IS_TOO_SHORT:
                        Singleton<UIManager>.Instance.MessageBox(Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage(31329), Singleton<UIEventHandler>.Instance.gameObject, "CreateAccountErrorComfirm");
                        break;
                    case eResultCode.USER_NAME_IS_TOO_LONG:
                        Singleton<UIManager>.Instance.MessageBox(Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage(31330), Singleton<UIEventHandler>.Instance.gameObject, "CreateAccountErrorComfirm");
                        break;
                }
            }

            // USER_NAME_IS_BANNED is the only error code that falls through to the success steps
            // below.
            if (packet.resultCode != (int)eResultCode.USER_NAME_IS_BANNED)
            {
                return;
            }
        }

        // A non-empty creatingPlayerId means a name was recorded when the create request was sent.
        // That name becomes the stored AccountID.
        if(Singleton<NetDataManager>.Instance.creatingPlayerId.Length != 0)
        {
            PlayerPrefs.SetString("AccountID", Singleton<NetDataManager>.Instance.creatingPlayerId);
            PlayerPrefs.Save();

            Benzene.Instance.AdjustEvent("ADJUST_EVENT_TOKEN_CREATE_ACCOUNT");
            var customEventParameter = new Dictionary<string, object>();
            customEventParameter.Add("nickname_creation", string.Empty);
            Benzene.Instance.FacebookLog("nickname_creation", 1f, customEventParameter);

            // Stores the current UTC day count as firstDay, which the login handler later compares
            // with the current day. It is set after the explicit Save, so it is written by a later
            // save.
            long firstDay = TimeUtil.UTC_NowToTotalDays();
            PlayerPrefs.SetString("firstDay", firstDay.ToString());
        }

        Singleton<NetDataManager>.Instance.isExistMyAccount = true;
        UI_SignUp signUp = Singleton<UIManager>.Instance.GetUI<UI_SignUp>("SignUp");
        if(null != signUp)
        {
            signUp.OnSignUpSuccess();            
        }
        // Cleared after the sign-up UI is notified, so the next creation attempt starts from an
        // empty id.
        Singleton<NetDataManager>.Instance.creatingPlayerId = string.Empty;

        // These are the same four data requests the login handler sends when player data exists,
        // so a new account follows the same loading path.
        cCG_USER_GAME_DATA_SCENARIO_MODE_REQ reqPacket = new cCG_USER_GAME_DATA_SCENARIO_MODE_REQ();
        Singleton<NetManager>.Instance.SendPacket(ePacketOpcode.CG_USER_GAME_DATA_SCENARIO_MODE_REQ, ePacketOpcode.GC_USER_GAME_DATA_SCENARIO_MODE_RES, reqPacket);

        cCG_USER_GAME_DATA_CASTLE_DEFENSE_REQ reqPacket2 = new cCG_USER_GAME_DATA_CASTLE_DEFENSE_REQ();
        Singleton<NetManager>.Instance.SendPacket(ePacketOpcode.CG_USER_GAME_DATA_CASTLE_DEFENSE_REQ, ePacketOpcode.GC_USER_GAME_DATA_CASTLE_DEFENSE_RES, reqPacket2);

        cCG_USER_GAME_DATA_GAMBLE_REQ reqPacket3 = new cCG_USER_GAME_DATA_GAMBLE_REQ();
        Singleton<NetManager>.Instance.SendPacket(ePacketOpcode.CG_USER_GAME_DATA_GAMBLE_REQ, ePacketOpcode.GC_USER_GAME_DATA_GAMBLE_RES, reqPacket3);

        cCG_USER_GAME_DATA_GENERAL_REQ reqPacket4 = new cCG_USER_GAME_DATA_GENERAL_REQ();
        Singleton<NetManager>.Instance.SendPacket(ePacketOpcode.CG_USER_GAME_DATA_GENERAL_REQ, ePacketOpcode.GC_USER_GAME_DATA_GENERAL_RES, reqPacket4);

        // Only on device login, Benzene's language is replaced when it differs from the
        // LocalizeManager code.
        if (Singleton<BenzeneManager>.Instance.IsDeviceLogin && 
			!Benzene.Instance.Language.Equals(Singleton<LocalizeManager>.Instance.GetLanguageCode()))
        {
			Benzene.Instance.Language = Singleton<LocalizeManager>.Instance.GetLanguageCode();
        }
    }

    /// <summary>
    /// Sends the create request with the system language name, then records playerName so
    /// RecvPacket can store it on success. The login handlers send LocalizeManager's language tag
    /// instead.
    /// </summary>
    void OnInputPlayerName(string playerName)
    {
        cCG_USER_CREATE_GAME_DATA_REQ reqPacket = new cCG_USER_CREATE_GAME_DATA_REQ();
        reqPacket.playerName = playerName;
		reqPacket.lang = Application.systemLanguage.ToString();
        Singleton<NetManager>.Instance.SendPacket(ePacketOpcode.CG_USER_CREATE_GAME_DATA_REQ, ePacketOpcode.GC_USER_CREATE_GAME_DATA_RES, reqPacket, true);

        Singleton<NetDataManager>.Instance.creatingPlayerId = playerName;
    }
}
