/*
 * Tracks whether a Facebook link has been tried and made, drives the connecting popup, and
 * requests Facebook user and friend data from the server. SnsInit and SnsConnect both start a
 * coroutine that polls FB.IsInitialized each frame for up to six unscaled seconds, then runs the
 * caller's callback or reports failure to the popup. Connected is the success path: it sets both
 * flags, marks the user data as linked, and notifies the popup and OnConnectedListner.
 */
using UnityEngine;
using System.Collections;
using System;
using ProjectA;
using Facebook.Unity;

public class SnsConnectManager : Singleton<SnsConnectManager>
{
    bool _connectTried = false;
    bool _snsConnected = false;

    public Action OnConnectedListner;

    float _fbWaitTime;
    /// <summary>
    /// Seconds of unscaled time before the wait gives up; at 60 frames per second that is about 360
    /// polled frames.
    /// </summary>
    float _fbWaitTimeLimit = 6.0f;

    public bool IsConnectTried()
    {
        return _connectTried;
    }

    public bool IsConnected()
    {
        return _snsConnected;
    }

    public void Connected()
    {
        _connectTried = true;
        _snsConnected = true;
        Singleton<PlayDataManager>.Instance.UserData.hasLinkedToFacebook = true;
        if(null != Singleton<UIManager>.Instance.GetUI("SnsConnecting"))
        {
            Singleton<UIManager>.Instance.GetUI<UI_SnsConnecting>("SnsConnecting").Connected();
        }

        if(OnConnectedListner != null)
        {
            OnConnectedListner();
        }
    }

    public void DisConnect()
    {
        _connectTried = false;
        _snsConnected = false;
    }

    public void SnsInit(bool initSns, Action finishCallback = null)
    {
		if(initSns == true)
		{
			Singleton<BenzeneManager>.Instance.BenzeneFaceBookInit();
		}
        WaitForSnsInit(finishCallback);
    }

    public void SnsConnect(Action finishCallback)
    {
        Singleton<UIManager>.Instance.CreateUI("SnsConnecting", true, true, null, true);
        // When already connected, the callback runs at once. Otherwise it runs as soon as FB
        // reports initialised, which is not a check that the connect itself succeeded.
        if(Singleton<BenzeneManager>.Instance.IsBenzeneFaceBookConnected() == false)
        {
            Singleton<BenzeneManager>.Instance.BenzeneFaceBookSnsConnect();
            WaitForSnsInit(finishCallback);  
        }
        else
        {
            if(finishCallback != null)
            {
                finishCallback();
            }
        }
    }

    public void ReqFriendList()
    {
        Singleton<UIManager>.Instance.CreateUI("SnsConnecting", true, true, null, true);   
        Singleton<NetManager>.Instance.SendPacket(ePacketOpcode.CG_FACEBOOK_USER_INFO_REQ, ePacketOpcode.GC_FACEBOOK_USER_INFO_RES, new cCG_FACEBOOK_USER_INFO_REQ(), false);        
        Singleton<NetManager>.Instance.SendPacket(ePacketOpcode.CG_FACEBOOK_FRIEND_LIST_REQ, ePacketOpcode.GC_FACEBOOK_FRIEND_LIST_RES, new cCG_FACEBOOK_FRIEND_LIST_REQ(), false);                        
    }

    public void RefreshFriendList()
    {
        // Nothing is sent before Connected has run, and both requests set forceRefresh, unlike
        // those in ReqFriendList.
        if(IsConnected() == false)
        {
            return; 
        }
        cCG_FACEBOOK_USER_INFO_REQ userInfoReq = new cCG_FACEBOOK_USER_INFO_REQ();
        cCG_FACEBOOK_FRIEND_LIST_REQ friendReq = new cCG_FACEBOOK_FRIEND_LIST_REQ();
        userInfoReq.forceRefresh = true;
        friendReq.forceRefresh = true;
        Singleton<NetManager>.Instance.SendPacket(ePacketOpcode.CG_FACEBOOK_USER_INFO_REQ, ePacketOpcode.GC_FACEBOOK_USER_INFO_RES, userInfoReq, true);        
        Singleton<NetManager>.Instance.SendPacket(ePacketOpcode.CG_FACEBOOK_FRIEND_LIST_REQ, ePacketOpcode.GC_FACEBOOK_FRIEND_LIST_RES, friendReq, true);                                      
    }

    public void Canceled()
    {
        Singleton<UIManager>.Instance.DestroyUI("SnsConnecting");
    }

    public void Failed()
    {
        if(null != Singleton<UIManager>.Instance.GetUI("SnsConnecting"))
        {
            Singleton<UIManager>.Instance.GetUI<UI_SnsConnecting>("SnsConnecting").Failed();
        }
    }

    void WaitForSnsInit(Action NextAction)
    {
        StartCoroutine(WaitForSnsInitialize(NextAction));
    }

    IEnumerator WaitForSnsInitialize(Action NextAction)
    {
        // The counter is a shared field reset at each start, so the limit is measured from the
        // latest call.
        _fbWaitTime = 0;

        while(FB.IsInitialized == false)
        {
            _fbWaitTime += TimeManager.GetUnscaledDeltaTime();
            if(_fbWaitTime > _fbWaitTimeLimit)
            {
                // On timeout NextAction is never invoked; only the popup, if it is open, is told.
                Failed();
                yield break;
            }
            yield return null;
        }

        if(NextAction != null)
        {
            NextAction();
        }
    }
}
