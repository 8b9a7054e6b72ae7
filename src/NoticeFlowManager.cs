/// <summary>
/// Queues notice callbacks per NoticeType and plays them one at a time. Each type has one
/// NoticeFlowData holding an Init flag and a callback queue. An updateNotice coroutine scans the
/// types in index order each frame and runs the front callback of the first non-empty queue. A
/// running notice sets a playing flag that stops further notices until NoticeFinished clears it.
/// playNoticeFlow starts the coroutine only in a lobby mode once every type's Init is true. A game
/// mode change (except Test) resets the flags, stops the coroutine and, in lobby modes, marks types
/// ready again.
/// </summary>
public class NoticeFlowData
{
    public bool Init;

    public System.Collections.Generic.Queue<System.Action> callbackQueue = new System.Collections.Generic.Queue<System.Action>();
}

public class NoticeFlowManager : Singleton<NoticeFlowManager>
{
    /// <summary>
    /// Sized from the enum's member count; the (int)type indexing and the (NoticeType)i casts treat
    /// the types as values 0 to count-1.
    /// </summary>
    private readonly int _NOTICETYPECOUNT = System.Enum.GetNames(typeof(NoticeType)).Length;

    /// <summary>
    /// One entry per NoticeType, indexed by (int)type; it is allocated by the first Clear and
    /// reused after that.
    /// </summary>
    private NoticeFlowData[] _noticeDataArray;

    /// <summary>
    /// Null when no loop is running; every start path checks it, so at most one updateNotice runs.
    /// </summary>
    private UnityEngine.Coroutine _coUpdateNotice;

    /// <summary>
    /// Set by ProcessNotice and cleared only by NoticeFinished, so each notice callback has to lead
    /// to NoticeFinished or every queue stalls.
    /// </summary>
    private bool _isPlay_Notice = false;

    protected override void Awake()
    {
        base.Awake();
        Singleton<GameFramework>.Instance.OnChangedModeListenter += OnNotify_ChangeGameMode;
        // Clear allocates _noticeDataArray on its first call, and every Add/Done method indexes
        // it, so it has to run here first.
        Clear();
    }

    /// <summary>
    /// Lower type indices take priority, because each frame restarts the scan at 0. For example,
    /// with 2 callbacks queued at index 1 and 1 at index 3, one frame runs both index-1 callbacks,
    /// and index 3 waits until NoticeFinished.
    /// </summary>
    private System.Collections.IEnumerator updateNotice()
    {
        while (true)
        {
            if (!_isPlay_Notice)
            {
                for (int i = 0; i < _NOTICETYPECOUNT; i++)
                {
                    if (_noticeDataArray[i].callbackQueue.Count > 0)
                    {
                        // Index 1 is drained in a single frame, with its callbacks run back to
                        // back even though the first one already sets _isPlay_Notice.
                        if (i == 1)
                        {
                            Singleton<FileLogManager>.Instance.WriteLog(FileLogName.NoticeFlow.ToString(),
                                string.Format("updateNotice - [{0}] Count: {1}", (NoticeType)i, _noticeDataArray[i].callbackQueue.Count));
                            while (_noticeDataArray[i].callbackQueue.Count > 0)
                            {
                                ProcessNotice(i);
                            }
                        }
                        else
                        {
                            ProcessNotice(i);
                        }
                        // Only one type is handled per frame.
                        break;
                    }
                }
            }

            yield return null;
        }
    }
    
    /// <summary>
    /// The queue must be non-empty, since Dequeue throws InvalidOperationException on an empty
    /// queue. Each target of a multicast delegate is logged before the whole delegate is invoked
    /// once.
    /// </summary>
    private void ProcessNotice(int index)
    {
        Singleton<FileLogManager>.Instance.WriteLog(FileLogName.NoticeFlow.ToString(), string.Format("ProcessNotice - NoticeType: {0}", (NoticeType)index));
        System.Action notiActionFunc = _noticeDataArray[index].callbackQueue.Dequeue();

        System.Delegate[] list = notiActionFunc.GetInvocationList();
        for (int i = 0; i < list.Length; i++)
        {
            Singleton<FileLogManager>.Instance.WriteLog(FileLogName.NoticeFlow.ToString(), string.Format("\tProcessNotice - notiActionFunc: {0}", list[i].Method.Name));
        }
        
        // The flag is set before invoking, so a callback that calls NoticeFinished synchronously
        // leaves it false rather than being overwritten afterwards.
        _isPlay_Notice = true;

        if (Singleton<UIManager>.IsExistInstance())
        {
            if (Singleton<UIManager>.Instance.GetUI("LobbyInputBlock") == null)
            {
                Singleton<UIManager>.Instance.CreateUI("LobbyInputBlock", false);
            }
        }

        notiActionFunc();
    }

    /// <summary>
    /// After the first call, queued callbacks are kept and only types with empty queues lose Init,
    /// so types with pending callbacks stay ready.
    /// </summary>
    private void Clear()
    {
        if (_noticeDataArray == null)
        {
            _noticeDataArray = new NoticeFlowData[_NOTICETYPECOUNT];
            for (int i = 0; i < _NOTICETYPECOUNT; i++)
            {
                _noticeDataArray[i] = new NoticeFlowData();
            }
        }
        else
        {
            for (int i = 0; i < _NOTICETYPECOUNT; i++)
            {
                if (_noticeDataArray[i].callbackQueue.Count <= 0)
                {
                    _noticeDataArray[i].Init = false;
                }
            }
        }

        if (Singleton<UIManager>.IsExistInstance())
        {
            Singleton<FileLogManager>.Instance.WriteLog(FileLogName.NoticeFlow.ToString(), "NoticeFlowManager.Clear");
            if (Singleton<UIManager>.Instance.GetUI("LobbyInputBlock") != null)
            {
                Singleton<UIManager>.Instance.DestroyUI("LobbyInputBlock");
            }
        }
    }

    /// <summary>
    /// Queues the callback and marks its type ready but never starts the loop; stageId and themeId
    /// are only logged, and a null callback is ignored.
    /// </summary>
    public void AddNoticeWithoutUpdate(NoticeType type, System.Action callback, int stageId, int themeId)
    {
		if(callback == null)
        {
            return;
        }
        
        Singleton<FileLogManager>.Instance.WriteLog(FileLogName.NoticeFlow.ToString(), "AddNoticeWithoutUpdate : " + type + "stageId: " + stageId +  " themeId: " + themeId);
        _noticeDataArray[(int)type].Init = true;

        _noticeDataArray[(int)type].callbackQueue.Enqueue(callback);
    }

    /// <summary>
    /// Same as AddNoticeWithoutUpdate, except that it then tries to start playback.
    /// </summary>
    public void AddNotice(NoticeType type, System.Action callback)
    {
        if(callback == null)
        {
            return;
        }

        Singleton<FileLogManager>.Instance.WriteLog(FileLogName.NoticeFlow.ToString(), "AddNotice : " + type);
        _noticeDataArray[(int)type].Init = true;

        _noticeDataArray[(int)type].callbackQueue.Enqueue(callback);

        playNoticeFlow();
    }

    /// <summary>
    /// Starts the loop when every type is Init but skips the lobby-mode check that playNoticeFlow
    /// makes.
    /// </summary>
    public void ExecuteUpdate()
    {
        Singleton<FileLogManager>.Instance.WriteLog(FileLogName.NoticeFlow.ToString(), "ExecuteUpdate");
        if(IsAllNoticeInit())
        {
            if (_coUpdateNotice == null)
            {
                _coUpdateNotice = StartCoroutine(updateNotice());
            }
        }
    }

    public void SetAllNoticeInit()
    {
        Singleton<FileLogManager>.Instance.WriteLog(FileLogName.NoticeFlow.ToString(), "SetAllNoticeInit");
        for (int i = 0; i < _NOTICETYPECOUNT; i++)
        {
            _noticeDataArray[i].Init = true;
        }

        playNoticeFlow();
    }

    /// <summary>
    /// Does nothing if the loop is already running, outside lobby modes, or while any type lacks
    /// Init.
    /// </summary>
    private void playNoticeFlow()
    {
        if(IsGameModeLobby() && IsAllNoticeInit())
        {
            if (_coUpdateNotice == null)
            {
                _coUpdateNotice = StartCoroutine(updateNotice());
            }
        }
    }

    /// <summary>
    /// A single type with Init false blocks playback for all types.
    /// </summary>
    public bool IsAllNoticeInit()
    {
        bool bInit = true;
        for (int i = 0; i < _NOTICETYPECOUNT; i++)
        {
            bInit = bInit && _noticeDataArray[i].Init;
        }
        return bInit;
    }

    /// <summary>
    /// Returns false for an index past the array or a missing entry, otherwise whether callbacks
    /// are waiting.
    /// </summary>
    public bool IsHaveNoticeType(NoticeType noticeType)
    {
        if(_noticeDataArray.Length <= (int)noticeType)
            return false;
        if (_noticeDataArray[(int)noticeType] == null)
            return false;

        return _noticeDataArray[(int)noticeType].callbackQueue.Count != 0;

    }

    /// <summary>
    /// Marks a type ready without queuing anything, which can be the last flag needed to start the
    /// loop.
    /// </summary>
    public void DoneNotice(NoticeType type)
    {
        _noticeDataArray[(int)type].Init = true;
        playNoticeFlow();
    }

    public void NoticeCountClear(NoticeType type)
    {
        DoneNotice(type);
    }

    /// <summary>
    /// The type argument is only logged. Clearing the flag lets the next frame of updateNotice pick
    /// the next notice.
    /// </summary>
    public void NoticeFinished(NoticeType type)
    {
        _isPlay_Notice = false;

        if (Singleton<UIManager>.IsExistInstance())
        {
            Singleton<FileLogManager>.Instance.WriteLog(FileLogName.NoticeFlow.ToString(), "NoticeFinished NoticeType: " + type);
            if (Singleton<UIManager>.Instance.GetUI("LobbyInputBlock") != null)
            {
                Singleton<UIManager>.Instance.DestroyUI("LobbyInputBlock");
            }
        }
    }

    /// <summary>
    /// True only when each type is Init, has an empty queue, and no notice is playing.
    /// </summary>
    public bool IsNoticeAllTypeDone()
    {
        for (int i = 0; i < _NOTICETYPECOUNT; i++)
        {
            if (false == IsNoticeTypePlayEnd((NoticeType)i))
                return false;
        }
        return true;
    }

    public bool IsNoticeTypePlayEnd(NoticeType type)
    {
        return (_noticeDataArray[(int)type].Init
                && _noticeDataArray[(int)type].callbackQueue.Count <= 0
                && !_isPlay_Notice);
    }

    public bool IsGameModeLobby()
    {
        GameModeType modeType = Singleton<GameFramework>.Instance.GetGameModeType();
        switch (modeType)
        {
            case GameModeType.Lobby:
            case GameModeType.ScenarioLobby:
            case GameModeType.CastleDefenseLobby:
                return true;

            default:
                return false;
        }
    }

    /// <summary>
    /// Order matters: Clear resets Init on empty queues, the old loop is stopped, and only then do
    /// lobby modes re-mark types and restart.
    /// </summary>
    private void OnNotify_ChangeGameMode(GameModeType modeType)
    {
        if (modeType == GameModeType.Test)
        {
            return;
        }

        Clear();
        if( _coUpdateNotice != null )
        {
            StopCoroutine( _coUpdateNotice );
            _coUpdateNotice = null;
        }

        if (IsGameModeLobby())
        {
            var lobbyMode = Singleton<GameFramework>.Instance.GetGameMode() as GameModeLobby;
            // In the scenario lobby, types that Clear reset stay not ready, so playback waits
            // until they are added or marked done.
            if (GameModeLobby.LobbyMode.ScenarioLobby == lobbyMode.CurrentMode)
            {
                playNoticeFlow();
                DoneNotice(NoticeType.QuestComplete);
            }
            else
            {
                SetAllNoticeInit();
            }
        }
    }

    /// <summary>
    /// Pending callbacks are discarded and Init is cleared, which blocks new loop starts; a loop
    /// that is already running keeps running because updateNotice never reads Init.
    /// </summary>
    public void RemoveNoticeFlow(NoticeType type)
    {
        if (_noticeDataArray == null || _noticeDataArray[(int)type] == null)
        {
            return;
        }
        Singleton<FileLogManager>.Instance.WriteLog(FileLogName.NoticeFlow.ToString(), "RemoveNoticeFlow NoticeType: " + type);
        _noticeDataArray[(int)type].callbackQueue.Clear();
        _noticeDataArray[(int)type].Init = false;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // The unsubscribe runs only while GameFramework still exists.
        if (Singleton<GameFramework>.IsExistInstance())
        {
            Singleton<GameFramework>.Instance.OnChangedModeListenter -= OnNotify_ChangeGameMode;
        }
    }
}
