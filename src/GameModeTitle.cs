/*
 * Runs the title screen up to login. OnInit opens language selection when no language is loaded,
 * creates the title UI wired to GameStart, sets the start flags and initializes the network
 * manager. A start tap is ignored until a language is chosen. LoginStart then starts the network
 * manager and a coroutine that waits for the language before starting the patch. Update sends the
 * login request once, after device login and patch completion.
 */
using UnityEngine;
using System.Collections;

public class GameModeTitle : GameModeBase
{
	private	bool	_isSentLoginPacket	= false;
	/// <summary>
	/// Set by LoginStart; it blocks repeat starts from further taps and lets Update begin checking.
	/// </summary>
	private	bool	_isLoginStart		= false;
	/// <summary>
	/// Cleared only when OnInit finds no language loaded; LanguageSelected sets it back whether or
	/// not the language changed.
	/// </summary>
	private	bool	_languageOk			= true;

	protected override void OnInit()
	{
		base.OnInit();

		if (false == Singleton<LocalizeManager>.Instance.IsLanguageLoaded())
		{
			_languageOk	= false;
			Singleton<LocalizeManager>.Instance.LanguageChangeListener	+= LanguageSelected;
			Singleton<UIManager>.Instance.CreateUI("SelectLanguage", true, true);
		}

		if (null == Singleton<UIManager>.Instance.GetUI<UI_Title>("Title"))
		{
			UI_Title ui = Singleton<UIManager>.Instance.CreateUI<UI_Title>("Title", true, true);
			ui.OnGameStartListener = GameStart;
		}

		Singleton<PlayDataManager>.Instance.startFromTitle = true;
		Singleton<PlayDataManager>.Instance.startUnityTest = false;

		Singleton<NetManager>.Instance.Init();

		GameModeLobby._InitLobbyMode = GameModeLobby.LobbyMode.MainLobby;
	}

	private void	LanguageSelected(bool isChanged)
	{
		_languageOk	= true;
	}

	private	void	GameStart()
	{
		if (_languageOk == false)
		{
			return;
		}
		LoginStart();
	}

	private	void	LoginStart()
	{
		if (_isLoginStart)
		{
			return;
		}
		UI_Title	titleUI = Singleton<UIManager>.Instance.GetUI<UI_Title>("Title");
		if (titleUI != null)
		{
			titleUI.FinishTouchToStart();
		}
		UI_Connecting	connectUI = Singleton<UIManager>.Instance.CreateUI<UI_Connecting>("Connecting", true, true, Singleton<UIManager>.Instance.topStaticUI.transform);
		if (connectUI != null)
		{
			connectUI.FadeOut();
		}

		Singleton<NetManager>.Instance.StartNetManager();
		_isSentLoginPacket = false;
		_isLoginStart = true;

		StartCoroutine(StartPatch());
	}

	/// <summary>
	/// Polls once per frame until a language is loaded, so patching never starts before the
	/// language is available.
	/// </summary>
	private	IEnumerator	StartPatch()
	{
		while (Singleton<LocalizeManager>.Instance.IsLanguageLoaded() == false)
		{
			yield return null;
		}
		Singleton<PatchManager>.Instance.StartPacth();
	}

	private	void	SendLoginPacket()
	{
		Singleton<NetManager>.Instance.SendPacket(ePacketOpcode.CG_USER_LOGIN_REQ, ePacketOpcode.GC_USER_LOGIN_RES, new cCG_USER_LOGIN_REQ(), false);
	}

	void Update()
	{
		if (false == _isLoginStart)
		{
			return;
		}
		if (_isSentLoginPacket)
		{
			return;
		}

		if (!Singleton<BenzeneManager>.Instance.IsDeviceLogin)
		{
			return;
		}
		if (!Singleton<PatchManager>.Instance.IsPatchComplete)
		{
			return;
		}

		_isSentLoginPacket	= true;
		SendLoginPacket();
	}

	public override void Exit()
	{
		Singleton<UIManager>.Instance.DestroyUI("Title");
		Singleton<UIManager>.Instance.DestroyUI("Connecting");
	}
}
