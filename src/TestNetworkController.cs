/*
 * Drives a debug console that talks to the game server and to the Benzene platform library,
 * logging every step to `ui`. Start registers this object with the `NetManager` singleton as its
 * default packet handler, then the Send methods build request packets and hand them to
 * `mgr.SendPacket` along with the opcode of the reply they expect. Replies come back through
 * RecvPacket, which logs them and routes the known opcodes to On handlers that write into
 * `session` or into private fields. Benzene sign-in runs as a chain of callback objects declared
 * at the end of the class, and the VALRARIX chain ends by feeding the game server reply into
 * SendVALRARIXMapping.
 */
using System;
using System.Collections.Generic;

using JsonFx;
using JsonFx.Json;

using UnityEngine;
using UnityEngine.UI;

using zlib;

/// <summary>
/// Implements RecvDefaultPacketHandler so that NetManager can pass received packets to RecvPacket;
/// the nested callback classes hold a reference back to this controller to log and continue flows.
/// </summary>
public class TestNetworkController : MonoBehaviour, RecvDefaultPacketHandler
{
    //------------------------------------------------------------------
    // member field
    //------------------------------------------------------------------
    public TestNetworkUI                    ui;
    /// <summary>
    /// Holds the console's copy of the player state; RecvPacket handlers fill it, and several
    /// handlers dereference `session.user`, so a user-data reply must arrive before those replies
    /// are handled.
    /// </summary>
    public ConsoleSession                   session = new ConsoleSession();
    /// <summary>
    /// Set in Start from NetManager.Instance; every Send method and SelectServer use it, so none of
    /// them may run before Start.
    /// </summary>
    private NetManager                      mgr;

    // 친구추천
    public string                           recomm_name;
    /// <summary>
    /// Kept as text from the UI and parsed to a long only when SendFriendRequest runs.
    /// </summary>
    public string                           req_friend_useridx;
    /// <summary>
    /// Written by OnFriendRecommendList with the latest recommendation reply; only the last reply
    /// is kept.
    /// </summary>
    private cGC_GAME_FRIEND_GET_RECOMMENDED_FRIEND_LIST_RES recommData;
   
    
    // 서버정보    
    private bool                            bPush;
    /// <summary>
    /// Starts as a default object so SendVALRARIXMapping can read `bExistAccount` before any reply
    /// has arrived; OnVALRARIXLogin replaces it.
    /// </summary>
    private cGC_VALRARIX_LOGIN_RES               valrarix = new cGC_VALRARIX_LOGIN_RES();

    //------------------------------------------------------------------
    // method.
    //------------------------------------------------------------------
    void Awake()
    {
    }
    // script
    void Start () {
        // Both text fields start empty, so a recommend request sends an empty player name and a
        // friend request parses to 0 until the UI fills them.
        recomm_name = string.Empty;
        req_friend_useridx = string.Empty;

        // Console mode is switched on here and switched off again by Go2Login and Go2Lobby before
        // this object is destroyed.
        mgr = NetManager.Instance;
        mgr.SetUseConsole(true);
        // Removes any earlier default handlers before adding this one, so this controller is the
        // default handler that ends up registered.
        mgr.ClearDefaultHandler();
        mgr.AddDefaultHandler(this);
        mgr.SetConnectCallback(new OnConnect(OnConnected));
        mgr.SetDisConnectCallback(new OnDisConnect(OnDisConnected));
        // The callbacks are set before StartNetManager, so a connect event raised while it starts
        // can reach OnConnected.
        mgr.StartNetManager();
        // When the manager is already connected, the console requests user data and the normal
        // gacha list right away so that `session` is filled before anything else uses it.
        if (mgr.IsConnected())
        {
            ui.AddLog("콘솔 사용을 위해 정보 동기화를 수행합니다.");
            SendUserGameData();
            SendGachaList(false, eGachaType.GachaType_Normal, 0);
        }
    }
	
	// script
	void OnDestroy () {
    
    }
	
	// local
	void Update () {

	}
    //------------------------------------------------------------------
    // Network , Benzene callback
    //------------------------------------------------------------------
    // Network CallBack
    private void OnConnected(NetManager net)
    {
        // Logs the Benzene server type together with the address that NetManager reports for this
        // connection.
        ui.AddLog("{0}:{1}에 연결되었습니다.", BenzeneManager.Instance.serverType, net.GetServerAddress());
    }

    private void OnDisConnected(NetManager net, Exception e)
    {        
    }

    /// <summary>
    /// Returns false and logs a hint when no user data has been stored yet; callers use it to guard
    /// actions that need `session.user`.
    /// </summary>
    public bool CheckSession()
    {
        if (session.user == null)
        {
            ui.AddLog("유저 정보 조회를 먼저 호출하여 동기화를 진행 해주세요.");
            return false;
        }
        else
            return true;
    }

    /// <summary>
    /// Switches console mode off and destroys this object before loading the "Initialize" scene
    /// asynchronously.
    /// </summary>
    public void Go2Login()
    {
        mgr.SetUseConsole(false);
        Destroy(this.gameObject);
        Application.LoadLevelAsync("Initialize");
    }

    /// <summary>
    /// Switches console mode off, destroys this object and loads "LobbyScene", then sends user
    /// data, castle defense info and friend list requests through the same manager.
    /// </summary>
    public void Go2Lobby()
    {
        mgr.SetUseConsole(false);
        Destroy(this.gameObject);
        Singleton<SceneManager>.Instance.LoadSceneByName("LobbyScene");
        SendUserGameData();
        SendCastleDefenseInfo();
        SendFriendList();
    }


    /// <summary>
    /// Returns early when no UIManager exists; otherwise it toggles the "TermsService" UI, creating
    /// it when it is absent and destroying it when it is present.
    /// </summary>
    public void OpenTermsService()
    {
        if (!Singleton<UIManager>.IsExistInstance())
            return;

     
        if(null == Singleton<UIManager>.Instance.GetUI<UI_TermsService>("TermsService"))
            Singleton<UIManager>.Instance.CreateUI<UI_TermsService>("TermsService", true);
        else
            Singleton<UIManager>.Instance.DestroyUI("TermsService");
    }


    
    /// <summary>
    /// Every packet is logged first. A reply whose `resultCode` is above zero stops here, so its
    /// handler never runs: a reply with resultCode 0 is routed on, while one with 5 is only logged.
    /// Zero and negative codes are routed on as well.
    /// </summary>
    public void RecvPacket( ePacketOpcode op, string packetData )
    {
        // 예외 처리
        try
        {
            // Deserializes only into the shared result envelope to read `resultCode`; the full
            // typed object is deserialized again inside the switch.
            cTempResult base_response = JsonReader.Deserialize<cTempResult>(packetData);
            ui.AddLog("Received. packet={0}, result={1} json={2}", op, (eResultCode)base_response.resultCode, TedUtil.ToJSonPrettyString(packetData));
            if (base_response.resultCode > 0)
                return;
        }
        catch( Exception )
        {
            // When the envelope cannot be deserialized, the packet is logged without a result code
            // and still goes on to the switch.
            ui.AddLog("Received. packet={0}, json={1}", op, TedUtil.ToJSonPrettyString(packetData));
        }
        
        // OnPacket
        switch ( op )
        {
            // Opcodes that no case lists are only logged above; each listed opcode deserializes
            // packetData into its own reply type and passes it to the handler.
            case ePacketOpcode.GC_USER_GAME_DATA_GENERAL_RES:
                OnUserGameData(JsonReader.Deserialize<cGC_USER_GAME_DATA_GENERAL_RES>(packetData));
                break;           

            case ePacketOpcode.GC_USER_GAME_DATA_SCENARIO_MODE_RES:
                OnScenarioModeRes(JsonReader.Deserialize<cGC_USER_GAME_DATA_SCENARIO_MODE_RES>(packetData));
                break;

            case ePacketOpcode.GC_GAME_FRIEND_LIST_RES:
                OnFriendList(JsonReader.Deserialize<cGC_GAME_FRIEND_LIST_RES>(packetData));
                break;

            case ePacketOpcode.GC_GAME_FRIEND_GET_RECOMMENDED_FRIEND_LIST_RES:
                OnFriendRecommendList(JsonReader.Deserialize<cGC_GAME_FRIEND_GET_RECOMMENDED_FRIEND_LIST_RES>(packetData));
                break;
            case ePacketOpcode.GC_SCENARIO_FINISH_STAGE_RES:
                OnEndStage(JsonReader.Deserialize<cGC_SCENARIO_FINISH_STAGE_RES>(packetData));
                break;

            case ePacketOpcode.GC_DEV_CHEAT_RES:
                OnCheat(JsonReader.Deserialize<cGC_DEV_CHEAT_RES>(packetData));
                break;

            case ePacketOpcode.GC_VALRARIX_LOGIN_RES:
                OnVALRARIXLogin(JsonReader.Deserialize<cGC_VALRARIX_LOGIN_RES>(packetData));
                break;

            case ePacketOpcode.GC_ACHIEVEMENT_REWARD_RES:
                OnAchievementReward(JsonReader.Deserialize<cGC_ACHIEVEMENT_REWARD_RES>(packetData));
                break;

            case ePacketOpcode.GC_CASTLE_DEFENSE_BEGIN_RES:
                OnCastleDefenseBegin(JsonReader.Deserialize<cGC_CASTLE_DEFENSE_BEGIN_RES>(packetData));
                break;

            case ePacketOpcode.GC_CASTLE_DEFENSE_FINISH_RES:
                OnCastleDefenseFinish(JsonReader.Deserialize<cGC_CASTLE_DEFENSE_FINISH_RES>(packetData));
                break;

            case ePacketOpcode.GC_USER_GAME_DATA_CASTLE_DEFENSE_RES:
                OnCastleDefenseInfo(JsonReader.Deserialize<cGC_USER_GAME_DATA_CASTLE_DEFENSE_RES>(packetData));
                break;
            case ePacketOpcode.GC_GACHA_LIST_RES:
                // The gacha list reply is stored straight into the session with no handler method
                // in between.
                session.gacha = JsonReader.Deserialize<cGC_GACHA_LIST_RES>(packetData);
                break;
        }
    }

    // Benzene CallBack
    public void BenzeneLogin(string user_id, ServerType type)
    {
        // The debug login ID is cleared first, so an empty `user_id` leaves no ID from an earlier
        // call behind.
        BenzeneManager.Instance.debugLoginId    = string.Empty;
        BenzeneManager.Instance.gameVer         = Application.version;
        BenzeneManager.Instance.serverType      = type;

        // A non-empty user_id turns on debug login under that ID; ConsoleBenzeneCallback later
        // reads debugLoginId to choose between DebugLogin and DeviceLogin.
        if( !string.IsNullOrEmpty(user_id) )
        {
            BenzeneManager.Instance.debugLogin      = true;
            BenzeneManager.Instance.debugLoginId    = user_id;
        }
        else
        {
            BenzeneManager.Instance.debugLogin      = false;
        }
       
        // Initialization continues in ConsoleBenzeneCallback, which starts the login once init
        // succeeds, and ConsoleLoginCallback then finishes it.
        ConsoleBenzeneCallback cb                   = new ConsoleBenzeneCallback(this);
        Benzene.Initialize(BenzeneManager.Instance.gameId, BenzeneManager.Instance.gameVer, cb);
    }

    //------------------------------------------------------------------
    // method Network
    //------------------------------------------------------------------    
    // 서버 선택
    public void SelectServer(KnightFallServerType sType)
    {
        // Each case picks whether NetManager uses a fixed host and which address that is; only
        // DEV, ALPHA and REAL also change the Benzene server type. A value that no case lists
        // changes nothing here, but the code after the switch still runs and reconnects.
        switch (sType)
        {
            case KnightFallServerType.LOCAL:
                mgr.SetLocalHost(true);
                mgr.SetLocalHostIP("127.0.0.1");
                break;
            case KnightFallServerType.TED:
                mgr.SetLocalHost(true);
                mgr.SetLocalHostIP("10.2.1.24");
                break;
            case KnightFallServerType.TED2:
                mgr.SetLocalHost(true);
                mgr.SetLocalHostIP("10.2.1.25");
                break;
            case KnightFallServerType.MELLERIA:
                mgr.SetLocalHost(true);
                mgr.SetLocalHostIP("10.2.1.19");
                break;

            case KnightFallServerType.DEV:
                BenzeneManager.Instance.serverType = ServerType.Dev;
                mgr.SetLocalHost(true);
                mgr.SetLocalHostIP("10.0.0.51");
                break;
            case KnightFallServerType.ALPHA: // ALPHA            
                BenzeneManager.Instance.serverType = ServerType.Alpha;
                mgr.SetLocalHost(true);
                mgr.SetLocalHostIP("10.0.0.99");
                break;
            // REAL is the only case that turns off the fixed host, so NetManager uses its own
            // server address instead.
            case KnightFallServerType.REAL:
                mgr.SetLocalHost(false);
                BenzeneManager.Instance.serverType = ServerType.Release;
                break;
            case KnightFallServerType.STRESS: // 부하서버
                mgr.SetLocalHost(true);
                mgr.SetLocalHostIP("10.0.0.122");
                break;
            case KnightFallServerType.BDEV: // BETA DEV서버
                mgr.SetLocalHost(true);
                mgr.SetLocalHostIP("10.0.0.53");
                break;
        }

        // Stand-in setting (Resources/StandIn/hosts.txt): the device reaches these addresses on this machine only.
        mgr.SetLocalHostIP(UnityEngine.StandIn.DeviceNetwork.Reach(mgr.GetServerIPOrUrl()));
        // Logs the server type together with the address that NetManager will now use, then
        // reconnects to it.
        ui.AddLog("{0}={1} 으로 접속하도록 강제 설정합니다.", sType, mgr.GetServerIPOrUrl());
        // Reconnects so the new host setting takes effect right away; the connect callback set in
        // Start logs the result.
        mgr.ReConnectByConsole();
    }

   
    /// <summary>
    /// Sends an empty login request; its reply opcode has no case in RecvPacket, so that reply is
    /// only logged.
    /// </summary>
    public void SendServerLogin()
    {
        cCG_USER_LOGIN_REQ request = new cCG_USER_LOGIN_REQ( );        
        mgr.SendPacket( ePacketOpcode.CG_USER_LOGIN_REQ, ePacketOpcode.GC_USER_LOGIN_RES, request, false );
    }    

    // 구치트 명령어   
    public void SendDevCommand(string cmd)
    {
        ui.AddLog("[구치트] 명령어 수행요청={0}", cmd);
 
        // The command line is passed through exactly as typed; the reply is only logged.
        cCG_DEVEL_COMMAND_REQ request = new cCG_DEVEL_COMMAND_REQ( );
        request.develCommandLine = cmd;
        mgr.SendPacket( ePacketOpcode.CG_DEVEL_COMMAND_REQ, ePacketOpcode.GC_DEVEL_COMMAND_RES, request, false );
    }

    // 유저 정보 조회
    public void SendUserGameData()
    {
        // Sends two requests back to back, general user data and then scenario mode data; both
        // replies go into `session` through session.Set.
        cCG_USER_GAME_DATA_GENERAL_REQ request = new cCG_USER_GAME_DATA_GENERAL_REQ( );
        mgr.SendPacket( ePacketOpcode.CG_USER_GAME_DATA_GENERAL_REQ, 
            ePacketOpcode.GC_USER_GAME_DATA_GENERAL_RES, request, false );

        // The second request fills the scenario part of the session through OnScenarioModeRes.
        cCG_USER_GAME_DATA_SCENARIO_MODE_REQ request2 = new cCG_USER_GAME_DATA_SCENARIO_MODE_REQ();
        mgr.SendPacket(ePacketOpcode.CG_USER_GAME_DATA_SCENARIO_MODE_REQ,
            ePacketOpcode.GC_USER_GAME_DATA_SCENARIO_MODE_RES, request2, false);
    }

    public void SendGameDataSimple()
    {
        cCG_USER_GAME_DATA_SIMPLE_REQ request = new cCG_USER_GAME_DATA_SIMPLE_REQ();
        mgr.SendPacket(ePacketOpcode.CG_USER_GAME_DATA_SIMPLE_REQ,
            ePacketOpcode.CG_USER_GAME_DATA_SIMPLE_REQ, request, false);
    }    

    /// <summary>
    /// Stores the general user data reply; this is the reply that makes CheckSession return true
    /// and that the handlers using `session.user` depend on.
    /// </summary>
    public void OnUserGameData(cGC_USER_GAME_DATA_GENERAL_RES data)
    {
        session.Set(data);
    }

    public void OnScenarioModeRes(cGC_USER_GAME_DATA_SCENARIO_MODE_RES data)
    {
        session.Set(data);
    }

    // 유저 계정 생성
    public void SendUserCreateGameData()
    {
        // Builds an account-creation request; the reply opcode has no case in RecvPacket, so that
        // reply is only logged.
        cCG_USER_CREATE_GAME_DATA_REQ request = new cCG_USER_CREATE_GAME_DATA_REQ();

        // With no debug login ID, the name is "kf" followed by a random number, such as kf4271;
        // otherwise the debug login ID becomes the player name.
        if( string.IsNullOrEmpty(BenzeneManager.Instance.debugLoginId) )
            request.playerName = "kf" + UnityEngine.Random.RandomRange(1, 99999);
        else
            request.playerName = BenzeneManager.Instance.debugLoginId;
        // Sends the device's system language as its enum name, such as "Korean" or "English".
        request.lang = Application.systemLanguage.ToString();
        mgr.SendPacket(ePacketOpcode.CG_USER_CREATE_GAME_DATA_REQ,
        ePacketOpcode.GC_USER_CREATE_GAME_DATA_RES,
        request);
        ui.AddLog("{0} 으로 계정 생성 요청", request.playerName);
    }    
    
    // 상점 매입
    public void SendBuyItem(string store_id)
    {
        // TryParse leaves itemGuid at 0 when store_id is not an integer, so "abc" sends store GUID
        // 0 while "123" sends 123.
        int itemGuid = 0;
        int.TryParse(store_id, out itemGuid);
        cCG_PURCHASE_STORE_ITEM_REQ request = new cCG_PURCHASE_STORE_ITEM_REQ();
        request.storeGuid = itemGuid;        
        mgr.SendPacket(ePacketOpcode.CG_PURCHASE_STORE_ITEM_REQ,
                                        ePacketOpcode.GC_PURCHASE_STORE_ITEM_RES,
                                        request);
    }    

    // 메일 읽기
    public void SendReadMail(int mail_no)
    {
        // Sends the given mail index; the reply is only logged.
        cCG_MAIL_READ_REQ packet = new cCG_MAIL_READ_REQ();
        packet.mailIdx = mail_no;
        mgr.SendPacket(ePacketOpcode.CG_MAIL_READ_REQ,
                ePacketOpcode.GC_MAIL_READ_RES,
                packet);
    }

    // GameFriend List
    public void SendFriendList()
    {
        // The reply goes to OnFriendList, which replaces `session.gameFriends`; SendFriendAccept
        // reads from it later.
        cCG_GAME_FRIEND_LIST_REQ request = new cCG_GAME_FRIEND_LIST_REQ();
        mgr.SendPacket(ePacketOpcode.CG_GAME_FRIEND_LIST_REQ,
            ePacketOpcode.GC_GAME_FRIEND_LIST_RES, request);
    }

    /// <summary>
    /// Replaces the whole friend data in the session, including the list of pending requesters.
    /// </summary>
    public void OnFriendList(cGC_GAME_FRIEND_LIST_RES data)
    {
        session.gameFriends = data;
    }

    public void SendFriendGift()
    {
        // Sends a gift request with friend user index 0.
        cCG_GAME_FRIEND_SEND_GIFT_REQ request = new cCG_GAME_FRIEND_SEND_GIFT_REQ();
        request.friendUserIdx = 0;
        mgr.SendPacket(ePacketOpcode.CG_GAME_FRIEND_SEND_GIFT_REQ,
            ePacketOpcode.GC_GAME_FRIEND_SEND_GIFT_RES, request);
    }

    public void SendFriendRecommendList()
    {
        cCG_GAME_FRIEND_GET_RECOMMENDED_FRIEND_LIST_REQ request = new cCG_GAME_FRIEND_GET_RECOMMENDED_FRIEND_LIST_REQ();
        // Sends whatever name is in `recomm_name`, which is empty until the UI sets it.
        request.playerName = recomm_name;
        mgr.SendPacket(ePacketOpcode.CG_GAME_FRIEND_GET_RECOMMENDED_FRIEND_LIST_REQ,
            ePacketOpcode.GC_GAME_FRIEND_GET_RECOMMENDED_FRIEND_LIST_RES, request);
    }

    /// <summary>
    /// Keeps the reply in the private field; nothing in this class reads it back.
    /// </summary>
    public void OnFriendRecommendList(cGC_GAME_FRIEND_GET_RECOMMENDED_FRIEND_LIST_RES data)
    {
        recommData = data;
    }

    public void SendFriendRequest()
    {
        // TryParse leaves 0 when the text is empty or not a number, so that case logs and sends a
        // request for user index 0.
        long targetUserIdx = 0;
        long.TryParse(req_friend_useridx, out targetUserIdx);
        ui.AddLog("UserIdx={0} 를 친구요청합니다.", targetUserIdx);

        cCG_GAME_FRIEND_REQUEST_REQ request = new cCG_GAME_FRIEND_REQUEST_REQ();
        request.targetUserIdx = targetUserIdx;
        mgr.SendPacket(ePacketOpcode.CG_GAME_FRIEND_REQUEST_REQ,
            ePacketOpcode.GC_GAME_FRIEND_REQUEST_RES, request);

    }

    public void SendFriendAccept()
    {
        cCG_GAME_FRIEND_ACCEPT_REQ request = new cCG_GAME_FRIEND_ACCEPT_REQ();
        // Needs a friend list reply first, since `session.gameFriends` is dereferenced here. With
        // a requester list it accepts the first entry, which must exist; when the list is null it
        // sends user index 1 instead.
        if (session.gameFriends.requesterInfoList != null)
        {
            var target = session.gameFriends.requesterInfoList[0];
            request.targetUserIdx = target.userIdx;
            ui.AddLog("{0} 유저의 친구요청을 수락합니다.", TedUtil.ReflectionToStringBuilder(target, ToStringStyle.SIMPLE));
        }
        else
            request.targetUserIdx = 1;

        mgr.SendPacket(ePacketOpcode.CG_GAME_FRIEND_ACCEPT_REQ,
            ePacketOpcode.GC_GAME_FRIEND_ACCEPT_RES, request);
    }

    /// <summary>
    /// Sends a reject request for the fixed user index 1.
    /// </summary>
    public void SendFriendReject()
    {
        cCG_GAME_FRIEND_REJECT_REQ request = new cCG_GAME_FRIEND_REJECT_REQ();
        request.targetUserIdx = 1;
        mgr.SendPacket(ePacketOpcode.CG_GAME_FRIEND_REJECT_REQ,
            ePacketOpcode.GC_GAME_FRIEND_REJECT_RES, request);
    }

    public void SendFriendRemove()
    {
        // Sends a remove request for friend user index 0.
        cCG_GAME_FRIEND_REMOVE_REQ request = new cCG_GAME_FRIEND_REMOVE_REQ();
        request.friendUserIdx = 0;
        mgr.SendPacket(ePacketOpcode.CG_GAME_FRIEND_REMOVE_REQ,
            ePacketOpcode.GC_GAME_FRIEND_REMOVE_RES, request);
    }

    // Facebook
    public void SendFacebookFriendList()
    {
        cCG_FACEBOOK_FRIEND_LIST_REQ request = new cCG_FACEBOOK_FRIEND_LIST_REQ();       
        // Asks the server to refresh the Facebook friend list rather than return stored data.
        request.forceRefresh = true;
        mgr.SendPacket(ePacketOpcode.CG_FACEBOOK_FRIEND_LIST_REQ,
            ePacketOpcode.GC_FACEBOOK_FRIEND_LIST_RES, request);
    }
    
    public void SendFacebookFriendGift()
    {
        cCG_FACEBOOK_FRIEND_SEND_GIFT_REQ request = new cCG_FACEBOOK_FRIEND_SEND_GIFT_REQ();
        request.friendUserIdx = 0;
        // Builds a Facebook gift request but sends it under the game-friend gift opcodes.
        mgr.SendPacket(ePacketOpcode.CG_GAME_FRIEND_SEND_GIFT_REQ,
            ePacketOpcode.GC_GAME_FRIEND_SEND_GIFT_RES, request);
    }

    public void SendFacebookRankupPush()
    {
        cCG_FACEBOOK_FRIEND_SEND_PUSH_MESSAGE_AFTER_RANK_UP_REQ request = new cCG_FACEBOOK_FRIEND_SEND_PUSH_MESSAGE_AFTER_RANK_UP_REQ();
        List<long> list = new List<long>();
        // Sends an empty target list, because nothing is added to the list before it is turned
        // into an array.
        request.targetFriendUserIdxList = list.ToArray();
        mgr.SendPacket(ePacketOpcode.CG_FACEBOOK_FRIEND_SEND_PUSH_MESSAGE_AFTER_RANK_UP_REQ,
            ePacketOpcode.GC_FACEBOOK_FRIEND_SEND_PUSH_MESSAGE_AFTER_RANK_UP_RES, request);
    }

    public void SendFacebookFriendRequest()
    {
        cCG_FACEBOOK_FRIEND_REQUEST_SCROLL_REQ request = new cCG_FACEBOOK_FRIEND_REQUEST_SCROLL_REQ();
        request.friendUserIdx = 0;
        mgr.SendPacket(ePacketOpcode.CG_FACEBOOK_FRIEND_REQUEST_SCROLL_REQ,
            ePacketOpcode.GC_FACEBOOK_FRIEND_REQUEST_SCROLL_RES, request);
    }

    public void SendCheat( CheatInfo info )
    {
        // Every numeric field in `info` is parsed with Parse, which throws FormatException on
        // empty or non-numeric text and OverflowException when the value is out of range. A field
        // like `scroll` must therefore hold a number that fits in Int16, from -32768 to 32767.
        cCG_DEV_CHEAT_REQ request = new cCG_DEV_CHEAT_REQ();
        request.cheat = new cGameCheatInfo();
        request.cheat.ruby = int.Parse(info.ruby);
        request.cheat.gachaFreeTicket = int.Parse(info.gachaFreeTicket);
        request.cheat.bResetGachaTicketUseTime = info.bResetGachaTicketTime;
        request.cheat.scroll = Int16.Parse(info.scroll);
        request.cheat.stage = int.Parse(info.stage);
        request.cheat.testMailCount = int.Parse(info.testMailCount);
        request.cheat.itemTutorialStep = int.Parse(info.itemTutorialStep);
        request.cheat.defSword = Int16.Parse(info.defSword);
        request.cheat.bossTicket = int.Parse(info.bossTicket);        
        request.cheat.achievement_no = int.Parse(info.achievement_no);
        request.cheat.achievement_value = int.Parse(info.achievement_value);
        request.cheat.bClearAchievementAll = info.bClearAchievementAll;
        request.cheat.bSetAchievementAll = info.bSetAchievementAll;
        request.cheat.pushUserNo = long.Parse(info.pushUserNo);        
        request.cheat.bRemoveAccount = info.bRemoveAccount;
        request.cheat.bRankingReset = info.bRankingReset;        
        request.cheat.bFriendReset = info.bFriendReset;
        request.cheat.bResetMailGiftTime = info.bResetMailGiftTime;
        request.cheat.item_info = info.item_info.Trim();
        // After trimming, the item cheat is checked by the list that TedUtil.CheckArray returns.
        // An empty list clears the field, a list whose length is not 2 stops the request, and any
        // other list goes on to the next check.
        List<int> arr = TedUtil.CheckArray(request.cheat.item_info);
        if (arr.Count > 0)
        {
            if (arr.Count != 2)
            {
                ui.AddLog("아이템치트: 아이템번호,아이템갯수 형식이어야 합니다.");
                return;
            }

            // A first value from 10001 to 10006 stops the request, so "10003,5" is refused while
            // "20001,5" is sent.
            if(arr[0] > 10000 && arr[0] < 10007)
            {
                ui.AddLog("아이템치트: 재화는 불가합니다.");
                return;
            }
        }
        else
            request.cheat.item_info = string.Empty;

        // 수성전 Unit Level치트
        request.cheat.unit_level_info = info.unit_level_info.Trim();
        // The unit level cheat follows the same rule: no values clears it, exactly two values
        // pass, and any other count stops the request with a log.
        List<int> arr2 = TedUtil.CheckArray(request.cheat.unit_level_info);
        if (arr2.Count > 0)
        {
            if (arr2.Count != 2)
            {
                ui.AddLog("수성전 Unit치트: UnitNo,Level 형식이어야 합니다.");
                return;
            }            
        }
        else
            request.cheat.unit_level_info = string.Empty;

        // An empty test user string leaves `facebookUserIdxs` unset; otherwise each
        // comma-separated piece must parse as a long.
        if (!string.IsNullOrEmpty(info.testFacebooUsers))
        {
            info.testFacebooUsers = info.testFacebooUsers.Trim();
            string[] arr1 = info.testFacebooUsers.Split(',');
            if (arr1 != null)
            {
                // long.Parse accepts spaces around a number, so "12, 34" gives {12, 34}; an empty
                // piece such as in "1,,2" throws.
                long[] l = Array.ConvertAll(arr1, s => long.Parse(s));
                request.cheat.facebookUserIdxs = l;
            }
        }


        // 수성전 영웅 일괄 갯수 치트
        request.cheat.defUnitAllCount = int.Parse(info.defUnitAllCount);

        // 수성전 보상 리셋
        request.cheat.bSetDefenseRewardFlag = info.bSetDefenseReward;

        // This is reached only when both list checks pass, and the reply is handled by OnCheat.
        mgr.SendPacket(ePacketOpcode.CG_DEV_CHEAT_REQ,
            ePacketOpcode.GC_DEV_CHEAT_RES, request);
    }

    public void OnCheat(cGC_DEV_CHEAT_RES data)
    {
        ui.AddLog("치트적용. {0}", TedUtil.ReflectionToStringBuilder(data.cheat, ToStringStyle.SIMPLE));
        // When the cheat removed the account, the console wipes local PlayerPrefs and closes the
        // socket so the app has to be restarted.
        if( data.cheat.bRemoveAccount)
        {
            PlayerPrefs.DeleteAll();
            ui.AddLog("## Shared 정보 모두 삭제 ##");
            ui.AddLog("## 계정삭제 ## 다시 시작해주세요.");
            mgr.CloseSocket();
        }
        else
        {
            // For any other cheat, user data and the normal gacha list are requested again so that
            // `session` shows the changed values.
            SendUserGameData();
            SendGachaList(false, eGachaType.GachaType_Normal, 0);
        }          
    }

    // Scenario
    public void SendBeginStage( int nStageNo )
    {
        ui.AddLog("Stage={0} 으로 게임을 시작합니다.", nStageNo);
        // Sends the stage number as the stage GUID; the begin reply is only logged.
        cCG_SCENARIO_BEGIN_STAGE_REQ request = new cCG_SCENARIO_BEGIN_STAGE_REQ();
        request.stageGuid = nStageNo;
        mgr.SendPacket(ePacketOpcode.CG_SCENARIO_BEGIN_STAGE_REQ, ePacketOpcode.GC_SCENARIO_BEGIN_STAGE_RES, request);

    }

    // 스테이지 종료
    public void SendEndStage(int score, int clearType)
    {
        cCG_SCENARIO_FINISH_STAGE_REQ request = new cCG_SCENARIO_FINISH_STAGE_REQ();
        request.score = score;
        // Test값 입니다.
        request.clearConditionParameter = 500;
        // Only score and clear type come from the caller; the other fields are fixed test values.
        request.clearingType = clearType;
        request.survivedSoldierCount = 95;
        request.waitingSoldierCount = 95;
        request.bonusSoldierPopUpCount = 1;
        request.gainedItemGuidFromRandomBoxSoFar = 0;
        
        mgr.SendPacket(ePacketOpcode.CG_SCENARIO_FINISH_STAGE_REQ, ePacketOpcode.GC_SCENARIO_FINISH_STAGE_RES, request);
    }

    public void OnEndStage(cGC_SCENARIO_FINISH_STAGE_RES data)
    {
        // Copies the final scroll count and its refill timer into the stored user, which must
        // already exist.
        session.user.scroll                         = data.finalScroll;
        session.user.remainingTimeForNextScrollInSecs = data.remainingTimeForNextScrollInSecs;
    }

    // 증원군
    public void SendBonusSoldier()
    {
        // Builds a bonus soldier request and gives the begin-stage reply as its expected opcode.
        cCG_SCENARIO_CALL_BONUS_SOLDIER_REQ request = new cCG_SCENARIO_CALL_BONUS_SOLDIER_REQ();
        mgr.SendPacket(ePacketOpcode.CG_SCENARIO_CALL_BONUS_SOLDIER_REQ, ePacketOpcode.GC_SCENARIO_BEGIN_STAGE_RES, request);
    }

    // 인앱구매 결과처리
    public void SendInAppPurchase()
    {
        cCG_INAPP_PURCHASE_REQ request = new cCG_INAPP_PURCHASE_REQ();
        // Sends an in-app purchase report for store ID 0.
        request.nStoreID = 0;
        mgr.SendPacket(ePacketOpcode.CG_INAPP_PURCHASE_REQ, ePacketOpcode.GC_INAPP_PURCHASE_RES, request);
    }

    ///////////////////////////////////////////////////////////////////////////////////
    // DeviceLink  관련
    ///////////////////////////////////////////////////////////////////////////////////
    // 기기연결 코드 체크
    public void SendDeviceLinkCheck(string code)
    {
        // Pairs the link code with the auth token and auth type that the Benzene instance holds at
        // this moment, so a Benzene login has to come first.
        cCG_DEVICELINK_CHECKCODE_REQ req = new cCG_DEVICELINK_CHECKCODE_REQ();
        req.code       = code;
        req.authToken2 = Benzene.Instance.AuthToken;
        req.authType2  = (sbyte)Benzene.Instance.AuthType;
        
        ui.AddLog("DeviceLink/CheckCode 요청=>" + TedUtil.ReflectionToStringBuilder(req, ToStringStyle.SIMPLE));        
        mgr.SendPacket(ePacketOpcode.CG_DEVICELINK_CHECKCODE_REQ, ePacketOpcode.GC_DEVICELINK_CHECKCODE_RES, req);
    }

    // 기기연결 마무리
    public void SendDeviceLinkEnd(string code)
    {
        // Uses the same token pair as the check-code request to finish the device link.
        cCG_DEVICELINK_END_REQ req = new cCG_DEVICELINK_END_REQ();
        req.code       = code;
        req.authToken2 = Benzene.Instance.AuthToken;
        req.authType2  = (sbyte)Benzene.Instance.AuthType;

        ui.AddLog("DeviceLink/End 요청=>" + TedUtil.ReflectionToStringBuilder(req, ToStringStyle.SIMPLE));
        mgr.SendPacket(ePacketOpcode.CG_DEVICELINK_END_REQ, ePacketOpcode.GC_DEVICELINK_END_RES, req);
    }
    
    // VALRARIX 로그인 진행
    public void SendVALRARIXLogin(string data)
    {
        // Called from ConsoleVALRARIXLoginCallback with the data string from Benzene; the reply is
        // stored by OnVALRARIXLogin.
        cCG_VALRARIX_LOGIN_REQ req = new cCG_VALRARIX_LOGIN_REQ();        
        req.lmid        = Benzene.Instance.LoginMappingId;
        // GetAuthType(2) gives googlecode, so this request always carries that auth type.
        req.authtype2   = (sbyte)GetAuthType(2);
        req.authtoken2  = data;
        mgr.SendPacket(ePacketOpcode.CG_VALRARIX_LOGIN_REQ, ePacketOpcode.GC_VALRARIX_LOGIN_RES, req);

        ui.AddLog("게임서버로 2차인증 정보를 전송합니다. data={0}", TedUtil.ReflectionToStringBuilder(req, ToStringStyle.SIMPLE));
    }

    /// <summary>
    /// Handles GC_VALRARIX_LOGIN_RES as routed by RecvPacket, which happens only when that reply's
    /// resultCode is not above zero.
    /// </summary>
    public void OnVALRARIXLogin(cGC_VALRARIX_LOGIN_RES data)
    {
        // The last VALRARIX reply is kept whole; SendVALRARIXMapping relies on its bExistAccount and
        // strEncAuth2.
        valrarix = data;
    }

    // VALRARIX 맵핑
    public void SendVALRARIXMapping()
    {
        // Before any VALRARIX login reply, valrarix is a fresh default object, so this check stops the
        // mapping request.
        if (!valrarix.bExistAccount)
        {
            // Stops here when the stored reply reports no existing account, which is also the case
            // before any reply has come in.
            ui.AddLog("현재 IDP에 연결된 다른 계정이 존재하지 않습니다.");
            return;
        }

        // The mapping request reuses `strEncAuth2` from the stored login reply together with
        // Benzene's current login mapping ID.
        ui.AddLog("연결된 다른 계정으로 맵핑처리 player={0}:{1}, strEncAuth2={2}", valrarix.playerName, valrarix.userIdx, valrarix.strEncAuth2);
        cCG_VALRARIX_MAPPING_REQ req = new cCG_VALRARIX_MAPPING_REQ();        
        req.strEncAuth2 = valrarix.strEncAuth2;
        req.lmid        = Benzene.Instance.LoginMappingId;
        mgr.SendPacket(ePacketOpcode.CG_VALRARIX_MAPPING_REQ, ePacketOpcode.GC_VALRARIX_MAPPING_RES, req);
    }

    // 업적조회
    public void SendAchievementList()
    {
        cCG_ACHIEVEMENT_LIST_REQ req = new cCG_ACHIEVEMENT_LIST_REQ();
        // Asks for a refreshed achievement list; the reply is only logged.
        req.bRefresh    = true;
        mgr.SendPacket(ePacketOpcode.CG_ACHIEVEMENT_LIST_REQ, ePacketOpcode.GC_ACHIEVEMENT_LIST_RES, req);        
    }

    // 업적 보상획득
    public void SendAchievementReward(int nAchievementNo)
    {
        ui.AddLog("{0} 업적의 보상을 획득합니다.", nAchievementNo);
        // The reward reply goes to OnAchievementReward.
        cCG_ACHIEVEMENT_REWARD_REQ req = new cCG_ACHIEVEMENT_REWARD_REQ();
        req.achievementGuid = nAchievementNo;
        mgr.SendPacket(ePacketOpcode.CG_ACHIEVEMENT_REWARD_REQ, ePacketOpcode.GC_ACHIEVEMENT_REWARD_RES, req);
    }

    public void OnAchievementReward(cGC_ACHIEVEMENT_REWARD_RES data)
    {
        // Overwrites defense swords, rubies and scrolls with the server's final values, so the
        // stored user must already exist.
        session.user.defSword                       = data.finalDefSword;
        session.user.ruby                           = data.finalRuby;
        session.user.scroll                         = data.finalScroll;
    }

    //---------------------------------------------------------
    // 수성전 함수
    //---------------------------------------------------------
    public void SendCastleDefenseBegin()
    {
        ui.AddLog("수성전 시작 요청");
        // Sends an empty begin request; OnCastleDefenseBegin then updates sword count and timer.
        cCG_CASTLE_DEFENSE_BEGIN_REQ req = new cCG_CASTLE_DEFENSE_BEGIN_REQ();
        mgr.SendPacket(ePacketOpcode.CG_CASTLE_DEFENSE_BEGIN_REQ, ePacketOpcode.GC_CASTLE_DEFENSE_BEGIN_RES,req);

    }

    public void OnCastleDefenseBegin( cGC_CASTLE_DEFENSE_BEGIN_RES data )
    {
        // Stores the sword count after the cost and the time left until the next sword.
        session.user.defSword                       = data.finalDefSword;
        session.user.remainingTimeForNextDefSwordInSecs  = data.remainingTimeForNextDefSwordInSecs;
    }

    public void SendCastleDefenseFinish( int score, int wave )
    {
        ui.AddLog("수성전 종료 요청");
        cCG_CASTLE_DEFENSE_FINISH_REQ req = new cCG_CASTLE_DEFENSE_FINISH_REQ();
        req.score       = score;
        // The cast to short wraps in C#'s default unchecked context, so a wave of 40000 is sent as
        // -25536.
        req.wave        = (short)wave;

        // The victim list holds only the current user's own index, so `session.user` must be
        // filled first.
        List<long> victim = new List<long>();
        victim.Add(session.user.userIdx);
        req.victimUserIdxList = victim.ToArray();

        mgr.SendPacket(ePacketOpcode.CG_CASTLE_DEFENSE_FINISH_REQ, ePacketOpcode.GC_CASTLE_DEFENSE_FINISH_RES,req);
    }

    public void OnCastleDefenseFinish(cGC_CASTLE_DEFENSE_FINISH_RES data)
    {
        // Same update as the begin handler, taken from the finish reply.
        session.user.defSword                       = data.finalDefSword;
        session.user.remainingTimeForNextDefSwordInSecs  = data.remainingTimeForNextDefSwordInSecs;
    }

    // 수성전 랭킹 보상
    public void SendCastleDefenseGetReward()
    {
        ui.AddLog("랭킹 보상 요청");
        // Sends an empty ranking reward request; the reply is only logged.
        cCG_CASTLE_DEFENSE_GET_REWARD_REQ req = new cCG_CASTLE_DEFENSE_GET_REWARD_REQ();
        mgr.SendPacket(ePacketOpcode.CG_CASTLE_DEFENSE_GET_REWARD_REQ, ePacketOpcode.GC_CASTLE_DEFENSE_GET_REWARD_RES,req);
    }

    // 수성전 영웅 레벨 맥스 업
    public void SendCastleDefenseLevelMaxup(int unitNo, bool bUseRuby)
    {  
        // A unit number of 0 is refused with a log before any request is built.
        if( unitNo == 0 )
        {
            ui.AddLog("수성전 Unit이 없습니다.");
            return;
        }
        ui.AddLog("수성전 영웅 Unit={0} 레벨Max 업그레이드 요청", unitNo);
        cCG_CASTLE_DEFENSE_LEVEL_MAX_UP_REQ req = new cCG_CASTLE_DEFENSE_LEVEL_MAX_UP_REQ();
        req.unitNo      = unitNo;
        req.bUseRuby    = bUseRuby;
        mgr.SendPacket(ePacketOpcode.CG_CASTLE_DEFENSE_LEVEL_MAX_UP_REQ,
            ePacketOpcode.GC_CASTLE_DEFENSE_LEVEL_MAX_UP_RES, req);
    }        

    // 수성전 기본 정보 가져오기
    public void SendCastleDefenseInfo()
    {
        ui.AddLog("수성전 기본정보 요청");
        // The reply is stored by OnCastleDefenseInfo through session.Set; Go2Lobby also sends this
        // request.
        cCG_USER_GAME_DATA_CASTLE_DEFENSE_REQ req = new cCG_USER_GAME_DATA_CASTLE_DEFENSE_REQ();
        
        mgr.SendPacket(ePacketOpcode.CG_USER_GAME_DATA_CASTLE_DEFENSE_REQ,
            ePacketOpcode.GC_USER_GAME_DATA_CASTLE_DEFENSE_RES, req);
    }

    public void OnCastleDefenseInfo(cGC_USER_GAME_DATA_CASTLE_DEFENSE_RES data)
    {
        session.Set(data);
    }

    // 전체 랭킹 정보 요청
    public void SendCastleDefenseTotalRankInfo(bool bPast)
    {
        ui.AddLog("수성전 전체 랭킹 정보 요청");
        // Sends a request with no fields set from the method's parameter.
        cCG_CASTLE_DEFENSE_TOTAL_RANKING_INFO_REQ req = new cCG_CASTLE_DEFENSE_TOTAL_RANKING_INFO_REQ();

        mgr.SendPacket(ePacketOpcode.CG_CASTLE_DEFENSE_TOTAL_RANKING_INFO_REQ,
            ePacketOpcode.GC_CASTLE_DEFENSE_TOTAL_RANKING_INFO_RES, req);
    }

    // 병영 부대 슬롯 정보 변경
    public void SendCastleDefenseUpdateUnit()
    {
        ui.AddLog("수성전 병영 부대 슬롯 일괄 변경");
        cCG_CASTLE_DEFENSE_UPDATE_UNIT_REQ req = new cCG_CASTLE_DEFENSE_UPDATE_UNIT_REQ();
        // Sends four fixed unit-slot pairs: units 1, 2 and 3 in slots 1, 2 and 3, and unit 2001 in
        // slot 20.
        List<cCastleDefenseUnitSlot> list = new List<cCastleDefenseUnitSlot>();
        cCastleDefenseUnitSlot slot1 = new cCastleDefenseUnitSlot();
        slot1.unitNo = 1; slot1.slot = 1;
        list.Add(slot1);
        cCastleDefenseUnitSlot slot2 = new cCastleDefenseUnitSlot();
        slot2.unitNo = 2; slot2.slot = 2;
        list.Add(slot2);
        cCastleDefenseUnitSlot slot3 = new cCastleDefenseUnitSlot();
        slot3.unitNo = 3; slot3.slot = 3;
        list.Add(slot3);
        cCastleDefenseUnitSlot slot4 = new cCastleDefenseUnitSlot();
        slot4.unitNo = 2001; slot4.slot = 20;
        list.Add(slot4);
        req.unitSlotList = list.ToArray();
        
        mgr.SendPacket(ePacketOpcode.CG_CASTLE_DEFENSE_UPDATE_UNIT_REQ,
            ePacketOpcode.GC_CASTLE_DEFENSE_UPDATE_UNIT_RES, req);
    }

    // 수성전 랭크업 후 친구들에게 push 메세지
    public void SendCastleDefensePushRankup()
    {
        ui.AddLog("랭크업후 친구들에게 push 메세지");
        // Sends an empty rank-up push request; the reply is only logged.
        cCG_CASTLE_DEFENSE_PUSH_RANK_UP_REQ req = new cCG_CASTLE_DEFENSE_PUSH_RANK_UP_REQ();        
        mgr.SendPacket(ePacketOpcode.CG_CASTLE_DEFENSE_PUSH_RANK_UP_REQ,
            ePacketOpcode.GC_CASTLE_DEFENSE_PUSH_RANK_UP_RES, req);
    }

    //////////////////////////////////////////////////////////////////////////////////////
    // 셔플 관련
    //////////////////////////////////////////////////////////////////////////////////////
    // 셔플 정보
    public void SendGambleInfo()
    {
        // The gamble info reply opcode has no case in RecvPacket, so that reply is only logged.
        cCG_USER_GAME_DATA_GAMBLE_REQ req = new cCG_USER_GAME_DATA_GAMBLE_REQ();
        
        mgr.SendPacket(ePacketOpcode.CG_USER_GAME_DATA_GAMBLE_REQ,
            ePacketOpcode.GC_USER_GAME_DATA_GAMBLE_RES, req);
    }

    /// <summary>
    /// Would store gamble data through session.Set when called with a reply.
    /// </summary>
    public void OnGambleInfo(cGC_USER_GAME_DATA_GAMBLE_RES data)
    {
        session.Set(data);
    }

    // 셔플 시작
    public void SendGambleBegin()
    {
        cCG_GAMBLE_BEGIN_REQ req = new cCG_GAMBLE_BEGIN_REQ();

        mgr.SendPacket(ePacketOpcode.CG_GAMBLE_BEGIN_REQ,
            ePacketOpcode.GC_GAMBLE_BEGIN_RES, req);
    }

    /// <summary>
    /// Writes into `session.gamble` and `session.user`, so both must already be filled.
    /// </summary>
    public void OnGambleBegin(cGC_GAMBLE_BEGIN_RES data)
    {
        session.gamble.stageGuid = data.stageGuid;
        session.user.ruby = data.finalRuby;
    }

    // 셔플 종료
    public void SendGambleFinish( int score )
    {
        cCG_GAMBLE_FINISH_REQ req = new cCG_GAMBLE_FINISH_REQ();
        // Sends the caller's score; the reply is only logged.
        req.score = score;
        mgr.SendPacket(ePacketOpcode.CG_GAMBLE_FINISH_REQ,
            ePacketOpcode.GC_GAMBLE_FINISH_RES, req);
    }

    // 셔플 보상
    public void SendGambleGetReward()
    {
        cCG_GAMBLE_GET_REWARD_REQ req = new cCG_GAMBLE_GET_REWARD_REQ();
        mgr.SendPacket(ePacketOpcode.CG_GAMBLE_GET_REWARD_REQ,
            ePacketOpcode.GC_GAMBLE_GET_REWARD_RES, req);
    }    

    /////////////////////////////////////////////////////////////////////////////////
    // 보스
    /////////////////////////////////////////////////////////////////////////////////
    public void SendBossInfo()
    {
        // Requests boss data; the boss replies have no case in RecvPacket and are only logged.
        cCG_USER_GAME_DATA_BOSS_REQ req = new cCG_USER_GAME_DATA_BOSS_REQ();
        mgr.SendPacket(ePacketOpcode.CG_USER_GAME_DATA_BOSS_REQ,
            ePacketOpcode.GC_USER_GAME_DATA_BOSS_RES, req);
    }

    public void SendBossBegin()
    {
        cCG_BOSS_BEGIN_ATTACK_REQ req = new cCG_BOSS_BEGIN_ATTACK_REQ();
        // Boss requests in this class all use mode type 1.
        req.bossModeType = 1;
        mgr.SendPacket(ePacketOpcode.CG_BOSS_BEGIN_ATTACK_REQ,
            ePacketOpcode.GC_BOSS_BEGIN_ATTACK_RES, req);
    }

    public void SendBossFinish(int clearTimeInMillisecs)
    {
        cCG_BOSS_FINISH_ATTACK_REQ req = new cCG_BOSS_FINISH_ATTACK_REQ();
        // The clear time is in milliseconds, as the field name gives it.
        req.clearTimeInMillisecs = clearTimeInMillisecs;

        mgr.SendPacket(ePacketOpcode.CG_BOSS_FINISH_ATTACK_REQ,
            ePacketOpcode.GC_BOSS_FINISH_ATTACK_RES, req);
    }

    public void SendBossRanking()
    {
        cCG_BOSS_GET_RANKING_LIST_REQ req = new cCG_BOSS_GET_RANKING_LIST_REQ();
        req.bossModeType = 1;
        mgr.SendPacket(ePacketOpcode.CG_BOSS_GET_RANKING_LIST_REQ,
            ePacketOpcode.GC_BOSS_GET_RANKING_LIST_RES, req);
    }

    public void SendBossReward()
    {
        cCG_BOSS_GET_RANKING_REWARD_REQ req = new cCG_BOSS_GET_RANKING_REWARD_REQ();
        req.bossModeType = 1;
        mgr.SendPacket(ePacketOpcode.CG_BOSS_GET_RANKING_REWARD_REQ,
            ePacketOpcode.GC_BOSS_GET_RANKING_REWARD_RES, req);
    }

    /////////////////////////////////////////////////////////////////////////////////
    // 뽑기
    /////////////////////////////////////////////////////////////////////////////////    
    public void SendGachaList(bool bUseRuby, eGachaType gachaType, int ticketItemNo)
    {
        // Start and OnCheat call this with no ruby, the normal gacha type and ticket item 0; the
        // reply is stored in `session.gacha`.
        cCG_GACHA_LIST_REQ req = new cCG_GACHA_LIST_REQ();
        req.bUseRuby = bUseRuby;
        req.gachaType = (int)gachaType;
        req.ticketItemNo = ticketItemNo;

        mgr.SendPacket(ePacketOpcode.CG_GACHA_LIST_REQ,
            ePacketOpcode.GC_GACHA_LIST_RES, req);
    }

    public void SendGachaPurchase(
        bool bUseRuby, eGachaType gachaType, bool bUseFreeTicket,
        int ticketItemNo)
    {
        cCG_GACHA_PURCHASE_REQ req = new cCG_GACHA_PURCHASE_REQ();
        req.gachaType = (int)gachaType;
        req.bUseRuby = bUseRuby;

        // With a free ticket the ticket item number is left at its default and the passed value is
        // ignored.
        if (!bUseFreeTicket)
        {
            req.ticketItemNo = ticketItemNo;
        }

        mgr.SendPacket(ePacketOpcode.CG_GACHA_PURCHASE_REQ,
            ePacketOpcode.GC_GACHA_PURCHASE_RES, req);
    }

    public void SendDevTedTest()
    {
        cCG_DEV_TED_TEST_REQ req = new cCG_DEV_TED_TEST_REQ();
        // Sends a fixed "request" message; the reply is only logged.
        req.message = "request";
        mgr.SendPacket(ePacketOpcode.CG_DEV_TED_TEST_REQ,
            ePacketOpcode.GC_DEV_TED_TEST_RES, req);
    }

    public void SendHeartBeat()
    {
        // Sends an empty heartbeat; the reply is only logged.
        cCG_HEARTBEAT_REQ req = new cCG_HEARTBEAT_REQ();
        mgr.SendPacket(ePacketOpcode.CG_HEARTBEAT_REQ,
            ePacketOpcode.GC_HEARTBEAT_RES, req);
    }
    ///////////////////////////////////////////////////////////////////////////////////
    // 벤젠 관련 메쏘드  
    ///////////////////////////////////////////////////////////////////////////////////
    private BzAuthType GetAuthType(int step)
    {
        // Step 1 gives aos and any other step gives googlecode; this class only calls it with 2.
        if (step == 1)
        {
            return BzAuthType.aos;
        }
        return BzAuthType.googlecode;
    }

    public void OnBenzeneVALRARIXLogin()
    {
        // Starts the VALRARIX login in Benzene; on success ConsoleVALRARIXLoginCallback passes the
        // result string to SendVALRARIXLogin.
        Benzene.Instance.ValrarixLogin((int)GetAuthType(2), new ConsoleVALRARIXLoginCallback(this));
    }

    public void OnBenzeneLog()
    {
        // The exception is thrown and caught so that it gets a stack trace, since an exception
        // that is created but never thrown has a null StackTrace.
        Exception e = new Exception("Test");
        try
        {
            throw new Exception("Test Log");
        }
        catch (Exception ex)
        {
            e = ex;
        }
        // The keys are fixed and all different, so Dictionary.Add cannot throw for a duplicate key
        // here.
        Dictionary<string, string> map = new Dictionary<string, string>();
        map.Add("ClientVer :", Application.version.ToString());

        // Reads `session.user`, so user data must already be loaded.
        map.Add("UserIdx", session.user.userIdx + string.Empty);
        map.Add("Exception", e.Message);
        map.Add("StatckTrace", e.StackTrace);
        map.Add("DeviceLogin", BenzeneManager.Instance.IsDeviceLogin + string.Empty);
        map.Add("ncode", BenzeneManager.Instance.Ncode);
        // Sends the map to Benzene under the "kf_clientlog_exception_history" log name, with no
        // callback.
        Benzene.Instance.SendLog("kf_clientlog_exception_history", map, null);
    }

    public void OnBenzeneLogout()
    {
        // The logout result is only logged through DefaultBenzeneCallback.
        Benzene.Instance.Logout(new DefaultBenzeneCallback(this));
    }

    public void OnBenzenePurchase(string productID)
    {
        // Passes the product ID straight to Benzene; the result is only logged.
        Benzene.Instance.Purchase(productID, new DefaultBenzeneCallback(this));
    }

    public void OnBenzeneMailList()
    {
        // Asks Benzene for mail of categories 1 through 10, starting at 0 with up to 30 items.
        Benzene.Instance.GetMailList(new DefaultBenzeneCallback(this), "1,2,3,4,5,6,7,8,9,10", 0, 30);
    }

    public void OnBenzeneMailCount()
    {
        // Asks Benzene for the mail count of categories 1, 2 and 3.
        Benzene.Instance.GetMailCount("1,2,3", new DefaultBenzeneCallback(this));
    }

    public void OnBenzeneEvent()
    {
        Benzene.Instance.GetEvent(new DefaultBenzeneCallback(this), 0);
    }

    public void OnBenzenePush()
    {
        // Flips the local flag on each call and logs its new value.
        bPush = !bPush;
        ui.AddLog("Push 설정을 {0} 로 설정합니다.", bPush);
    }

    public void OnBenzeneFacebook()
    {
        ui.AddLog("Facebook 연동을 시작합니다.");
        // Runs init, then disconnect when already connected, then connect. It then checks the
        // connection again, disconnects through BenzeneManager if it is connected, and connects
        // once more. Each result is only logged.
        Benzene.Instance.SnsInit(Benzene.SNS_FACEBOOK);
        if (Benzene.Instance.IsSnsConnect(Benzene.SNS_FACEBOOK))
        {
            Benzene.Instance.SnsDisConnect(Benzene.SNS_FACEBOOK, new DefaultBenzeneCallback(this));
        }

        Benzene.Instance.SnsConnect(Benzene.SNS_FACEBOOK, new DefaultBenzeneCallback(this));
        if (Benzene.Instance.IsSnsConnect(Benzene.SNS_FACEBOOK))
            Singleton<BenzeneManager>.Instance.BenzeneFaceBookSnsDisConnect();

        Benzene.Instance.SnsConnect(Benzene.SNS_FACEBOOK, new DefaultBenzeneCallback(this));
    }

    public void OnBenzeneNoticeList()
    {
        // Requests the event list as well as the notices for categories 1, 2 and 3.
        Benzene.Instance.GetEvent(new DefaultBenzeneCallback(this), 0);
        Benzene.Instance.GetNoticeList("1,2,3", new DefaultBenzeneCallback(this));
    }

    public void OnBenzeneDeviceLinkCodeGen()
    {
        ui.AddLog("기기연동용 코드 발급");
        // The generated device-link code arrives in the callback's data string, which is only
        // logged; SendDeviceLinkCheck and SendDeviceLinkEnd take such a code.
        Benzene.Instance.RequestGenCode(new DefaultBenzeneCallback(this));
    }

    ///////////////////////////////////////////////////////////////////////////////////
    // 벤젠 Callback
    //////////////////////////////////////////////////////////////////////////////////
    public class DefaultBenzeneCallback : Benzene.IBenzeneCallback
    {
        /// <summary>
        /// Keeps the controller so that Benzene results can be written to its log.
        /// </summary>
        TestNetworkController _controller;
        public DefaultBenzeneCallback(TestNetworkController controller)
        {
            _controller = controller;
        }

        public void OnCallback(BenzeneResult result, string data)
        {
            // Logs the result text, result code and raw data of any Benzene call that has no other
            // handling.
            _controller.ui.AddLog("Benzene Received result={0}, resultCode={1}, data={2}", result.GetResultString(), result.GetResultCode(), data);
        }
    }

    /// <summary>
    /// Used by BenzeneLogin as the callback for Benzene.Initialize. On success it starts the login,
    /// and on failure it only logs.
    /// </summary>
    public class ConsoleBenzeneCallback : BenzeneDefaultCallback
    {
        TestNetworkController _controller;
        public ConsoleBenzeneCallback(TestNetworkController controller)
        {
            _controller = controller;
        }

        public override void OnBenzeneCallBack(BenzeneResult result, string data)
        {
            if (result.IsSuccess())
            {
                _controller.ui.AddLog("Benzene init succeed. result={0} resultCode={1}, data={2}", result.GetResultString(), result.GetResultCode(), data);
                ConsoleLoginCallback cb = new ConsoleLoginCallback(_controller);
                // A debug login ID set by BenzeneLogin selects DebugLogin with that ID; without
                // one it runs DeviceLogin with false as its second argument.
                if (!string.IsNullOrEmpty(BenzeneManager.Instance.debugLoginId))
                {
                    _controller.ui.AddLog("{0} ID를 이용하여 벤젠 로그인을 수행합니다.", BenzeneManager.Instance.debugLoginId);
                    Benzene.Instance.DebugLogin(BenzeneManager.Instance.debugLoginId, cb);
                }
                else
                    Benzene.Instance.DeviceLogin(cb, false);
            }
            else
            {
                _controller.ui.AddLog("BenzeneInit Fail, Result:{0}, resultCode={1}, data={2}", result.GetResultString(), result.GetResultCode(), data);
            }
        }
    }

    /// <summary>
    /// On success the VALRARIX data string is forwarded to the game server as the second-factor token.
    /// </summary>
    public class ConsoleVALRARIXLoginCallback : BenzeneDefaultCallback
    {
        TestNetworkController _controller;

        public ConsoleVALRARIXLoginCallback(TestNetworkController controller) { _controller = controller; }

        public override void OnBenzeneCallBack(BenzeneResult result, string data)
        {
            if (result.IsSuccess())
            {
                _controller.ui.AddLog("Benzene valrarix Login succeed. result={0}, resultCode={1}, data={2}", result.GetResultString(), result.GetResultCode(), data);
                _controller.SendVALRARIXLogin(data);
            }
            else
            {
                _controller.ui.AddLog("Benzene valrarix Login fail. result={0}, resultCode={1}, data={2}", result.GetResultString(), result.GetResultCode(), data);
            }
        }
    }

    /// <summary>
    /// Finishes the Benzene login chain that ConsoleBenzeneCallback starts.
    /// </summary>
    public class ConsoleLoginCallback : BenzeneDefaultCallback
    {
        TestNetworkController _controller;
        public ConsoleLoginCallback(TestNetworkController controller)
        {
            _controller = controller;
        }

        public override void OnBenzeneCallBack(BenzeneResult result, string data)
        {
            if (result.IsSuccess())
            {
                // On success the device-login flag is set, and OnBenzeneLog later reports it.
                BenzeneManager.Instance.IsDeviceLogin = true;
                // Copies Benzene's secret key into NetManager after a successful login; on failure
                // the key is left as it was.
                NetManager.Instance.SetSecretKey(Benzene.Instance.SecretKey);
                _controller.ui.AddLog("Benzene Login succeed. result={0}, resultCode={1}, data={2}", result.GetResultString(), result.GetResultCode(), data);
            }
            else
            {
                _controller.ui.AddLog("Benzene Login fail. result={0}, resultCode={1}, data={2}", result.GetResultString(), result.GetResultCode(), data);
            }
        }
    }
}
