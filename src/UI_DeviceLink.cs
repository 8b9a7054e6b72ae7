/*
 * Runs a device link flow in steps, with one context panel visible at a time. ChangeContext moves
 * between DeviceLinkStep values: it stops the expiry countdown, hides the message panel, swaps the
 * active panel, and sets removeNoFixedUIWhenABB and the back button for the new step. The original
 * device can request a generated code from Benzene, and ReciveGenCode counts down its expiry. The
 * new device sends a typed code, SucessCode shows the confirm step, and the final link request is
 * sent from there. OpenMessage covers the current panel until OnNotify_MessageClose.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UI_DeviceLink : UIBase 
{
    /// <summary>
    /// RequectCode shows a generated code, RegisterCode takes one typed in, and None is only the
    /// state before the first ChangeContext.
    /// </summary>
    public enum DeviceLinkStep
    {
        None,
        Menu,
        DeviceSelect,
        RequectCode,
        RegisterCode,
		DeviceLinkConfirm,
    }

    public GameObject objLinkMenu;
    public GameObject objDeviceSelect;
    public GameObject objRequestGenCode;
    public GameObject objRegisterCode;
    public GameObject objDeviceLinkConfirm;
    public GameObject objMessage;
    public GameObject objBackButton;


    public UILabel  labelGenCode;
    public UILabel  labelCodeExpireTime;
    public UILabel  labelInputCode;
    public UILabel  labelCaption;
    public UILabel  labelMessage;
    public UILabel  labelPlayerInfo;
	
	private GameObject _currentContext;
    
	/// <summary>
	/// An absolute deadline on the Time.realtimeSinceStartup clock, not a duration.
	/// </summary>
	private float _codeExpireTime;

    /// <summary>
    /// The last code typed in through OnNotify_CheckCode, reused by OnNotify_DeviceLinkConfirm for
    /// the final request.
    /// </summary>
    private string _code;
	
	private DeviceLinkStep _step = DeviceLinkStep.None;
	
	void Awake()
	{
        ChangeContext (DeviceLinkStep.Menu);
	}

    public void ChangeContext(DeviceLinkStep newStep)
    {
        // The countdown stops on every call, even for an unchanged step, so any step change ends
        // the old timer.
        if(_updateExpireTimeCoroutine != null)
        {
            StopCoroutine(_updateExpireTimeCoroutine);
            _updateExpireTimeCoroutine = null;
        }
        objMessage.SetActive(false);
        
        
        // A repeat request for the current step only stops the timer and hides the message panel.
        if (_step == newStep)
            return;
        
        _step = newStep;

		// The flag is true only at Menu or None, and OpenMessage forces it to false while a
		// message is shown.
		removeNoFixedUIWhenABB			= (_step == DeviceLinkStep.Menu || DeviceLinkStep.None == _step); 

        if (null != _currentContext)
            _currentContext.SetActive(false);

        _currentContext = FindContext(_step);
        _currentContext.SetActive(true);

		// The back button is hidden whenever the menu panel is shown, which includes None, since
		// FindContext maps it to the menu.
		bool      isMenu    = _currentContext == objLinkMenu;
        objBackButton.SetActive(!isMenu);        
    }
    
    public void OpenMessage(int localizeID_caption, int localizeID_message)
    {
		removeNoFixedUIWhenABB	= false;			
        // The step is left unchanged, so OnNotify_MessageClose can show the same panel again and
        // restore the flag for that step.
        _currentContext.SetActive(false);
        objMessage.SetActive(true);
        labelCaption.text = Singleton<GameDataManager>.Instance.textDataHandler.GetText (localizeID_caption);
        labelMessage.text = Singleton<GameDataManager>.Instance.textDataHandler.GetText (localizeID_message);
    }

    public void SucessCode(cGC_DEVICELINK_CHECKCODE_RES packetData)
    {
        ChangeContext (DeviceLinkStep.DeviceLinkConfirm);
        labelPlayerInfo.text = string.Format ("{0}", packetData.playerName);
    }

    public void ReciveGenCode (string code, float time)
    {
        _codeExpireTime = time;
        ChangeContext (DeviceLinkStep.RequectCode);
        
        // The remaining seconds are truncated by the long cast, so a deadline 125.7 seconds away
        // gives 125, which TimeParser splits for text 128.
        float leftTime                  = _codeExpireTime - Time.realtimeSinceStartup;
        TimeParser.calc_sec             = (long)(leftTime);

        labelGenCode.text               = string.IsNullOrEmpty(code) ? "Empty Code" : code;
        labelCodeExpireTime.text        = Singleton<GameDataManager>.Instance.textDataHandler.GetText (128, TimeParser.mins, TimeParser.secs);

		if(_updateExpireTimeCoroutine != null)
        {
            StopCoroutine(_updateExpireTimeCoroutine);            
		}	
		
		_updateExpireTimeCoroutine = UpdateExpireTime();	
        StartCoroutine(_updateExpireTimeCoroutine);
    }
    
    private IEnumerator _updateExpireTimeCoroutine = null;
    public IEnumerator UpdateExpireTime()
    {
        // Refreshes once per second until the remaining time reaches zero or below, then shows
        // message 70 and ends.
        while(true)
        {
            float remainTime                = ProjectA.Util.MinusToZero (_codeExpireTime - Time.realtimeSinceStartup);
            TimeParser.calc_sec             = (long)(remainTime);
            labelCodeExpireTime.text        = Singleton<GameDataManager>.Instance.textDataHandler.GetText (128, TimeParser.mins, TimeParser.secs);

            if(remainTime <= 0)
            {                
                labelCodeExpireTime.text    = Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage (70);
                yield break;
            }

            yield return new WaitForSeconds (1f);
        }
    }
    
    
    /// <summary>
    /// Every step except None has its own panel, and None or any unlisted value falls back to the
    /// menu.
    /// </summary>
    public GameObject FindContext(DeviceLinkStep step)
    {
        switch(step)
        {
            case DeviceLinkStep.Menu:               return objLinkMenu;
            case DeviceLinkStep.DeviceSelect:       return objDeviceSelect;
            case DeviceLinkStep.RequectCode:        return objRequestGenCode;
            case DeviceLinkStep.RegisterCode:       return objRegisterCode;
			case DeviceLinkStep.DeviceLinkConfirm:	return objDeviceLinkConfirm;
        }

        return objLinkMenu;
    }
    
	public void OnNotify_OrgDevice()
    {
        ChangeContext (DeviceLinkStep.DeviceSelect);
    }

    public void OnNotify_NewDevice()
    {
        ChangeContext (DeviceLinkStep.RegisterCode);
    }
	
    public void OnNotify_DeviceAndroid()
    {
        // Choosing the current platform's device, or running in the editor, shows an information
        // message. Choosing the other platform requests a code through Benzene, and a waiting UI
        // is created only if none is open.
        if(ProjectA.Util.IsPlatform_Editor() || ProjectA.Util.IsPlatform_Andriod())
        {
			OpenMessage (132, 133);
        }
        else 
        {
            if(Singleton<UIManager>.Instance.GetUI<UI_PacketWaiting>("PacketWaiting") == null)
                Singleton<UIManager>.Instance.CreateUI<UI_PacketWaiting>("PacketWaiting", true, true, null, true);
			Benzene.Instance.RequestGenCode(new BenzeneCallBack.BenzeneRequestGenCodeCallBack());
        }
    }
    
    public void OnNotify_DeviceApple()
    {        
        // Mirrors OnNotify_DeviceAndroid for iOS, using messages 134 and 135.
        if(ProjectA.Util.IsPlatform_Editor() || ProjectA.Util.IsPlatform_IOS())
        {
			OpenMessage (134, 135);
        }
        else 
        {
            if(Singleton<UIManager>.Instance.GetUI<UI_PacketWaiting>("PacketWaiting") == null)
                Singleton<UIManager>.Instance.CreateUI<UI_PacketWaiting>("PacketWaiting", true, true, null, true);
			Benzene.Instance.RequestGenCode(new BenzeneCallBack.BenzeneRequestGenCodeCallBack());
        }
    }
	
    public void OnNotify_GoBack()
    {
        // DeviceSelect and RegisterCode go back to Menu, RequectCode returns to DeviceSelect,
        // DeviceLinkConfirm returns to RegisterCode, and Menu and None stay put.
        switch(_step)
        {
            case DeviceLinkStep.None:                   break;
            case DeviceLinkStep.Menu:                   break;
            case DeviceLinkStep.DeviceSelect:           ChangeContext(DeviceLinkStep.Menu);             break;
            case DeviceLinkStep.RequectCode:            ChangeContext(DeviceLinkStep.DeviceSelect);     break;
            case DeviceLinkStep.RegisterCode:           ChangeContext(DeviceLinkStep.Menu);             break;
            case DeviceLinkStep.DeviceLinkConfirm:      ChangeContext(DeviceLinkStep.RegisterCode);     break;
        }
    }

    public void OnNotify_CheckCode()
    {
        _code = labelInputCode.text;

        // Empty codes and codes with special characters are rejected with message 47 before
        // anything is sent.
        if(string.IsNullOrEmpty(_code) || ProjectA.Util.CheckingSpecialText(_code))       
        {
			Singleton<UIManager>.Instance.MessageBox (Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage(47), false);
            return;
        }

        cCG_DEVICELINK_CHECKCODE_REQ packetData     = new cCG_DEVICELINK_CHECKCODE_REQ ();
        packetData.authType2                        = (sbyte)Benzene.Instance.AuthType;
        packetData.authToken2                       = Benzene.Instance.AuthToken;
        packetData.code                             = _code;

        Singleton<NetManager>.Instance.SendPacket(ePacketOpcode.CG_DEVICELINK_CHECKCODE_REQ, 
               ePacketOpcode.GC_DEVICELINK_CHECKCODE_RES, packetData, true);
    }

    public void OnNotify_MessageClose()
    {
        _currentContext.SetActive(true);
        objMessage.SetActive(false);
		removeNoFixedUIWhenABB		= (_step == DeviceLinkStep.Menu || DeviceLinkStep.None == _step); 
    }
    
    public void OnNotify_DeviceLinkConfirm()
    {
        if(string.IsNullOrEmpty(_code))        
        {
			Singleton<UIManager>.Instance.MessageBox (Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage(47), false);
            return;
        }
        
        cCG_DEVICELINK_END_REQ packetData     = new cCG_DEVICELINK_END_REQ ();
        packetData.userIdx                    = Singleton<PlayDataManager>.Instance.UserData.userIdx;
        packetData.authType2                  = (sbyte)Benzene.Instance.AuthType;
        packetData.authToken2                 = Benzene.Instance.AuthToken;
        packetData.code                       = _code;

        Singleton<NetManager>.Instance.SendPacket(ePacketOpcode.CG_DEVICELINK_END_REQ, 
               ePacketOpcode.GC_DEVICELINK_END_RES, packetData, false);
    }
	
    public void OnNotify_DeviceLinkCancel()
    {
        OnNotify_GoBack ();
    }
	
    public void OnNotify_Close()
    {
        Singleton<UIManager>.Instance.DestroyUI("DeviceLink");
    }
	
    public override bool AndroidBackButton()
    {
        // An open message closes first, Menu closes the whole UI, and any other step steps back.
        // The press is always reported as handled.
        if(objMessage.gameObject.activeSelf)            OnNotify_MessageClose ();
        else if(_step == DeviceLinkStep.Menu)           OnNotify_Close ();
        else                                            OnNotify_GoBack ();

        return true;
    }


}
