/*
 * Handles the login reply. After the generic result check, it stores the user index and the ban
 * and test flags, then branches on hasPlayerData. With data, it requests the four game data sets
 * and registers the heartbeat. Without data, it either starts Valrarix login or, if that was
 * already tried, opens sign-up and wires OnInputPlayerName to send the create request, whose reply
 * the create-game-data handler processes.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using JsonFx.Json;

public class cGC_USER_LOGIN_RES_HANDLER : RecvPacketHandler
{
    public cGC_USER_LOGIN_RES_HANDLER() { }

    public override ePacketOpcode GetOpcode() { return ePacketOpcode.GC_USER_LOGIN_RES; }

    public override void RecvPacket(string packetData)
    {
        cGC_USER_LOGIN_RES packet = JsonReader.Deserialize<cGC_USER_LOGIN_RES>(packetData);

        if (PacketErrorMsg.CheckResultCode(packet.resultCode))
        {
            return;
        }

        Singleton<PlayDataManager>.Instance.userIdx = packet.actualUserIdx;
        Singleton<PlayDataManager>.Instance.IsBannedUser = packet.bBannedUser;
        Singleton<PlayDataManager>.Instance.IsIosTest = packet.bIosTest;
        // isExistMyAccount mirrors hasPlayerData. The Valrarix login handler reads it to decide
        // whether to open sign-up.
        Singleton<NetDataManager>.Instance.isExistMyAccount = packet.hasPlayerData;

        if (true == packet.hasPlayerData)
        {
            cCG_USER_GAME_DATA_SCENARIO_MODE_REQ reqPacket = new cCG_USER_GAME_DATA_SCENARIO_MODE_REQ();
            Singleton<NetManager>.Instance.SendPacket(ePacketOpcode.CG_USER_GAME_DATA_SCENARIO_MODE_REQ, ePacketOpcode.GC_USER_GAME_DATA_SCENARIO_MODE_RES, reqPacket);

            cCG_USER_GAME_DATA_CASTLE_DEFENSE_REQ reqPacket2 = new cCG_USER_GAME_DATA_CASTLE_DEFENSE_REQ();
            Singleton<NetManager>.Instance.SendPacket(ePacketOpcode.CG_USER_GAME_DATA_CASTLE_DEFENSE_REQ, ePacketOpcode.GC_USER_GAME_DATA_CASTLE_DEFENSE_RES, reqPacket2);

            cCG_USER_GAME_DATA_GAMBLE_REQ reqPacket3 = new cCG_USER_GAME_DATA_GAMBLE_REQ();
            Singleton<NetManager>.Instance.SendPacket(ePacketOpcode.CG_USER_GAME_DATA_GAMBLE_REQ, ePacketOpcode.GC_USER_GAME_DATA_GAMBLE_RES, reqPacket3);

            cCG_USER_GAME_DATA_GENERAL_REQ reqPacket4 = new cCG_USER_GAME_DATA_GENERAL_REQ();
            Singleton<NetManager>.Instance.SendPacket(ePacketOpcode.CG_USER_GAME_DATA_GENERAL_REQ, ePacketOpcode.GC_USER_GAME_DATA_GENERAL_RES, reqPacket4);

            // Registers the heartbeat callback with the current resource version from
            // PatchManager.
            Benzene.Instance.SetHeartBeatCallback(Singleton<PatchManager>.Instance.ResourceVersion, new BenzeneCallBack.BenzeneHeartBeatCallBack());

            // firstDay is the UTC day count stored when the account was created. A missing or
            // unparsable value fails TryParse and skips the branch.
            var lastDay = PlayerPrefs.GetString("firstDay");
            long firstDay = 0;
            if (Int64.TryParse(lastDay, out firstDay) && firstDay < TimeUtil.UTC_NowToTotalDays())
            {
                var customEventParameter = new Dictionary<string, object>();
                customEventParameter.Add("return_visit", string.Empty);
            }

            // On device login the language is set here without comparing it to the current value
            // first.
            if (Singleton<BenzeneManager>.Instance.IsDeviceLogin)
            {
                Benzene.Instance.Language = Singleton<LocalizeManager>.Instance.GetLanguageCode();
            }
        }
        else
        {
            // The first time there is no player data, Valrarix login is attempted. Sign-up opens
            // only once IsTryValrarixLogin reports that an attempt was made.
            if(!Singleton<BenzeneManager>.Instance.IsTryValrarixLogin)
            {
                Singleton<BenzeneManager>.Instance.StartValrarixLogin(new BenzeneCallBack.ValrarixLoginCallback());
            }
            else
            {
                UI_SignUp signUp = Singleton<UIManager>.Instance.CreateUI<UI_SignUp>("SignUp", true);
                signUp.OnCloseEventListener += new UI_SignUp.CloseEvent(OnInputPlayerName);
            }
        }
    }

    /// <summary>
    /// Sends the create request with LocalizeManager's language tag and records the name in
    /// creatingPlayerId for the reply handler.
    /// </summary>
    void OnInputPlayerName(string playerName)
    {
        cCG_USER_CREATE_GAME_DATA_REQ reqPacket = new cCG_USER_CREATE_GAME_DATA_REQ();
        reqPacket.playerName = playerName;
		reqPacket.lang = Singleton<LocalizeManager>.Instance.GetLanguageTag();
        Singleton<NetManager>.Instance.SendPacket(ePacketOpcode.CG_USER_CREATE_GAME_DATA_REQ, ePacketOpcode.GC_USER_CREATE_GAME_DATA_RES, reqPacket, true);

        Singleton<NetDataManager>.Instance.creatingPlayerId = playerName;
    }
}
