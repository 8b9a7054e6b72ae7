/*
 * Handles social-network connect, friend list, disconnect and invite results, each as a
 * BenzeneDefaultCallback, so the base OnCallback records completion and failures before these run.
 * A successful connect notifies the game server with a packet and requests the friend list. A
 * successful disconnect clears the cached friend state and refreshes whichever screens are open.
 */
using UnityEngine;
using JsonFx.Json;

namespace BenzeneFaceBookCallBack
{
    public class SnsConnectCallback : BenzeneDefaultCallback
    {
        // 페이스북 로그인 후 서버에 보내질 항목
        public override void OnBenzeneCallBack(BenzeneResult result, string data)
        {
            if (result.IsSuccess())
            {
                // The request packet is sent with no fields set and false as the last argument;
                // the reply is matched by the GC_FACEBOOK_LOGIN_RES opcode.
                Singleton<NetManager>.Instance.SendPacket(
                    ePacketOpcode.CG_FACEBOOK_LOGIN_REQ,
                    ePacketOpcode.GC_FACEBOOK_LOGIN_RES,
                    new cCG_FACEBOOK_LOGIN_REQ(),
                    false
                );

                Singleton<SnsConnectManager>.Instance.ReqFriendList();

                // The Friend screen is told about the connection only when it is open, since GetUI
                // is checked for null first.
                if (null != Singleton<UIManager>.Instance.GetUI("Friend"))
                {
                    Singleton<UIManager>.Instance.GetUI<UI_Friend>("Friend").FbConnected();
                }
            }
            else
            {
                // Any failed result goes to Canceled on the manager.
                Singleton<SnsConnectManager>.Instance.Canceled();
            }
        }
    }

    public class GetFriendsCallback : BenzeneDefaultCallback
    {
        public override void OnBenzeneCallBack(BenzeneResult result, string data)
        {
            if (result.IsSuccess())
            {
            }
            else
            {
            }
        }
    }

    public class SnsDisConnectCallback : BenzeneDefaultCallback
    {
        public override void OnBenzeneCallBack(BenzeneResult result, string data)
        {
            if (result.IsSuccess())
            {

                Singleton<SnsConnectManager>.Instance.DisConnect();

                // The cached friend list and its receive time are cleared before
                // SortScenarioRanking runs, so the sort sees no friend list.
                Singleton<NetDataManager>.Instance.Friend.lastFbFriendListReceivedTime = 0;
                Singleton<NetDataManager>.Instance.Friend.facebookFriendListRes = null;
                Singleton<NetDataManager>.Instance.Friend.SortScenarioRanking();

                Singleton<UIManager>.Instance.UpdateSNSState();

                if (null != Singleton<UIManager>.Instance.GetUI("GlobalMenu"))
                {
                    Singleton<UIManager>.Instance.GetUI<UI_GlobalMenu>("GlobalMenu").SetPortrait();
                }

                // ScenarioLobbyUI 랭킹 갱신
                if (null != Singleton<UIManager>.Instance.GetUI("ScenarioLobby"))
                {
                    Singleton<UIManager>.Instance.GetUI<UI_ScenarioLobby>("ScenarioLobby").UpdateRank();
                }
            }
            else
            {
            }
        }
    }

    public class SnsInviteCallback : BenzeneDefaultCallback
    {
        public override void OnBenzeneCallBack(BenzeneResult result, string data)
        {
            if (result.IsSuccess())
            {

            }
            else
            {
            }
        }
    }
}
