/*
 * Nickname sign-up window: the player types a name, OnOk validates it and opens a confirmation
 * panel, and OnConfirm hands the name to OnCloseEventListener for the actual request. The outcome
 * comes back through OnNameExistsAlready, which reopens the input, or OnSignUpSuccess, which locks
 * the create button. The sent flag and the confirmation panel's visibility together block a second
 * submit until ReleaseSent runs two seconds after confirming. On appear the panel fades in and the
 * mobile keyboard opens once the fade completes.
 */
using UnityEngine;

public class UI_SignUp : UIBase
{
    private const int InputNameTextId = 31070;
    private const int TouchToInputTextId = 318;
    private const int MinNameLettterCountTextId = 31329;
    private const int MaxNameLettterCountTextId = 31330;

    public UIInput inputAccount;
    public GameObject nicknameConfirmObject;

    public UILabel labelNicknameConfirm;
    public UIButton buttonCreate;
    public UIButton buttonNicknameConfirm;
    public UIButton buttonNicknameCancel;
    public UISprite spriteBackPtn1;
    public UISprite spriteBackPtn2;

    public delegate void CloseEvent(string playerName);
    public CloseEvent OnCloseEventListener;

    bool _signUpSuccessed = false;

    public override void Awake()
    {
        UI_Connecting uiConnecting = Singleton<UIManager>.Instance.GetUI<UI_Connecting>("Connecting");
        if (uiConnecting != null)
        {
            uiConnecting.FadeIn();
        }

        // Fades the panel from 0 to 1 and then calls AppearComplete, which opens the keyboard.
        Singleton<UIAlphaProcessor>.Instance.AddUI(GetComponent<UIPanel>(), 0.0f, 1.0f, 0.5f, AppearComplete);
        // Create stays disabled until UserNameChanged sees non-empty label text.
        buttonCreate.isEnabled = false;
        
        EventDelegate.Add(inputAccount.onChange, UserNameChanged);
    }

    bool sent = false;
    public void OnOk()
    {
		// Ignored while the confirmation is showing or a confirmed name is still being sent.
		if( nicknameConfirmObject.activeSelf ) { return; }
		if( sent ) { return; }

        // 닉네임 검증.
        string name = inputAccount.value;
        if (string.IsNullOrEmpty(name) == true)
        {
            Singleton<UIManager>.Instance.MessageBox(Singleton<GameDataManager>.Instance.textDataHandler.GetText(InputNameTextId), false);
            return;
        }
        // Length checks use name.Length; if the minimum were 2, a one-character name fails because
        // 2 > 1, while names of exactly the minimum or maximum length pass.
        if (Singleton<GameDataManager>.Instance.GameConstant.constantData.Player.MinNicknameLetterCount > name.Length)
        {
            Singleton<UIManager>.Instance.MessageBox(Singleton<GameDataManager>.Instance.textDataHandler.GetText(MinNameLettterCountTextId), false);
            return;
        }
        if (Singleton<GameDataManager>.Instance.GameConstant.constantData.Player.MaxNicknameLetterCount < name.Length)
        {
            Singleton<UIManager>.Instance.MessageBox(Singleton<GameDataManager>.Instance.textDataHandler.GetText(MaxNameLettterCountTextId), false);
            return;
        }
        // A name equal to the localized touch-to-input text is treated the same as an empty one.
        if (name.Equals(Singleton<GameDataManager>.Instance.textDataHandler.GetText(TouchToInputTextId)) == true)
        {
            Singleton<UIManager>.Instance.MessageBox(Singleton<GameDataManager>.Instance.textDataHandler.GetText(InputNameTextId), false);
            return;
        }
        if(ProjectA.Util.CheckingSpecialText(name) == true)
        {
            Singleton<UIManager>.Instance.MessageBox(Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage(54), false);
            return;
        }

        string confirmMsg = inputAccount.value;
        // The confirm label's own text id supplies the format string and the typed name fills it.
        labelNicknameConfirm.text = string.Format(Singleton<GameDataManager>.Instance.textDataHandler.GetText(labelNicknameConfirm.GetTextId()), confirmMsg);
        nicknameConfirmObject.SetActive(true);
        buttonNicknameConfirm.isEnabled = true;
        buttonNicknameCancel.isEnabled = true;
        // The input widgets stay hidden while the confirmation panel is up and return through
        // ShowInputAccout on cancel or a taken name.
        HideInputAccout();
    }

    void AppearComplete(UIRect ui, float alpha)
    {
        inputAccount.OpenMobileKeyboard();
    }

    public void UserNameChanged()
    {
        // Create is enabled exactly when the label text is non-empty; with text the alpha tween
        // stops and the label is pinned at full alpha, and once cleared the tween runs again.
        buttonCreate.isEnabled = !string.IsNullOrEmpty(inputAccount.label.text);

        if (true == buttonCreate.isEnabled)
        {
            TweenAlpha tweenAlpah = this.inputAccount.GetComponent<TweenAlpha>();
            if (null != tweenAlpah)
            {
                tweenAlpah.enabled = false;
                this.inputAccount.label.alpha = 1;
            }
        }
        else
        {
            TweenAlpha tweenAlpah = this.inputAccount.GetComponent<TweenAlpha>();
            if (null != tweenAlpah)
            {
                tweenAlpah.enabled = true;
            }
        }
    }

    void ReleaseSent()
    {
        this.sent = false;
		nicknameConfirmObject.SetActive(false);
    }

    public void OnConfirm()
    {
        if (OnCloseEventListener != null)
        {
            OnCloseEventListener(inputAccount.value);
        }

        // Blocks OnOk for two seconds; ReleaseSent then also closes the confirmation panel.
        sent = true;
        Invoke("ReleaseSent", 2.0f);

        // Disabling both buttons keeps a second confirm or a cancel from firing while the name is
        // being sent.
        buttonNicknameConfirm.isEnabled = false;
        buttonNicknameCancel.isEnabled = false;
    }

    public void OnCancel()
    {
        nicknameConfirmObject.SetActive(false);
        ShowInputAccout();
    }

    public void OnNameExistsAlready()
    {
        nicknameConfirmObject.SetActive(false);
        ShowInputAccout();
    }

    public void OnSignUpSuccess()
    {
        _signUpSuccessed = true;
        this.buttonCreate.isEnabled = false;
        nicknameConfirmObject.SetActive(false);
    }



    public void HideInputAccout()
    {
        inputAccount.gameObject.SetActive(false);
        buttonCreate.gameObject.SetActive(false);
        spriteBackPtn1.gameObject.SetActive(false);
        spriteBackPtn2.gameObject.SetActive(false);
    }

    public void ShowInputAccout()
    {
        inputAccount.gameObject.SetActive(true);
        buttonCreate.gameObject.SetActive(true);
        spriteBackPtn1.gameObject.SetActive(true);
        spriteBackPtn2.gameObject.SetActive(true);
        inputAccount.OpenMobileKeyboard();
    }


    /// <summary>
    /// Returns true when the back press closed the confirmation panel, and false when this window
    /// did not handle it.
    /// </summary>
    public override bool AndroidBackButton()
    {
        if (nicknameConfirmObject.activeSelf)
        {
            OnCancel();
            return true;
        }

        return false;
    }
}
