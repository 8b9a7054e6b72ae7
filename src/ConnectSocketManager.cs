using System.Collections;
using UnityEngine;

/// <summary>
/// Keeps the Benzene notice socket open: once device login has given a game token it connects
/// (BenzeneSocket via Benzene.ConnectSocket) and reconnects when the link drops. Notices arrive in
/// BenzeneConnectSocketCallBack. Without a "socketip" in the Benzene config nothing is opened.
/// </summary>
public class ConnectSocketManager : Singleton<ConnectSocketManager>
{
	public float checkInterval = 30f;

	private Coroutine _connectCoroutine = null;

	public void Init()
	{
		if (null != _connectCoroutine)
			return;

		_connectCoroutine = StartCoroutine(ConnectLoop());
	}

	IEnumerator ConnectLoop()
	{
		while (true)
		{
			if (Singleton<BenzeneManager>.Instance.IsDeviceLogin
				&& false == string.IsNullOrEmpty(Benzene.Instance.GetConfigData("socketip"))
				&& false == Benzene.Instance.IsSocketConnected())
			{
				Benzene.Instance.ConnectSocket(new BenzeneCallBack.BenzeneConnectSocketCallBack());
			}
			yield return new WaitForSeconds(checkInterval);
		}
	}
}
