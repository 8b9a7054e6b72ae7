using UnityEngine;

/// <summary>
/// A friend row in a scroll-request list. SetData fills the name, row colors and cooldown state,
/// then loads the portrait from a shared cache. Toggle changes are passed to
/// OnChangeToggleValueListener along with the friend.
/// </summary>
public class UIRequestScrollSlot : UIBase
{
    public int interval;
    public UITexture texturePortrait;
    public GameObject DeactiveCover = null;
    public UILabel labelFriendName = null;
    public UILabel labelLevel = null;
    public UIToggle toggleCheck = null;
    public UISprite spriteBG = null;
    public UISprite spriteLeftBG = null;
    public UISprite spriteCheckBg = null;
    public string spriteCheckActiveName;
    public string spriteCheckDeactiveName;
    public cFacebookFriendInfo facebookFriendInfo = null;

    private PortraitCacheData _cacheData = null;
    private Texture2D _coverTexture = null;

    public System.Action<cFacebookFriendInfo, bool> OnChangeToggleValueListener;

    public void SetData(int index, cFacebookFriendInfo info)
    {
        gameObject.SetActive(true);
        this.texturePortrait.gameObject.SetActive(true);
        this.labelFriendName.text = info.nickname;
        this.facebookFriendInfo = info;

        this.spriteBG.color = UIConfig_List.GetBgColor(index);
        this.spriteLeftBG.color = UIConfig_List.GetLeftBgColor(index);
        if (info.remainingSecsForRequestingScroll != 0) 
        {
            // The remaining cooldown is the server's seconds minus the time since the friend list
            // was received, floored at 0; for example, 300 − 120 = 180 leaves the toggle disabled.
            int remainingSecsForRequestingScroll = Mathf.Max(0, info.remainingSecsForRequestingScroll - (int)(Time.realtimeSinceStartup - Singleton<NetDataManager>.Instance.Friend.lastFbFriendListReceivedTime));
            if (remainingSecsForRequestingScroll == 0) EnableToggle();
            else DisableToggle();
        }
        else EnableToggle();

        LoadPortrait();
    }
    public void SetSelect(bool selected)
    {
        // Setting instantTween around the change makes the checkmark switch without animating.
        toggleCheck.instantTween = true;
        toggleCheck.value = selected;
        toggleCheck.instantTween = false;
    }

    private void LoadPortrait()
    {
        // Unsubscribes from the previous friend's cache entry, so a reused row does not receive a
        // portrait that arrives late.
        if (_cacheData != null)
        {
            _cacheData.onLoadingComplete -= OnPortraitLoaded;
        }

        // A hero portrait is shown first and is then replaced by the cached texture or cleared.
        texturePortrait.mainTexture = CastleDefenseUtil.LoadHeroPortrait(facebookFriendInfo.userPortraitGuid);

        _cacheData = Singleton<NetDataManager>.Instance.AddPortrait(facebookFriendInfo.userIdx, facebookFriendInfo.profilePicture, false);
        
        if(_cacheData == null) {
            texturePortrait.mainTexture = null;
            return;
        }

        if (null != _cacheData.texture)
        {
            texturePortrait.mainTexture = _cacheData.texture;
        }
        else
        {
            // Removing the handler before adding it keeps repeated loads from subscribing twice.
            _cacheData.onLoadingComplete -= OnPortraitLoaded;
            _cacheData.onLoadingComplete += OnPortraitLoaded;
        }
    }
    private void OnPortraitLoaded(PortraitCacheData cacheData)
    {
        if (cacheData == null)
            return;
        
        texturePortrait.mainTexture = cacheData.texture;
        if (null != texturePortrait.mainTexture)
        {
            texturePortrait.gameObject.SetActive(true);
        }

        // The handler removes itself after one delivery.
        cacheData.onLoadingComplete -= OnPortraitLoaded;
    }

    public void EnableToggle()
    {
        // The DeactiveCover overlay shows while the toggle's collider is off.
        toggleCheck.isColliderEnabled = true;
        DeactiveCover.SetActive(false);
    }

    public void DisableToggle()
    {
        toggleCheck.isColliderEnabled = false;
        DeactiveCover.SetActive(true);
    }

    public void OnChangeToggleValue(bool toggle)
    {
        if (OnChangeToggleValueListener != null)
        {
            // Sends the toggle's current value rather than the event argument.
            OnChangeToggleValueListener.Invoke(facebookFriendInfo, toggleCheck.value);
        }
    }
}
