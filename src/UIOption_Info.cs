/*
 * Drives the options info screen. Awake fills the version, player name, language and connection
 * buttons, and the Update methods keep them current when they are called again after state
 * changes. During a connect attempt the SNS button is locked by disabling its collider and
 * scheduling UnlockConnectButton with Invoke. UpdateSns, a later reschedule or OnDestroy cancels
 * the pending unlock. Message box replies and the unlock timer reach this component through method
 * name strings, so renaming those methods breaks them silently. Awake subscribes SnsConnected to
 * the SNS connect listener, and OnDestroy removes it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Options info screen: version, name, language, account (VALRARIX) and SNS linking, coupon, terms,
/// support and credits.
/// </summary>
public class UIOption_Info : UIBase
{
    [Serializable]
    public class ConnectColor
    {
        public Color colorFail = Color.white;       // 연결 실패 색상
        public Color colorSucess = Color.white;     // 연결 성공 색
        public Color colorDisconnect = Color.white; // 연결 끊김 색
        public Color colorDisable = Color.white;    // 버튼 비활성화시 색
    }

    public ConnectColor colorAOSValrarixBG = new ConnectColor();      // AOS IDP연결 배경색
    public ConnectColor colorAOSValrarixIcon = new ConnectColor();    // AOS IDP연결 아이콘색
    public ConnectColor colorIOSValrarixBG = new ConnectColor();      // IOS IDP연결 배경색
    public ConnectColor colorIOSValrarixIcon = new ConnectColor();    // IOS IDP연결 아이콘색
    public ConnectColor colorSnsBG = new ConnectColor();         // SNS 연결시 배경 색상

	public UILabel lebelGameVersion;						// 게임 버전
	public UILabel lebelPlayerName;							// 플레이어 이름
    public UILabel labelVALRARIX_Connect;
    public UILabel labelFacebook_Connect;         // SNS 연결/해제 툴팁
	public UILabel labelLanguage;
	public UISprite spriteLanguageFlag;
    public UISignButton signAOS;
    public UISignButton signIOS;
    public UISignButton signSns;
    public UISprite spriteSnsBG;        // SNS 버튼 배경
    public UISprite spriteSnsIcon;      // SNS 버튼 아이콘
    public BoxCollider boxColliderSnsConnect;       // SNS 연결 버튼 충돌체

    public GameObject objectCouponButton;
    public Transform transCredit;
    public GameObject snsRewardIcon;

    public UIGrid gridButtons;
    public List<GameObject> hideList_AOS = new List<GameObject>();
    public List<GameObject> hideList_IOS = new List<GameObject>();
    /// <summary>
    /// Vertical distance added below the last grid button when UpdateCouponState places the credit
    /// transform.
    /// </summary>
    public float offset = -87f;

    void Awake()
	{
		lebelGameVersion.text	= Singleton<GameFramework>.Instance.GetVersion();
		lebelPlayerName.text	= Singleton<PlayDataManager>.Instance.UserData.playerName;


        UpdateSns(); // Sns 버튼 색

        UpdateVALRARIXLgoin();    // IDP연결 버튼 색

        UpdateCouponState();

		// 설정 현재 언어 표시
		LanguageData langData	= Singleton<LocalizeManager>.Instance.languageDataHandler.GetLanguageData(Singleton<LocalizeManager>.Instance.CurrentLanguage);
		labelLanguage.text		= langData.language;
		// The flag sprite name is built from the language tag, so each tag needs a sprite named
		// Flag_ followed by that tag.
		spriteLanguageFlag.spriteName = string.Format("Flag_{0}", langData.tag);

        Singleton<SnsConnectManager>.Instance.OnConnectedListner += SnsConnected;

    }

    void UnlockConnectButton()
    {
        // Runs from Invoke after a connect attempt. It restores the background color for the
        // current connection state and re-enables the button.
        if (Singleton<SnsConnectManager>.Instance.IsConnected())
        {
            ChangeColor(spriteSnsBG, colorSnsBG.colorSucess);
        }
        else
        {
            ChangeColor(spriteSnsBG, colorSnsBG.colorDisconnect);
        }

        boxColliderSnsConnect.enabled = true;
    }

    /// <summary>
    /// Sns 버튼 초기화/갱신
    /// </summary>
    public void UpdateSns()
    {
		// When connected, this picks the success color and a label text ID and hides the reward
		// icon. Otherwise the reward icon shows only while the user has never linked to Facebook.
		bool bChannelConnect = Singleton<SnsConnectManager>.Instance.IsConnected();
        if (bChannelConnect)
        {
            ChangeColor(spriteSnsBG, colorSnsBG.colorSucess);
            labelFacebook_Connect.text = Singleton<GameDataManager>.Instance.textDataHandler.GetText(3134);
            snsRewardIcon.SetActive(false);
        }
        else
        {
            ChangeColor(spriteSnsBG, colorSnsBG.colorDisconnect);
            labelFacebook_Connect.text = Singleton<GameDataManager>.Instance.textDataHandler.GetText(3133);
            snsRewardIcon.SetActive(!Singleton<PlayDataManager>.Instance.UserData.hasLinkedToFacebook);
        }

        signSns.SetConnected(bChannelConnect);

        // Enabling the collider and cancelling the pending unlock here ends early any lock started
        // by OnNotify_FaceBook or SnsConnect.
        boxColliderSnsConnect.enabled = true;

        if(IsInvoking("UnlockConnectButton"))
        {
            CancelInvoke("UnlockConnectButton");
        }
    }

    /// <summary>
    /// VALRARIX 연결 버튼 초기화/갱신
    /// </summary>
    public void UpdateVALRARIXLgoin()
    {
        // Only the sign button for the running platform stays active. In the editor neither is
        // active, so neither SetConnected call runs.
        signAOS.gameObject.SetActive(ProjectA.Util.IsPlatform_Andriod());
        signIOS.gameObject.SetActive(ProjectA.Util.IsPlatform_IOS());

        // Counts as connected only when both the VALRARIX login and the game's account mapping
        // succeeded.
        bool isConnect = Benzene.Instance.IsValrarixLogin && Singleton<PlayDataManager>.Instance.sucessVALRARIXMapping;

        // The label text ID depends on the connection state, with a separate pair of IDs on iOS.
        int labelId = isConnect ? 3132 : 3131;
        if(ProjectA.Util.IsPlatform_IOS())
        {
            labelId = isConnect ? 3104 : 3105;
        }

        if (signAOS.gameObject.activeSelf)
            signAOS.SetConnected(isConnect);

        if (signIOS.gameObject.activeSelf)
            signIOS.SetConnected(isConnect);

        labelVALRARIX_Connect.text = Singleton<GameDataManager>.Instance.textDataHandler.GetText(labelId);
    }

    public void OnNotify_VALRARIX()
    {
        // Does nothing in the editor or on iOS. Otherwise: if not logged in, it starts the login;
        // if logged in but unmapped and a login response exists, it opens the account switch UI;
        // in any other case it logs out.
        if (ProjectA.Util.IsPlatform_Editor() || ProjectA.Util.IsPlatform_IOS())
            return;

        /// 연동이 되어 있지 않은 경우
        if (!Benzene.Instance.IsValrarixLogin)
        {
            /// 로그인 유도
            Singleton<BenzeneManager>.Instance.StartValrarixLogin(new BenzeneCallBack.ValrarixLoginCallback());
        }
        else if (!Singleton<PlayDataManager>.Instance.sucessVALRARIXMapping && Singleton<NetDataManager>.Instance.Login.valrarixLoginRes != null)
        {
            Singleton<UIManager>.Instance.CreateSwitchAccount();
        }
        else // 로그인이 되어 있는 경우
        {
            Benzene.Instance.Logout(new BenzeneCallBack.BenzeneLogoutCallBack());
        }
    }

    public void OnNotify_FaceBook()
    {
        // When already connected, a confirm box asks first. Its OK calls
        // OnNotify_SNS_DisConnectOK, and cancel calls the empty OnNotify_SNS_DisConnectCancel.
        if (Singleton<BenzeneManager>.Instance.IsBenzeneFaceBookConnected())
        {
            string text = Singleton<GameDataManager>.Instance.textDataHandler.GetText(3116);
            Singleton<UIManager>.Instance.MessageBox(text, gameObject, "OnNotify_SNS_DisConnectOK", "OnNotify_SNS_DisConnectCancel", false);
        }
        else
        {
            /// 페이스북 보상
			if(Singleton<PlayDataManager>.Instance.UserData.hasLinkedToFacebook)
			{
                Singleton<BenzeneManager>.Instance.BenzeneFaceBookSnsConnect();

                ChangeColor(spriteSnsBG, colorSnsBG.colorDisable);


            }
            else
            {
                UI_MessageBox msgBox = Singleton<UIManager>.Instance.CreateUI<UI_MessageBox>("RewardMessageBox", false, false);
                msgBox.Init(Singleton<GameDataManager>.Instance.textDataHandler.GetText(14015), gameObject, "SnsConnect", string.Empty, false);
                msgBox.Show();
            }

            // Both branches lock the button and unlock it after one second unless UpdateSns runs
            // first.
            boxColliderSnsConnect.enabled = false;
            CancelInvoke("UnlockConnectButton");
            Invoke("UnlockConnectButton", 1);
        }
    }

    public void OnNotify_SNS_DisConnectOK()
    {
        Singleton<BenzeneManager>.Instance.BenzeneFaceBookSnsDisConnect();
    }

    void SnsConnect(UI_MessageBox msgBox)
    {
        // When not connected, this calls the disconnect before starting a new SnsConnect. When
        // connected, it only requests the friend list.
        if (!Singleton<BenzeneManager>.Instance.IsBenzeneFaceBookConnected())
        {
            Singleton<BenzeneManager>.Instance.BenzeneFaceBookSnsDisConnect();

            Singleton<SnsConnectManager>.Instance.SnsConnect(null);
        }
        else
        {
            Singleton<SnsConnectManager>.Instance.ReqFriendList();
        }

        ChangeColor(spriteSnsBG, colorSnsBG.colorDisable);
        boxColliderSnsConnect.enabled = false;

        CancelInvoke("UnlockConnectButton");
        // Locks for five seconds, longer than the one second used in OnNotify_FaceBook.
        Invoke("UnlockConnectButton", 5f);
    }

    public void OnNotify_SNS_DisConnectCancel()
    {
    }

    // CS센터 연결
	public void OnNotify_ServiceCenter()
    {
        ShowWebPage("qna");
    }

    public void OnNotify_DeviceLink()
    {
        // In the editor this always opens the device link screen. Elsewhere it opens only after
        // VALRARIX login; otherwise a platform-specific message is shown.
        if (!Benzene.Instance.IsValrarixLogin &&
            !ProjectA.Util.IsPlatform_Editor())
        {
            if (ProjectA.Util.IsPlatform_Andriod())
                Singleton<UIManager>.Instance.MessageBox(Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage(41), false);
            else if (ProjectA.Util.IsPlatform_IOS())
                Singleton<UIManager>.Instance.MessageBox(Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage(42), false);
            else
                Singleton<UIManager>.Instance.MessageBox("Error: Conneted VALRARIX Login", false);
        }
        else
            Singleton<UIManager>.Instance.CreateUI<UI_DeviceLink>("DeviceLink", false);
    }

    public void OnNotify_Coupon()
    {
        Singleton<UIManager>.Instance.CreateUI("Coupon", false);
    }

    // Forums 버튼
    public void OnNotify_Forums()
    {
        Benzene.Instance.NaverPlugHome();
    }

    // 언어 변경
	public void OnNotify_Language()
    {
        // Prevents a second language selection UI from opening while one is already open.
        if (null != Singleton<UIManager>.Instance.GetUI<UI_SelectLanguage>())
            return;

		Singleton<UIManager>.Instance.CreateUI<UI_SelectLanguage>("SelectLanguage", true);
	}

	// 서비스 약관
	public void OnNotify_Terms()
	{
        Benzene.Instance.ShowWebPage(Benzene.TermsPageUrl, Singleton<LocalizeManager>.Instance.GetLanguageCode());
	}
    
    // 크래딧
    public void OnNotify_Credit()
    {
        // Choosing yes hides the box, stops the background music and loads the credit scene.
        // Choosing no only hides the box.
        Singleton<UIManager>.Instance.MessageBox(Singleton<GameDataManager>.Instance.textDataHandler.GetText(164), gameObject, "OnCreditYes", "OnCreditNo");
    }

    public void OnCreditYes(UI_MessageBox msgBox)
    {
        if (null != msgBox)
            msgBox.Hide();

        Singleton<SoundManager>.Instance.StopBGM();
        Singleton<SceneManager>.Instance.LoadSceneByName(Singleton<SceneManager>.Instance.settingVariable.creditSceneName);
    }

    public void OnCreditNo(UI_MessageBox msgBox)
    {
        if (null != msgBox)
            msgBox.Hide();
    }

    public void UpdateCouponState()
    {
        // Any platform other than Android hides the iOS list.
        HideObjects(ProjectA.Util.IsPlatform_Andriod() ? hideList_AOS : hideList_IOS);

        gridButtons.Reposition();

        // After repositioning, the credit transform is placed below the last button, so hidden
        // buttons leave no gap above it. For example, a last button at y -200 with an offset of
        // -87 puts the credits at -287.
        Transform trans = gridButtons.cacheList.Last();
        if (null != trans)
        {
            var pos = transform.InverseTransformVector(trans.position);
            transCredit.SetLocalY(pos.y + offset);
        }
    }

    public void HideObjects(List<GameObject> transList)
    {
        for (int i = 0; i < transList.Count; i++)
        {
            // Null entries in the list are skipped.
            if (null == transList[i])
                continue;

            transList[i].SetActive(false);
        }
    }

    /// <summary>
    /// 인터넷주소 보여주기
    /// </summary>
    public void ShowWebPage(string urlName)
    {
        string destUrl = Benzene.Instance.GetConfigData(urlName);
        // A missing or empty config URL leaves the page unopened and shows no message.
        if (string.IsNullOrEmpty(destUrl))
            return;

        Benzene.Instance.ShowWebPage(destUrl, Singleton<LocalizeManager>.Instance.GetLanguageCode());
    }

    public void ChangeColor(UISprite target, Color to)
    {
        // Tweens to the color over 0.2 seconds instead of setting it at once.
        TweenColor.Begin(target.gameObject, 0.2f, to);
    }

    void SnsConnected()
    {
        snsRewardIcon.SetActive(false);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // The listener is removed only when the manager still exists.
        if (Singleton<SnsConnectManager>.IsExistInstance())
        {
            Singleton<SnsConnectManager>.Instance.OnConnectedListner -= SnsConnected;
        }
        // Cancels any pending unlock so it cannot fire after destruction.
        CancelInvoke("UnlockConnectButton");
    }
}
