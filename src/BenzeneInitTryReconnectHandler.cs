public class BenzeneInitTryReconnectHandler : TryReconnectHandler
{
    /// <summary>
    /// Restarts the init step and marks that step as requesting, so a repeated failure returns to
    /// TryReady.
    /// </summary>
    public override void TryReconnect()
    {
        // 재시도 중 다시 오류가 발생해도 TryReady의 상태값으로 유지되므로, 재실행 버튼 클릭으로 재시도 로직을 실행;
        Singleton<BenzeneManager>.Instance.StartBenzeneInit(new BenzeneCallBack.InitializeCallback(), false);
        Singleton<NetManager>.Instance.tryReconnectInfo.SetTryReconnectInfo(TryReconnectType.BenzeneInit, TryReconnectState.Requesting);
    }
}
