/*
 * Common base for shop pages shown through UIManager's shop stack. It toggles between a close and
 * a back button depending on stack depth and closes the page through DestroyCurrentShop. It also
 * shows or hides a main backdrop depending on the game mode and whether a main shop exists.
 */
using UnityEngine;
using ProjectA;

public abstract class UI_SubShopBase : UIBase {

    /// <summary>
    /// Set by the subclass constructor, for example EShopType.Scroll for the support-item page.
    /// </summary>
    private EShopType _shopType = EShopType.Gold;

    public GameObject _buttonClose;
    public GameObject _buttonBack;

    public GameObject _MainBack;


    /////////////////////////////////////////////
    protected UI_SubShopBase(EShopType shopType)
    {
        _shopType = shopType;
    }

    public void UpdateCloseButtonState()
    {
        // With one shop or none on the stack only close is shown, otherwise only back; nothing
        // changes unless both buttons are assigned.
        bool isMainShop = (Singleton<UIManager>.Instance).ShopUIStackCount <= 1;
        if (_buttonClose != null && _buttonBack != null)
        {
            _buttonClose.SetActive(isMainShop);
            _buttonBack.SetActive(!isMainShop);
        }
    }

    /// <summary>
    /// Shows the close button and hides back regardless of stack depth.
    /// </summary>
    public void SetQuickShop()
    {
        if (_buttonClose != null && _buttonBack != null)
        {
            _buttonClose.SetActive(true);
            _buttonBack.SetActive(false);
        }
    }

    public void OnClickClose()
    {
        Singleton<UIManager>.Instance.DestroyCurrentShop(true);
    }

    public void OnClickBack()
    {
        Singleton<UIManager>.Instance.DestroyCurrentShop(false);
    }

    /// <summary>
    /// Removes the page the same way as the back button and returns true.
    /// </summary>
    public override bool AndroidBackButton()
    {
        Singleton<UIManager>.Instance.DestroyCurrentShop(false);

        return true;
    }

    public virtual void UpdateMainBack()
    {
        if (_MainBack == null)
            return;
        
        // In Stage, Bonus and SCN_Battle modes the backdrop is hidden; in other modes it shows
        // only when no main shop exists.
        if (Singleton<GameFramework>.Instance.GetGameModeType() == GameModeType.Stage ||
            Singleton<GameFramework>.Instance.GetGameModeType() == GameModeType.Bonus ||
            Singleton<GameFramework>.Instance.GetGameModeType() == GameModeType.SCN_Battle)
        {
            _MainBack.SetActive(false);
        }
        else
        {
            _MainBack.SetActive(!(Singleton<UIManager>.Instance).ExistMainShop());
        }
    }
}
