/*
 * Keeps one TCP connection to the game server and carries JSON request and response packets over
 * it, with one request in flight at a time. Callers queue requests with SendPacket. Each frame,
 * Update drains the received-packet queue and then hands the next queued request to BeginSend,
 * which frames it and may compress and encrypt it. Socket callbacks on worker threads cut the byte
 * stream into length-prefixed frames in PacketSplit and ReceivePacket, then enqueue the decoded
 * JSON under a lock, so handlers run only on the main thread. The ConnectChecker coroutine,
 * started by Init, closes and reopens the socket when _requestReconnect is set or when requests
 * wait while disconnected.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

/// <summary>
/// Unity component reached through Singleton&lt;NetManager&gt;. Init must run before the checker
/// coroutine and the handlers are active, and StartNetManager calls it when needed.
/// </summary>
public class NetManager : Singleton<NetManager>
{
    [HideInInspector]
	public bool showGUI = false;

    /// <summary>
    /// When true, GetServerIPOrUrl returns _localHostIP instead of the configured game server.
    /// </summary>
    private bool _isLocalHost = false;
    public int serverPort = 12000;
    /// <summary>
    /// Refilled from GetServerIPOrUrl on each BeginConnect, so GetServerAddress reports the host of
    /// the latest attempt.
    /// </summary>
    private string _serverIPOrUrl = string.Empty;

    /// <summary>
    /// The single live socket. CloseSocket nulls it and BeginConnect replaces it, and receive
    /// callbacks compare against it to ignore sockets already replaced.
    /// </summary>
    private Socket _clientSocket = null;

    /// <summary>
    /// Per-opcode compression and encryption flags. An opcode with no entry is treated as encrypted
    /// and uncompressed, both when sending and when receiving.
    /// </summary>
    Dictionary<ePacketOpcode, PacketInfo>     _dicPacketInfos = new Dictionary<ePacketOpcode, PacketInfo>();
    /// <summary>
    /// One handler per response opcode. Outside console mode, incoming packets whose opcode has no
    /// entry are dropped in ReceivePacket.
    /// </summary>
    Dictionary<ePacketOpcode, RecvPacketHandler> _dicRecvPacketHandlers = new Dictionary<ePacketOpcode, RecvPacketHandler>();
    /// <summary>
    /// Used instead of _dicRecvPacketHandlers in console mode, where each handler receives every
    /// packet.
    /// </summary>
    List<RecvDefaultPacketHandler> _defaultHandlers = new List<RecvDefaultPacketHandler>();
    /// <summary>
    /// FIFO of requests not yet sent. Only the head is sent, and only while no request is in
    /// flight.
    /// </summary>
    List<SendPacketData>     _sendWaitPacketList = new List<SendPacketData>();
    /// <summary>
    /// Filled by socket callback threads and drained on the main thread, so Enqueue, Dequeue and
    /// Clear all lock the queue itself.
    /// </summary>
    Queue<RecvPacketData>    _recvPacketQueue = new Queue<RecvPacketData>();

    public TryReconnectInfo tryReconnectInfo = new TryReconnectInfo();
    
	/// <summary>
	/// True from BeginConnect until the connect callback finishes or ConnectChecker's 10-second
	/// timeout clears it. It prevents overlapping connect attempts.
	/// </summary>
	bool _isConnecting = false;
    /// <summary>
    /// Set on a failed send, a zero-byte receive, a closed socket or an idle timeout.
    /// ConnectChecker consumes it by closing the socket, and a new connect follows only if traffic
    /// is waiting.
    /// </summary>
    bool _requestReconnect = false;
    /// <summary>
    /// Time of the last connect attempt, used both for the 10-second connect timeout and the
    /// 1200-second idle reconnect.
    /// </summary>
    float _connectingStartTime = 0f;

    bool _initialized = false;

    /// <summary>
    /// Console mode turns off auto reconnect and the waiting UI, and routes packets to the default
    /// handlers instead of the per-opcode ones.
    /// </summary>
    bool _bUseConsole = false;

    public enum GameTokenState
    {
        Retry,
        Send,
        Complete
    }
    /// <summary>
    /// Decides whether BeginSend attaches the game token: Retry and Send attach it, Complete omits
    /// it. A new connection resets it to Retry, and any accepted sequenced response sets Complete.
    /// </summary>
    GameTokenState _sendGameTokenState = GameTokenState.Retry;
    /// <summary>
    /// The request currently in flight. While it is non-null no further request is sent, until a
    /// response with the matching sequence number arrives or the connection is reset.
    /// </summary>
    SendPacketData _sendedPacketData = null;
    /// <summary>
    /// Sequence number expected in the next response. Login and create-game-data requests reset it
    /// to 0, and each accepted response increments it.
    /// </summary>
    ulong _packetSequenceNum = 0;
    OnConnect      connectCallback = null;
    OnDisConnect   disconnectCallback = null;

    string _localHostIP = "127.0.0.1";
    /// <summary>
    /// Key given to DecryptPacket for incoming encrypted packets; outgoing packets are encrypted
    /// with Benzene.Instance.SecretKey.
    /// </summary>
    string _secretKey = string.Empty;

    public void SetSecretKey(string secretKey)
    {
        _secretKey = secretKey;
    }

    public string GetServerAddress()
    {
        // Joins host and port with a colon; with the default port the result ends in ":12000".
        // Before the first BeginConnect the host part is empty.
        return _serverIPOrUrl.ToString() + ":" + serverPort.ToString();
    }

    public void SetLocalHost(bool localHost)
    {
        _isLocalHost = localHost;

        // Switching host invalidates the current connection, so pending traffic is dropped and a
        // reconnect is requested.
        ResetConnect();
    }

    public void SetLocalHostIP(string ip)
    {
        _localHostIP = ip;
    }

    public string GetServerIPOrUrl()
    {
        // Local host wins. Otherwise the configured "gameserver" value is used only once device
        // login is done, and before that the result is an empty string.
        var ip = _isLocalHost == true ? _localHostIP : Singleton<BenzeneManager>.Instance.IsDeviceLogin == true ? Benzene.Instance.GetConfigData("gameserver") : string.Empty;
        return ip;
    }

    protected override void Awake()
    {
        base.Awake();

        // Starts with no queued, received or in-flight traffic and with the debug GUI hidden.
        _sendWaitPacketList.Clear();
        _recvPacketQueue.Clear();

        _sendedPacketData = null;

        showGUI = false;
    }

    public void Init()
    {
        // Keeps a second call from starting another ConnectChecker coroutine and from registering
        // handlers twice, which would throw on duplicate dictionary keys.
        if (_initialized) return;
        _initialized = true;

        // ConnectChecker runs for the lifetime of this component.
        StartCoroutine(ConnectChecker());

        InitRegisterPacketHandler();
        // Sets _requestReconnect, so the checker's first pass closes any socket before it
        // connects.
        ResetConnect();
    }

    public void StartNetManager()
    {
        if (_initialized == false)
            Init();

        // Outside console mode, starts Benzene initialisation and makes the next request carry the
        // game token again.
        if (_bUseConsole == false)
        {
            Singleton<BenzeneManager>.Instance.StartBenzeneInit(new BenzeneCallBack.InitializeCallback(), false);
			_sendGameTokenState = GameTokenState.Retry;
        }
	}

    /// <summary>
    /// In console mode the connection is driven by hand through ReConnectByConsole; otherwise
    /// ConnectChecker reconnects on its own.
    /// </summary>
    bool IsAutoReconnect()
    {
        return (_bUseConsole == false);
    }
    public void SetConnectCallback(OnConnect callback)
    {
        connectCallback = callback;
    }

    public void SetDisConnectCallback(OnDisConnect callback)
    {
        this.disconnectCallback = callback;
    }

    public void ResetConnect()
    {
        // Drops all queued and received traffic and the in-flight request. Unlike
        // RequestReconnect, nothing is re-sent after reconnecting.
        _sendWaitPacketList.Clear();
        lock (_recvPacketQueue) _recvPacketQueue.Clear();

        _sendedPacketData = null;

		_requestReconnect = true;

        if (_bUseConsole == false)
        {
            // Closes the waiting UI, since the request it was waiting for is discarded.
            Singleton<UIManager>.Instance.DestroyUI("PacketWaiting");
        }
    }

    public void RequestReconnect()
    {
        // Keeps the in-flight request by moving it to the end of the waiting list, so it is sent
        // again once reconnected.
        if (_sendedPacketData != null)
            _sendWaitPacketList.Add(_sendedPacketData);
        _sendedPacketData = null;

        _requestReconnect = true;

    }

    public bool Initialized()
    {
        return _initialized;
    }

    /// <summary>
    /// Registers handlers, then the per-opcode flags. It must run only once, because
    /// RegisterPacketHandler uses Dictionary.Add and a duplicate opcode throws.
    /// </summary>
    public void InitRegisterPacketHandler()
    {
        RegisterPacketHandler(new cGC_RESTART_REQUIRED_NFY_HANDLER());
        RegisterPacketHandler(new cGC_USER_LOGIN_RES_HANDLER());
        RegisterPacketHandler(new cGC_DEVICELINK_END_RES_HANDLER());
        RegisterPacketHandler(new cGC_DEVICELINK_CHECKCODE_RES_HANDLER());
        RegisterPacketHandler(new cGC_USER_CREATE_GAME_DATA_RES_HANDLER());
        RegisterPacketHandler(new cGC_SCENARIO_BEGIN_STAGE_RES_HANDLER());
        RegisterPacketHandler(new cGC_SCENARIO_USE_ITEM_RES_HANDLER());
        RegisterPacketHandler(new cGC_SCENARIO_GAINED_ITEM_FROM_RANDOM_BOX_RES_HANDLER());
        RegisterPacketHandler(new cGC_SCENARIO_PURCHASE_ITEM_IN_GAME_RES_HANDLER());
        RegisterPacketHandler(new cGC_SCENARIO_FINISH_STAGE_RES_HANDLER());
        RegisterPacketHandler(new cGC_SCENARIO_CALL_BONUS_SOLDIER_RES_HANDLER());
        RegisterPacketHandler(new cGC_SCENARIO_FRIEND_LIST_RES_HANDLER());
        RegisterPacketHandler(new cGC_PURCHASE_STORE_ITEM_RES_HANDLER());
        RegisterPacketHandler(new cGC_SCENARIO_GET_REWARD_BY_CLEARING_RESULT_MARK_RES_HANDLER());
        RegisterPacketHandler(new cGC_GACHA_LIST_RES_HANDLER());
        RegisterPacketHandler(new cGC_GACHA_PURCHASE_RES_HANDLER());
        RegisterPacketHandler(new cGC_COMPLETED_ACHIEVEMENT_LIST_UPDATED_NFY_HANDLER());
        RegisterPacketHandler(new cCG_ACHIEVEMENT_LIST_RES_HANDLER());
        RegisterPacketHandler(new cCG_ACHIEVEMENT_REWARD_RES_HANDLER());
        RegisterPacketHandler(new cGC_CASTLE_DEFENSE_UPDATE_UNIT_RES_HANDLER());
        RegisterPacketHandler(new cGC_CASTLE_DEFENSE_OPEN_BOX_RES_HANDLER());
        RegisterPacketHandler(new cGC_CASTLE_DEFENSE_TOTAL_RANKING_INFO_RES_HANDLER());
        RegisterPacketHandler(new cGC_CASTLE_DEFENSE_BEGIN_RES_HANDLER());
        RegisterPacketHandler(new cGC_CASTLE_DEFENSE_FINISH_RES_HANDLER());
        RegisterPacketHandler(new cGC_CASTLE_DEFENSE_GET_REWARD_RES_HANDLER());
        RegisterPacketHandler(new cCG_CASTLE_DEFENSE_LEVEL_MAX_UP_RES_HANDLER());
        RegisterPacketHandler(new cCG_CASTLE_DEFENSE_PUSH_RANK_UP_RES_HANDLER());
        RegisterPacketHandler(new cGC_CASTLE_DEFENSE_TUTORIAL_FINISHED_NOTIFY_RES_HANDLER());
        RegisterPacketHandler(new cGC_FACEBOOK_LOGIN_RES_HANDLER());
        RegisterPacketHandler(new cGC_FACEBOOK_USER_INFO_RES_HANDLER());
        RegisterPacketHandler(new cGC_FACEBOOK_FRIEND_LIST_RES_HANDLER());
        RegisterPacketHandler(new cGC_FACEBOOK_FRIEND_REQUEST_SCROLL_RES_HANDLER());
        RegisterPacketHandler(new cGC_FACEBOOK_FRIEND_SEND_GIFT_RES_HANDLER());
        RegisterPacketHandler(new cGC_FACEBOOK_FRIEND_SEND_PUSH_MESSAGE_AFTER_RANK_UP_RES_HANDLER());
        RegisterPacketHandler(new cGC_GAME_FRIEND_LIST_RES_HANDLER());
        RegisterPacketHandler(new cGC_GAME_FRIEND_SEND_GIFT_RES_HANDLER());
        RegisterPacketHandler(new cGC_GAME_FRIEND_GET_RECOMMENDED_FRIEND_LIST_RES_HANDLER());
        RegisterPacketHandler(new cGC_GAME_FRIEND_REQUEST_RES_HANDLER());
        RegisterPacketHandler(new cGC_GAME_FRIEND_REMOVE_RES_HANDLER());
        RegisterPacketHandler(new cGC_GAME_FRIEND_REJECT_RES_HANDLER());
        RegisterPacketHandler(new cGC_GAME_FRIEND_ACCEPT_RES_HANDLER());
        RegisterPacketHandler(new cGC_MAIL_READ_RES_HANDLER());
        RegisterPacketHandler(new cGC_PUBLIC_NOTICE_THEME_CLEARING_RESULT_MARK_COMPLETED_NFY_HANDLER());
        RegisterPacketHandler(new cGC_PUBLIC_NOTICE_STAGE_CLEARING_RESULT_MARK_COMPLETED_NFY_HANDLER());
        RegisterPacketHandler(new cGC_HEARTBEAT_RES_HANDLER());
        RegisterPacketHandler(new cGC_INAPP_PURCHASE_RES_HANDLER());
        RegisterPacketHandler(new cGC_VALRARIX_LOGIN_RES_HANDLER());
        RegisterPacketHandler(new cGC_VALRARIX_MAPPING_RES_HANDLER());
        RegisterPacketHandler(new cGC_DEV_CHEAT_RES_HANDLER());
        RegisterPacketHandler(new cGC_USER_GAME_DATA_GENERAL_RES_HANDLER());
        RegisterPacketHandler(new cGC_USER_GAME_DATA_SCENARIO_MODE_RES_HANDLER());
        RegisterPacketHandler(new cGC_USER_GAME_DATA_CASTLE_DEFENSE_RES_HANDLER());
        RegisterPacketHandler(new cGC_USER_GAME_DATA_GAMBLE_RES_HANDLER());
        RegisterPacketHandler(new cGC_USER_GAME_DATA_BOSS_RES_HANDLER());
        RegisterPacketHandler(new cGC_USER_GAME_DATA_SIMPLE_RES_HANDLER());
        RegisterPacketHandler(new cGC_CHANGE_USER_PORTRAIT_RES_HANDLER());
        RegisterPacketHandler(new cGC_GAMBLE_BEGIN_RES_HANDLER());
        RegisterPacketHandler(new cGC_GAMBLE_FINISH_RES_HANDLER());
        RegisterPacketHandler(new cGC_GAMBLE_GET_REWARD_RES_HANDLER());
        RegisterPacketHandler(new cGC_BOSS_BEGIN_ATTACK_RES_HANDLER());
        RegisterPacketHandler(new cGC_BOSS_FINISH_ATTACK_RES_HANDLER());
        RegisterPacketHandler(new cGC_BOSS_GET_RANKING_REWARD_RES_HANDLER());
        RegisterPacketHandler(new cGC_BOSS_GET_RANKING_LIST_RES_HANDLER());
        RegisterPacketHandler(new cGC_BOSS_UPDATE_DECK_RES_HANDLER());

        // These opcodes travel unencrypted; every opcode not marked here is encrypted.
        RegisterEncryptPacketInfo(ePacketOpcode.CG_DEV_TED_TEST_REQ, false);
        RegisterEncryptPacketInfo(ePacketOpcode.GC_DEV_TED_TEST_RES, false);
        RegisterEncryptPacketInfo(ePacketOpcode.CG_DEV_CHEAT_REQ, false);
        RegisterEncryptPacketInfo(ePacketOpcode.GC_DEV_CHEAT_RES, false);
        RegisterEncryptPacketInfo(ePacketOpcode.GC_RESTART_REQUIRED_NFY, false);
        RegisterEncryptPacketInfo(ePacketOpcode.CG_USER_LOGIN_REQ, false);
        RegisterEncryptPacketInfo(ePacketOpcode.GC_PUBLIC_NOTICE_THEME_CLEARING_RESULT_MARK_COMPLETED_NFY, false);
        RegisterEncryptPacketInfo(ePacketOpcode.GC_PUBLIC_NOTICE_STAGE_CLEARING_RESULT_MARK_COMPLETED_NFY, false);

        // These opcodes are compressed. A new entry created here defaults to encrypted, and an
        // existing entry keeps its encrypt flag.
        RegisterCompressPacketInfo(ePacketOpcode.GC_PURCHASE_STORE_ITEM_RES, true);
        RegisterCompressPacketInfo(ePacketOpcode.GC_FACEBOOK_FRIEND_LIST_RES, true);
        RegisterCompressPacketInfo(ePacketOpcode.GC_GAME_FRIEND_LIST_RES, true);
        RegisterCompressPacketInfo(ePacketOpcode.GC_GAME_FRIEND_GET_RECOMMENDED_FRIEND_LIST_RES, true);
        RegisterCompressPacketInfo(ePacketOpcode.GC_SCENARIO_BEGIN_STAGE_RES, true);
        RegisterCompressPacketInfo(ePacketOpcode.GC_SCENARIO_FINISH_STAGE_RES, true);
        RegisterCompressPacketInfo(ePacketOpcode.GC_SCENARIO_FRIEND_LIST_RES, true);
        RegisterCompressPacketInfo(ePacketOpcode.GC_CASTLE_DEFENSE_FINISH_RES, true);
        RegisterCompressPacketInfo(ePacketOpcode.GC_CASTLE_DEFENSE_GET_REWARD_RES, true);
        RegisterCompressPacketInfo(ePacketOpcode.GC_CASTLE_DEFENSE_TOTAL_RANKING_INFO_RES, true);
        RegisterCompressPacketInfo(ePacketOpcode.GC_CASTLE_DEFENSE_UPDATE_UNIT_RES, true);
        RegisterCompressPacketInfo(ePacketOpcode.GC_CASTLE_DEFENSE_OPEN_BOX_RES, true);
        RegisterCompressPacketInfo(ePacketOpcode.GC_USER_GAME_DATA_GENERAL_RES, true);
        RegisterCompressPacketInfo(ePacketOpcode.GC_USER_GAME_DATA_SCENARIO_MODE_RES, true);
        RegisterCompressPacketInfo(ePacketOpcode.GC_USER_GAME_DATA_CASTLE_DEFENSE_RES, true);
        RegisterCompressPacketInfo(ePacketOpcode.GC_USER_GAME_DATA_SIMPLE_RES, true);
    }

    public void RegisterCompressPacketInfo(ePacketOpcode packetCode, bool compress)
    {
        // Creates an entry with encrypt true, or updates only the compress flag of an existing
        // one, so the order of calls with RegisterEncryptPacketInfo does not matter.
        if (_dicPacketInfos.ContainsKey(packetCode) == false)
            _dicPacketInfos.Add(packetCode, new PacketInfo(packetCode, true, compress));
        else
            _dicPacketInfos[packetCode].compress = compress;
    }

    public void RegisterEncryptPacketInfo(ePacketOpcode packetCode, bool encrypt)
    {
        // Creates an entry with compress false, or updates only the encrypt flag of an existing
        // one.
        if (_dicPacketInfos.ContainsKey(packetCode) == false)
            _dicPacketInfos.Add(packetCode, new PacketInfo(packetCode, encrypt, false));
        else
            _dicPacketInfos[packetCode].encrypt = encrypt;
    }

    public void RegisterPacketHandler(RecvPacketHandler recvPacketHandler)
    {
        if (recvPacketHandler == null)
            return;
        // Keyed by the handler's own opcode. Registering a second handler for the same opcode
        // throws ArgumentException.
        _dicRecvPacketHandlers.Add(recvPacketHandler.GetOpcode(), recvPacketHandler);
    }

    public void ClearDefaultHandler()
    {
        _defaultHandlers.Clear();
    }

    public void AddDefaultHandler(RecvDefaultPacketHandler recvPacketHandler)
    {
        if (recvPacketHandler == null)
            return;
        // Duplicates are allowed, and in console mode each copy receives every packet.
        _defaultHandlers.Add(recvPacketHandler);
    }

    public void SetUseConsole(bool bUse)
    {
        _bUseConsole = bUse;
    }

    void Update()
    {
        // Responses are processed before the next send. A response received this frame therefore
        // frees the in-flight slot for a queued request in the same frame.
        UpdatePacketQ();

        UpdateSendWaitPackets();
    }

    void UpdateWaitUI()
    {
        if (_sendedPacketData == null) return;
    }

    void UpdatePacketQ()
    {
        // Drains everything received since the last frame, in arrival order.
        while (_recvPacketQueue.Count > 0)
        {
            RecvPacketData recvPacketData;
            lock (_recvPacketQueue) recvPacketData = _recvPacketQueue.Dequeue();
            // Only JSON containing "echoedPacketSequenceNumber" is matched against the in-flight
            // request; notifications go straight to Receive. Because the test is 0 < IndexOf, the
            // name must appear after the first character.
            if (0 < recvPacketData.packetJsonData.IndexOf("echoedPacketSequenceNumber"))
            {
                cClientResBasePacketBody packetBody = JsonFx.Json.JsonReader.Deserialize<cClientResBasePacketBody>(recvPacketData.packetJsonData);
                // A response whose echoed number differs from _packetSequenceNum is discarded
                // before any handler sees it. For example, with _packetSequenceNum at 5, an echo
                // of 4 is dropped.
                if (packetBody.echoedPacketSequenceNumber != _packetSequenceNum) continue;
                    
                // After accepting the echo of 5, the next request sent by BeginSend carries 6.
                _packetSequenceNum += 1;
                if (_sendedPacketData != null && _sendedPacketData.useWaitUI == true)
                {
                    var ui = Singleton<UIManager>.Instance.GetUI<UI_PacketWaiting>("PacketWaiting");
                    if (ui != null)
                    {
                        // Closes the waiting UI only if it is showing for this request, and leaves
                        // it up when it waits on another one.
                        if (ui.IsCheckWaitingPacketData(_sendedPacketData))
                            Singleton<UIManager>.Instance.DestroyUI("PacketWaiting");
                    }
 
                }

                // Frees the in-flight slot so UpdateSendWaitPackets can send the next queued
                // request, and stops the game token from being attached.
                _sendedPacketData = null;
                _sendGameTokenState = GameTokenState.Complete;
        
				Receive(recvPacketData);
            }
            else
            {
                Receive(recvPacketData);
            }

        }
    }

    void Receive(RecvPacketData recvPacketData)
    {
		var opcode = recvPacketData.packetOpcode;
        // Empty payloads are dropped before any handler sees them.
        if (string.IsNullOrEmpty(recvPacketData.packetJsonData))
            return;

        if (_bUseConsole == true)
        {
            // In console mode every default handler receives every packet along with its opcode.
            foreach (var handler in _defaultHandlers)
            {
                handler.RecvPacket(opcode, recvPacketData.packetJsonData);
            }
        }
        else
        {
            // Packets with an unregistered opcode are ignored.
            if (_dicRecvPacketHandlers.ContainsKey(opcode))
            {
                _dicRecvPacketHandlers[opcode].RecvPacket(recvPacketData.packetJsonData);
            }
        }

    }

	public void TestRecievePacket(ePacketOpcode opcode, string strData)
	{
		// Feeds JSON straight to a handler, skipping the queue and the sequence check. It throws
		// KeyNotFoundException for an unregistered opcode.
		_dicRecvPacketHandlers[opcode].RecvPacket(strData);
	}

    public void BeginConnect()
    {
        // Ignored while a previous attempt is still pending.
        if (_isConnecting == true) return;

        try
        {
            _connectingStartTime = TimeManager.RealtimeSinceStartup();
            _isConnecting = true;

            // Resolved again on each attempt, so a SetLocalHost change takes effect on the next
            // connect.
            _serverIPOrUrl = GetServerIPOrUrl();
            IPAddress ipAddress;
            string debugConnectStr = string.Empty;

            // For a literal IP, the socket's address family matches the parsed address.
            if (IPAddress.TryParse(_serverIPOrUrl, out ipAddress))
            {
                if (ipAddress.AddressFamily == AddressFamily.InterNetworkV6)
                    _clientSocket = new Socket(AddressFamily.InterNetworkV6, SocketType.Stream, ProtocolType.Tcp);
                else
                    _clientSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);

                _clientSocket.BeginConnect(ipAddress, serverPort, new System.AsyncCallback(CallBack_Connect), _clientSocket);
                debugConnectStr = "Try Connect To Server.. IP : " + _serverIPOrUrl + " PORT : " + serverPort;
            }
            else
            {
                // For a host name, the name is resolved synchronously. An IPv6 socket is chosen if
                // any returned address is IPv6.
                bool hasIPv6Address = false;
                IPAddress[] hostAddresses = Dns.GetHostAddresses(_serverIPOrUrl);
                foreach (var hostAddress in hostAddresses)
                {
                    if (hostAddress.AddressFamily == AddressFamily.InterNetworkV6)
                        hasIPv6Address = true;
                }

                if (hasIPv6Address)
                    _clientSocket = new Socket(AddressFamily.InterNetworkV6, SocketType.Stream, ProtocolType.Tcp);
                else
                    _clientSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);

                // Connects by host name, leaving the socket to resolve the name for its own
                // address family.
                _clientSocket.BeginConnect(_serverIPOrUrl, serverPort, new System.AsyncCallback(CallBack_Connect), _clientSocket);
                debugConnectStr = "Try Connect To Server.. URL : " + _serverIPOrUrl + " PORT : " + serverPort;
            }
           
            // A new connection must present the game token again on its first request.
            _sendGameTokenState = GameTokenState.Retry;
        }
        catch (Exception e)
        {
            // Any failure, DNS errors included, reports the disconnect, asks the checker for
            // another round and clears _isConnecting so a later attempt can start.
            if (disconnectCallback != null)
                disconnectCallback(this, e);

            _requestReconnect = true;

			tryReconnectInfo.SetTryReconnectInfo(TryReconnectType.ServerDisconnect, TryReconnectState.TryReady);
             _isConnecting = false;
        }
    }

    void CallBack_Connect(System.IAsyncResult IAR)
    {
        // A callback that arrives after the checker has timed out the attempt is ignored.
        if (_isConnecting == false) return;

        bool fail = false;

        try
        {
            // Runs on a worker thread; the state object is the socket passed to BeginConnect.
            var socket = (Socket)IAR.AsyncState;
            if (socket.Connected == true)
            {
                var endpoint = (IPEndPoint)socket.RemoteEndPoint;
                // EndConnect completes the async operation. Its exceptions fall into the empty
                // catch below and count as a failed attempt.
                socket.EndConnect(IAR);

                if (_bUseConsole == false && _sendedPacketData != null)
                {
                    // On reconnect, an unanswered request goes back to the head of the queue so it
                    // is sent first on the new connection.
                    _sendWaitPacketList.Insert(0, _sendedPacketData);
                    _sendedPacketData = null;
                }

                _clientSocket = socket;

                if (connectCallback != null)
                    connectCallback(this);

                // Starts the receive loop that CallBack_Receive keeps re-arming.
                BeginReceive();

                if (tryReconnectInfo.tryReconnectType == TryReconnectType.ServerDisconnect)
                    tryReconnectInfo.SetTryReconnectInfo(TryReconnectType.ServerDisconnect, TryReconnectState.Complete);

                // Set only on this success path, so the TryReady reset below is skipped.
                fail = true;
                var debugConnectStr = "Server Connect Success.. IP : " + endpoint.Address + " PORT : " + endpoint.Port;
            }
            else
            {
                var debugConnectStr = "Server Connect Fail.. IP : " + _serverIPOrUrl + " PORT : " + serverPort;
            }
        }
        catch (Exception)
        {
        }

        // Cleared on every outcome so ConnectChecker can try again.
        _isConnecting = false;

        if (fail == false)
            tryReconnectInfo.SetTryReconnectInfo(TryReconnectType.ServerDisconnect, TryReconnectState.TryReady);
    }

    public bool IsConnected()
    {
        // Also requires device login, so nothing is sent before login even while the socket is
        // open.
        if (_clientSocket != null && _clientSocket.Connected && Singleton<BenzeneManager>.Instance.IsDeviceLogin)
            return true;

        return false;
    }

    /// <summary>
    /// Runs one check about every 3 seconds. It honours reconnect requests, connects only when
    /// there is something to send, drops stuck attempts after 10 seconds, and asks for a reconnect
    /// once the connection is 1200 seconds old and idle.
    /// </summary>
    public IEnumerator ConnectChecker()
    {
        float connectCheckingTime = 0f;

        float checkerTimeout = 3f;
        float connectingTimeout = 10f;

        float forceDisconnectTimeout = 1200f;

        while (true)
        {
            // In console mode the loop idles.
            if (IsAutoReconnect() == false)
            {
                yield return null;
                continue;
            }

            // disconnect, then wait reconnect messagebox
            if (Singleton<UIManager>.Instance.GetUI("ReconnectMessageBox") != null)
            {
                if (Singleton<UIManager>.Instance.GetUI<UI_ReconnectMessageBox>("ReconnectMessageBox").IsShow() == true
                    && Singleton<UIManager>.Instance.GetUI<UI_ReconnectMessageBox>("ReconnectMessageBox").GetReconnectMsgBoxType() == ReconnectMsgBoxType.Disconnect)
                {
                    yield return null;
                    continue;
                }
            }

            // Nothing happens before device login; the coroutine waits here.
            while (Singleton<BenzeneManager>.Instance.IsDeviceLogin == false)
                yield return null;

            // A reconnect request is honoured only between attempts. It just closes the socket,
            // and the block below reopens it if traffic is waiting.
            if (!_isConnecting && _requestReconnect == true)
            {
                CloseSocket();
                _requestReconnect = false;
            }

            if (IsConnected() == false)
            {
                if (!_isConnecting)
                {
                    // Connects only when needed: with nothing in flight or waiting, the client
                    // stays disconnected.
                    if (_sendedPacketData != null || 0 < _sendWaitPacketList.Count)
                        BeginConnect();
                }
                else if (_isConnecting && _connectingStartTime + connectingTimeout < TimeManager.RealtimeSinceStartup())
                {
                    // Gives up on an attempt older than 10 seconds. A late connect callback is
                    // then ignored, and a later pass may start a fresh attempt.
                    _isConnecting = false;
                }
            }
            else
            {
                // Measured from the last connect start. Connecting at 100 s and being idle at 1301
                // s requests a reconnect, while any queued, received or in-flight packet postpones
                // it.
                if (_connectingStartTime + forceDisconnectTimeout < TimeManager.RealtimeSinceStartup() 
                    && _sendWaitPacketList.Count == 0
                    && _recvPacketQueue.Count == 0
                    && _sendedPacketData == null)
                {
                    _requestReconnect = true;
                }
            }

            // Waits until 3 seconds have passed since the previous check; a check at 20.0 s means
            // the next one runs at or after 23.0 s.
            while (connectCheckingTime + checkerTimeout > TimeManager.RealtimeSinceStartup())
            {
                yield return null;
            }
            connectCheckingTime = TimeManager.RealtimeSinceStartup();
            yield return null;
        }
    }

    public void BeginReceive()
    {
        try
        {
            // Each receive loop owns one PacketData, whose pendingBuffer carries partial frames
            // from one read to the next.
            var packetData = new PacketData();
            packetData.workSocket = _clientSocket;
            IAsyncResult ar = _clientSocket.BeginReceive(packetData.buffer, 0, PacketData.BufferSize, 0, new System.AsyncCallback(CallBack_Receive), packetData);
            
            // debug
            var endpoint = _clientSocket.LocalEndPoint as IPEndPoint;
        }
        catch (Exception e)
        {
            // If the socket is null or closed, the failure is reported and a reconnect requested.
            if (disconnectCallback != null)
                disconnectCallback(this, e);

            _requestReconnect = true;
        }
    }

    void CallBack_Receive(System.IAsyncResult IAR)
    {
        bool closeSocket = false;

        try
        {
            var packetData = (PacketData)IAR.AsyncState;
            var socket = packetData.workSocket;
            // A socket this manager already closed and replaced (a reconnect) ends here: closing "the" socket would close the new one.
            if (socket != _clientSocket) return;
            // A socket that reports disconnected ends the loop through ProcessSocketClosed; the
            // return skips the second call at the end.
            if ( !socket.Connected )
            {
                closeSocket = true;
                ProcessSocketClosed();
                return;
            }

            int bytesReceived = socket.EndReceive(IAR);
            var endpoint = _clientSocket.LocalEndPoint as IPEndPoint;
            // Zero bytes means the peer closed the stream. The loop is not re-armed, and
            // ConnectChecker closes the socket.
            if (bytesReceived == 0)
            {
               
                _requestReconnect = true;
            }
            else
            {
                // All complete frames are decoded before re-arming, because the next read reuses
                // packetData.buffer.
                PacketSplit(packetData, bytesReceived);

                IAsyncResult ar = socket.BeginReceive(packetData.buffer, 0, PacketData.BufferSize, 0, new System.AsyncCallback(CallBack_Receive), packetData);
            }
        }
        catch (SocketException)
        {
            // Any failure ends the loop and takes the closed-socket path.
            closeSocket = true;
        }
        catch (ObjectDisposedException)
        {
            closeSocket = true;
        }
        catch (Exception)
        {
            closeSocket = true;
        }

        if (closeSocket == true)
            ProcessSocketClosed();

    }

    /// <summary>
    /// Closes the socket and notifies the disconnect callback. It requests a reconnect only when no
    /// attempt is under way, because the flag would otherwise make the checker close the new socket
    /// once that attempt finishes.
    /// </summary>
    void ProcessSocketClosed()
    {
        CloseSocket();

        if (disconnectCallback != null)
            disconnectCallback(this, new Exception("Close Socket."));

        if (_isConnecting == false)
        {
            _requestReconnect = true;
        }
    }

    /// <summary>
    /// Parses one frame at offset: a 4-byte BitConverter length, then that many bytes. It returns 0
    /// while the frame is incomplete, including when fewer than 4 bytes remain.
    /// </summary>
    public UInt32 PacketProcess( byte[] buffer, int bufferLength, int offset )
    {
        UInt32 processedLength = 0;
        UInt32 remainedLength = (UInt32)(bufferLength - offset);
        if (remainedLength < 4)
            return processedLength;

        UInt32 packetBufferLength  = BitConverter.ToUInt32(buffer, offset);
        // The length counts bytes after the 4-byte prefix. With a prefix of 20, the frame is
        // complete only once 24 bytes remain from offset.
        if (remainedLength < 4 + packetBufferLength)
            return processedLength;

        ReceivePacket(buffer, offset);

        // Returns the full frame size so PacketSplit can move to the next frame.
        processedLength = 4 + packetBufferLength;
        return processedLength;
    }

    public void ReceivePacket(byte[] packetBuffer, int offset)
    {
        // Payload size is the prefix minus the opcode and token-length fields. A prefix of 104
        // gives 100 bytes, copied from just after the 8-byte header.
        uint bufferLengthWithoutDataLength = BitConverter.ToUInt32(packetBuffer, offset) - 2/*Opcode*/ - 2/*GameToken*/;
        offset += 4;

        UInt16 opcode = BitConverter.ToUInt16(packetBuffer, offset);
        offset += 2;

        UInt16 gameTokenLength = BitConverter.ToUInt16(packetBuffer, offset);
        offset += 2;

        byte[] buffer = new byte[bufferLengthWithoutDataLength];
    
        Array.Copy(packetBuffer, offset, buffer, 0, bufferLengthWithoutDataLength);

        PacketInfo packetInfo = null;
        bool compress = false;
        // Opcodes with no registered info are assumed encrypted and uncompressed.
        bool encrypted = true;

		if (_dicPacketInfos.TryGetValue((ePacketOpcode)opcode, out packetInfo))
		{
            compress = packetInfo.compress;
			encrypted = packetInfo.encrypt;
		}

		// Decrypts before decompressing, the reverse of BeginSend's compress-then-encrypt order.
		if (encrypted)
			buffer = DecryptPacket(_secretKey, buffer);

		if (compress == true)
		{
			// A compressed payload starts with the uncompressed size as a uint, which sizes the
			// output buffer for lzip.decompressBuffer.
			uint originalFileSize = BitConverter.ToUInt32(buffer, 0);
			byte[] decompBuffer = new byte[buffer.Length - 4];
			Array.Copy(buffer, 4, decompBuffer, 0, buffer.Length - 4);

			buffer = new byte[originalFileSize];
			lzip.decompressBuffer(decompBuffer, ref buffer);
		}

	    string decryptedStr = Encoding.UTF8.GetString(buffer);
        if (_bUseConsole == true)
        {
			// This runs on the socket thread, so the queue is locked. In console mode every opcode
			// is queued for the default handlers.
			lock (_recvPacketQueue) _recvPacketQueue.Enqueue(new RecvPacketData((ePacketOpcode)opcode, decryptedStr));
        }
        else
        {
            // Outside console mode, packets without a registered handler are dropped here, before
            // queueing.
            if (_dicRecvPacketHandlers.ContainsKey((ePacketOpcode)opcode) == true)
            {
                lock (_recvPacketQueue) _recvPacketQueue.Enqueue(new RecvPacketData((ePacketOpcode)opcode, decryptedStr));
            }
        }
    }

    /// <summary>
    /// Joins bytes left from the previous read with this read's bytes and processes whole frames in
    /// order. Any trailing partial frame is stored in pendingBuffer for the next read.
    /// </summary>
    public void PacketSplit(PacketData packetData, int receiveBytes)
    {
        byte[] recvBuffer;
        int recvLen = receiveBytes;

        if (packetData.pendingBuffer != null)
        {
            // For example, 3 pending bytes and 100 new ones make a 103-byte working buffer.
            recvBuffer = new byte[packetData.pendingBuffer.Length + receiveBytes];
            Array.Copy(packetData.pendingBuffer, 0, recvBuffer, 0, packetData.pendingBuffer.Length);
            Array.Copy(packetData.buffer, 0, recvBuffer, packetData.pendingBuffer.Length, receiveBytes);
            packetData.pendingBuffer = null;

            recvLen = recvBuffer.Length;
        }
        else
        {
            // Without leftovers the shared receive buffer is parsed in place; only its first
            // receiveBytes bytes are valid.
            recvBuffer = packetData.buffer;
        }

        int curOffset = 0;
        while (curOffset != recvLen)
        {
            var processedLength = PacketProcess(recvBuffer, recvLen, curOffset);
            // Zero means the frame at curOffset is incomplete. Its bytes are copied out because
            // the next read overwrites the receive buffer; from 30 bytes whose first frame is 24,
            // the last 6 are saved.
            if (processedLength == 0)
            {
                int remainedLength = recvLen - curOffset;
                if (0 < remainedLength)
                {
                    packetData.pendingBuffer = new byte[remainedLength];
                    Array.Copy(recvBuffer, curOffset, packetData.pendingBuffer, 0, remainedLength);
                }
                break;
            }

            curOffset += (int)processedLength;
        }
    }

    /// <summary>
    /// Sends at most one queued request per frame, and only while connected with no request in
    /// flight.
    /// </summary>
    void UpdateSendWaitPackets()
    {
        float packetSendWaitingTime = 10f;

        if (IsConnected() == false) return;

        // A request left unanswered for more than 10 seconds leads to a socket probe and then a
        // reconnect.
        if (_sendedPacketData != null 
            && _sendedPacketData.packetSendTime + packetSendWaitingTime < TimeManager.RealtimeSinceStartup() )
        {
            bool bBlockingState = _clientSocket.Blocking;
            try
            {
                byte[] tmp = new byte[1];

                // A zero-byte non-blocking send probes the socket without putting data on the
                // wire.
                _clientSocket.Blocking = false;
                _clientSocket.Send(tmp, 0, 0);
            }
            catch (SocketException e)
            {
                if (e.NativeErrorCode.Equals(10035)) // 10035 == WSAEWOULDBLOCK
                {
                    // Still connected, but the send would block
                }
                else
                {
                    _requestReconnect = true;
                }
            }
            finally
            {
                // Restores the earlier blocking mode for later sends.
                _clientSocket.Blocking = bBlockingState;
            }

            // After the probe a reconnect is requested in every case, and nothing is sent this
            // frame.
            _requestReconnect = true;
            if (_requestReconnect == true) return;
		}

        // Only one request is in flight at a time.
        if (_sendedPacketData != null)
            return;
            
        if ( 0 < _sendWaitPacketList.Count )
        {
            // The head of the queue is removed right after BeginSend, which sets _sendedPacketData
            // when it sends.
            BeginSend(_sendWaitPacketList[0]);
            _sendWaitPacketList.RemoveAt(0);
        }
    }

    /// <summary>
    /// Completes the async send on a worker thread; any failure requests a reconnect.
    /// </summary>
    void CallBack_Send(System.IAsyncResult IAR)
    {
        try
        {
            var sendData = (SendPacketData)IAR.AsyncState;
            Socket socket = sendData.workSocket;
            int byteSent = socket.EndSend(IAR);
        }
        catch (Exception)
        {
            _requestReconnect = true;
        }
    }

    protected override void OnApplicationQuit()
    {
        base.OnApplicationQuit();

        // Releases the socket when the application quits.
        CloseSocket();
    }

    /// <summary>
    /// Manual reconnect for console mode: drops traffic, closes the socket and connects again after
    /// one second through a coroutine.
    /// </summary>
    public void ReConnectByConsole()
    {
        ResetConnect();
        CloseSocket();

        StartCoroutine(ConnectByConsole());
    }

    IEnumerator ConnectByConsole()
    {
        yield return new WaitForSeconds(1f);
        BeginConnect();
    }

    /// <summary>
    /// Does nothing when there is no socket. Nulling the field makes IsConnected false and makes
    /// pending receive callbacks for the old socket return early.
    /// </summary>
    public void CloseSocket()
    {
        if (_clientSocket != null)
        {
            _clientSocket.Close();
            _clientSocket = null;
        }
    }

    /// <summary>
    /// One decoded packet, handed from the socket thread to the main thread through
    /// _recvPacketQueue.
    /// </summary>
    public class RecvPacketData
    {
        public ePacketOpcode      packetOpcode;
        public string       packetJsonData;

        public RecvPacketData(ePacketOpcode opcode, string jsonStr)
        {
            packetOpcode = opcode;
            packetJsonData = jsonStr;
        }
    }

    /// <summary>
    /// Reuses PacketData's buffer and workSocket for the framed bytes and the sending socket. The
    /// other fields record what was sent, for sequence matching and the send timeout.
    /// </summary>
    public class SendPacketData : NetManager.PacketData
    {
        public ePacketOpcode packetOpcode;
        public ePacketOpcode packetResOpcode;
        public cClientReqBasePacketBody packetBody;
        public ulong         packetSequenceNum;
        public float         packetSendTime;

        public bool          useWaitUI = false;
    }

    public class PacketData
    {
        /// <summary>
        /// Each receive reads at most 16 KB; larger frames are assembled across reads through
        /// pendingBuffer.
        /// </summary>
        public const int BufferSize = 1024 * 16;

        public Socket       workSocket = null;
        /// <summary>
        /// The partial frame left from the previous read, or null.
        /// </summary>
        public byte[]       pendingBuffer = null;
        public byte[]       buffer = new byte[BufferSize];

    }

    /// <summary>
    /// Keeps only the low 8 bits of the UTF-16 code unit, so characters above 255 are truncated.
    /// </summary>
    public static byte CharToByte(char ch)
    {
        return (byte)ch;
    }

    /// <summary>
    /// Encrypts with Rijndael using 128-bit blocks, CBC and PKCS7. The key's UTF-8 bytes also set
    /// the IV, which must match the 16-byte block, so the key must encode to exactly 16 bytes.
    /// </summary>
    static byte[] EncryptPacket(string key, byte[] packetData)
    {
        byte[] output = null;

        UTF8Encoding encoding = new UTF8Encoding();

        RijndaelManaged rijndael = new RijndaelManaged();
        rijndael.Mode = CipherMode.CBC;
        rijndael.Padding = PaddingMode.PKCS7;
        rijndael.KeySize = 128;
        rijndael.BlockSize = 128;

        rijndael.Key = System.Text.Encoding.UTF8.GetBytes(key);
        rijndael.IV = System.Text.Encoding.UTF8.GetBytes(key);

        byte[] encrypted = null;
        ICryptoTransform encryptor = null;

        // A null packet gives a null result.
        if (packetData == null)
            return null;

        try
        {
            output = new byte[0];

            encryptor = rijndael.CreateEncryptor();

            byte[] myBuffer = packetData;
            // Encrypts the whole buffer in one call, and PKCS7 pads to the next multiple of 16:
            // 100 bytes become 112, and 16 become 32.
            encrypted = encryptor.TransformFinalBlock(myBuffer, 0, myBuffer.Length);
        }
        catch
        {
            // Any failure surfaces as ArgumentException.
            throw new System.ArgumentException("text is not a valid string!(Encrypt Packet)", "text");
        }
        finally
        {
            if (rijndael != null)
                rijndael.Clear();
        }

        return encrypted;
    }

    static byte[] DecryptPacket(string key, byte[] encryptedPacketData)
    {
        byte[] output = null;

        UTF8Encoding encoding = new UTF8Encoding();
        RijndaelManaged rijndael = new RijndaelManaged();
        rijndael.Mode = CipherMode.CBC;
        rijndael.Padding = PaddingMode.PKCS7;
        rijndael.KeySize = 128;
        rijndael.BlockSize = 128;

        rijndael.Key = Encoding.UTF8.GetBytes(key);
        rijndael.IV = Encoding.UTF8.GetBytes(key);

        var decrypted = new byte[0];
        ICryptoTransform decryptor = null;

        // Null input throws instead of returning null.
        if (encryptedPacketData == null)
            throw new System.ArgumentException("text is not null.");

        try
        {
            output = new byte[0];

            decryptor = rijndael.CreateDecryptor();
            byte[] buffer = encryptedPacketData;
            // Input must be a multiple of 16 bytes with valid PKCS7 padding under the same key.
            // Otherwise the catch rethrows as ArgumentException carrying the input as hex.
            decrypted = decryptor.TransformFinalBlock(buffer, 0, buffer.Length);
        }
        catch
        {
            throw new System.ArgumentException("text is not a valid string!(Decrypt Packet)", Benzene.Byte2Hex(encryptedPacketData));
        }
        finally
        {
            if (rijndael != null)
                rijndael.Clear();
        }

        return decrypted;
    }

    /// <summary>
    /// Only queues the request; a later Update sends it once connected with nothing in flight.
    /// Bodies that do not derive from cClientReqBasePacketBody are ignored.
    /// </summary>
    public void SendPacket(ePacketOpcode opcode, ePacketOpcode resOpcode, object packetBody, bool useWaitUI = false)
    {
        if (!(packetBody is cClientReqBasePacketBody))
            return;

        var sendData = new SendPacketData();
        sendData.packetOpcode = opcode;
        sendData.packetResOpcode = resOpcode;
        sendData.packetBody = packetBody as cClientReqBasePacketBody;
        sendData.useWaitUI = useWaitUI;

        if (useWaitUI == true)
        {
            // Reuses any existing waiting UI and points it at the newest request. UpdatePacketQ
            // closes it only while it still refers to the request being answered.
            var waitUI = Singleton<UIManager>.Instance.GetUI<UI_PacketWaiting>("PacketWaiting");
            if (waitUI == null)
            {
                waitUI = Singleton<UIManager>.Instance.CreateUI<UI_PacketWaiting>("PacketWaiting", true, true, null, true);
            }

            if(waitUI)
                waitUI.SetWaitingPacketData(sendData);
        }

        _sendWaitPacketList.Add(sendData);
    }

    void BeginSend(SendPacketData sendData)
    {
        if (sendData == null)
            return;

        // Returns without sending before device login.
        if (Singleton<BenzeneManager>.Instance.IsDeviceLogin == false)
            return;

        // Login, create-game-data and CG_VALRARIX_LOGIN_REQ restart the sequence at 0; every other
        // request carries the current expected number.
        switch (sendData.packetOpcode)
        {
            case ePacketOpcode.CG_USER_LOGIN_REQ:
            case ePacketOpcode.CG_USER_CREATE_GAME_DATA_REQ:
            {
                sendData.packetBody.packetSequenceNumber = 0;
                _packetSequenceNum = 0;
            }
            break;
            case ePacketOpcode.CG_VALRARIX_LOGIN_REQ:
            {
                sendData.packetBody.packetSequenceNumber = 0;
                _packetSequenceNum = 0;
            }
            break;
            default:
            {
                sendData.packetBody.packetSequenceNumber = _packetSequenceNum;
            }
            break;
        }

        string jsonstream = JsonFx.Json.JsonWriter.Serialize(sendData.packetBody);
        int jsonLength = jsonstream.Length;
        byte[] sendbuffer = System.Text.Encoding.UTF8.GetBytes(jsonstream);

        // The payload is the UTF-8 JSON followed by one zero byte.
        byte[] plainBytes = new byte[sendbuffer.Length + 1];
        System.Array.Copy(sendbuffer, plainBytes, sendbuffer.Length);
        
        // compress and encrypt
        PacketInfo packetInfo = null;
        bool compress = false;
        bool encrypted = true;
        
        if (_dicPacketInfos.TryGetValue(sendData.packetOpcode, out packetInfo))
        {
            compress = packetInfo.compress;
            encrypted = packetInfo.encrypt;
        }

        if (compress == true )
        {
            // Compressed layout is a 4-byte uncompressed size followed by lzip output at level 9,
            // the layout ReceivePacket expects.
            uint originalFileSize = (uint)plainBytes.Length;

            byte[] originalFileSizeToBytes = BitConverter.GetBytes(originalFileSize);

            var compBuffer = lzip.compressBuffer(plainBytes, 9);

            byte[] compFileBytes = new byte[compBuffer.Length + originalFileSizeToBytes.Length];
            System.Array.Copy(BitConverter.GetBytes(originalFileSize), 0, compFileBytes, 0 , originalFileSizeToBytes.Length);
            System.Array.Copy(compBuffer, 0, compFileBytes, originalFileSizeToBytes.Length, compBuffer.Length);
            plainBytes = compFileBytes;
        }

        // Encryption runs after compression, so the size header is encrypted too.
        if (encrypted == true)
            plainBytes = EncryptPacket(Benzene.Instance.SecretKey, plainBytes);

        // data length(4) + opcode(2) + GameTokenLength(2) + GameToken(n) + Data

        var opcodeBytes = BitConverter.GetBytes((ushort)sendData.packetOpcode);

        ushort gameTokenLength = 0;

        // The game token is attached until an accepted sequenced response sets Complete. After a
        // connect the first request carries it, and requests after the first accepted response do
        // not.
        if (_sendGameTokenState != GameTokenState.Complete)
        {
            gameTokenLength = (ushort)Benzene.Instance.GameToken.Length;
            _sendGameTokenState = GameTokenState.Send;
        }

        // The length prefix excludes its own 4 bytes. With 112 data bytes and no token it is 116,
        // and the whole buffer is 120 bytes.
        var packetLength = plainBytes.Length + 2 + 2 + gameTokenLength; // data + opcode length + gametoken length + gametoken
        var lengthBytes = BitConverter.GetBytes(packetLength);

        // Send GameToken Length
        var gameTokenLengthBytes = BitConverter.GetBytes(gameTokenLength);

        byte[] gameTokenBytes = new byte[0];
        if (gameTokenLength > 0)
        {
            gameTokenBytes = System.Text.Encoding.UTF8.GetBytes(Benzene.Instance.GameToken);
        }

        var bufferLength = lengthBytes.Length + opcodeBytes.Length + gameTokenLengthBytes.Length + gameTokenBytes.Length + plainBytes.Length;

        byte[] buffer = new byte[bufferLength];
        int bufferIndex = 0;

        Array.Copy(lengthBytes, buffer, lengthBytes.Length);
        bufferIndex = lengthBytes.Length;

        Array.Copy(opcodeBytes, 0, buffer, bufferIndex, opcodeBytes.Length);
        bufferIndex += opcodeBytes.Length;

        Array.Copy(gameTokenLengthBytes, 0, buffer, bufferIndex, gameTokenLengthBytes.Length);
        bufferIndex += gameTokenLengthBytes.Length;

        Array.Copy(gameTokenBytes, 0, buffer, bufferIndex, gameTokenBytes.Length);
        bufferIndex += gameTokenBytes.Length;

        Array.Copy(plainBytes, 0, buffer, bufferIndex, plainBytes.Length);

        // The framed bytes replace the 16 KB buffer this object got from PacketData.
        sendData.buffer = buffer;
        sendData.packetSequenceNum = _packetSequenceNum;
        // Lets CallBack_Send end the send on the socket it was started on.
        sendData.workSocket = _clientSocket;

        // Start of the 10-second response timeout checked in UpdateSendWaitPackets.
        sendData.packetSendTime = TimeManager.RealtimeSinceStartup();

        // Marked in flight before sending, so when the socket is reopened CallBack_Connect puts it
        // back at the head of the queue.
        _sendedPacketData = sendData;
        
        try
        {
            // The send is asynchronous and completes in CallBack_Send; a synchronous failure only
            // requests a reconnect.
            IAsyncResult ar = _clientSocket.BeginSend(sendData.buffer, 0, sendData.buffer.Length, 0, new System.AsyncCallback(CallBack_Send), sendData);
        }
        catch (Exception)
        {
            _requestReconnect = true;
        }
    }
}
