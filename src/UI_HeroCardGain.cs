/*
 * Shows the "new hero obtained" popup: a single race-specific hero card, or a group card built
 * from exactly three units. Each Initialize overload creates its card through UIManager and places
 * it with the hero card camera. It then schedules two timed callbacks by method name: one shows
 * the matching message object, and the other allows the player's click to close. OnClick and the
 * back button close the card UI recorded in _cardName and this "HeroCardGain" UI together.
 */
using UnityEngine;

public class UI_HeroCardGain : UIBase
{
    /// <summary>
    /// UI name for the group card. The three-unit Initialize uses it to create the card and stores
    /// it in _cardName so the close paths can destroy it.
    /// </summary>
    const string _heroFirst = "HeroFirstObtain";
    bool _init = false;

    GameObject _gainObject = null;
    string _cardName = null;

    [SerializeField]
    private GameObject _groupMessage = null;

    [SerializeField]
    private GameObject _soloMessage = null;

    /// <summary>
    /// Card height used to place the solo card vertically, measured against a 1280 reference. See
    /// the placement step in Initialize.
    /// </summary>
    [SerializeField]
    int _soloCardHeight = 430;

    [SerializeField]
    int _soloMessageHeight = 764;

    [SerializeField]
    int _groupCardHeight = 430;

    [SerializeField]
    int _groupMessageHeight = 974;

    [SerializeField]
    private float _messageCreateTime = 0f;

    [SerializeField]
    private float _showLevelDelay = 2f;

    [SerializeField]
    private GameObject _SoloEffect;

    [SerializeField]
    private float _soloCardDistFromCamera = 0f;

    [SerializeField]
    private float _groupCardDistFromCamera = 0f;

    [SerializeField]
    private float _onInputTime = 3f;

    /// <summary>
    /// Stays false until the OnInput callback fires, so OnClick does nothing for the first
    /// _onInputTime seconds.
    /// </summary>
    bool _onInput = false;

    /// <summary>
    /// Solo path: looks up the unit definition, resolves its race to choose the card UI name, and
    /// builds that card at level 1 with the obtain animation.
    /// </summary>
    public void Initialize(int charID)
    {
        if (_init) return;

        var data = Singleton<GameDataManager>.Instance.DefUnitDataHandler.GetData(charID);

        UIPanel parentPanel = this.GetComponent<UIPanel>();

        var race = DefRaceType.MILITIA;
        // If the race cannot be resolved, the method returns before anything is created, so no
        // card appears and no timers start.
        bool getRaceSuccess = Singleton<CastleDefenseManager>.Instance.GetDefUnitRace(data, ref race);
        if(!getRaceSuccess)
        {
            return;
        }

        var cardName = Singleton<CastleDefenseManager>.Instance.GetHeroCardUIName(race);

        var currentCard = Singleton<UIManager>.Instance.CreateUI<UI_HeroCard>(cardName, false, true);
        currentCard.useDisable = false;
        currentCard.SetScale();
        // Puts the card on the solo effect's layer so both are drawn by the same camera.
        currentCard.SetLayer(_SoloEffect.layer);
        currentCard.Init(data, 1, null);
        currentCard.ShowLevelDelay = _showLevelDelay;
        currentCard.ObtainCard();


        //카드 위치 조정
        var placement = (1280f - _soloCardHeight) / 1280f;
        var cardcamera = Singleton<UIManager>.Instance.heroCardCamera;
        // Screen x is the centre, and screen y is a fraction of screen height from the bottom.
        // With the default 430, placement is (1280-430)/1280 ≈ 0.664, so the card sits at about
        // two thirds of the way up. The z value is the distance from the camera in world units.
        var pos = cardcamera.ScreenToWorldPoint(new Vector3(Screen.width * 0.5f, Screen.height * placement, _soloCardDistFromCamera));
        currentCard.transform.position = pos;

        // Moves the prebuilt effect under the card and resets its local transform, so it follows
        // the card's position and scale.
        _SoloEffect.transform.parent = currentCard.EffectParentTransform;
        _SoloEffect.transform.localPosition = Vector3.zero;
        _SoloEffect.transform.localRotation = Quaternion.identity;
        _SoloEffect.transform.localScale = Vector3.one;
        _SoloEffect.gameObject.SetActive(true);

        _cardName = cardName;
        _onInput = false;
        // Invoke looks these methods up by their string names, so renaming activeSoloMessage or
        // OnInput would silently stop them from running.
        Invoke("activeSoloMessage", _messageCreateTime);
        Invoke("OnInput", _onInputTime);
        
    }


    public void Initialize(int[] arrayCharID)
    {
        if(_init)
            return;

        // Any count other than three returns without creating anything.
        if(arrayCharID == null || arrayCharID.Length != 3 )
            return;

        DefUnitData[] dataArr = new DefUnitData[3];
        for(int i = 0 ; i < 3; ++i) {
            dataArr[i] = Singleton<GameDataManager>.Instance.DefUnitDataHandler.GetData(arrayCharID[i]);
        }

        // Unlike the solo path, this one does not attach _SoloEffect, and it shows the group
        // message instead of the solo message.
        var currentCard = Singleton<UIManager>.Instance.CreateUI<UI_HeroFirstObtain>(_heroFirst, false, true);
        currentCard.Initialize(dataArr);
        _cardName = _heroFirst;
        var placement = (1280f - _groupCardHeight) / 1280f;
        var cardcamera = Singleton<UIManager>.Instance.heroCardCamera;
        var pos = cardcamera.ScreenToWorldPoint(new Vector3(Screen.width * 0.5f, Screen.height * placement, _groupCardDistFromCamera));
        currentCard.transform.position = pos;

        Invoke("activeGroupMessage", _messageCreateTime);
        Invoke("OnInput", _onInputTime);
    }


    public void OnClick()
    {
        // Destroys the card first, then this popup.
        if(_onInput)
        {
            Singleton<UIManager>.Instance.DestroyUI(_cardName );
            Singleton<UIManager>.Instance.DestroyUI("HeroCardGain" ) ;
        }
    }

    private void activeSoloMessage()
    {
        // x is fixed at 360, and y is the configured height made negative. For example, 764 places
        // the message at y = -764.
        _soloMessage.transform.localPosition = new Vector3(360f,-_soloMessageHeight,0);
        _soloMessage.gameObject.SetActive(true);
    }

    private void activeGroupMessage()
    {
        _groupMessage.transform.localPosition = new Vector3(360f, -_groupMessageHeight,0);
        _groupMessage.gameObject.SetActive(true);
    }

    private void OnInput()
    {
        _onInput = true;
    }


    public override bool AndroidBackButton()
    {
        // Closes at once, without waiting for the _onInput delay that OnClick checks.
        Singleton<UIManager>.Instance.DestroyUI(_cardName ) ;
        Singleton<UIManager>.Instance.DestroyUI("HeroCardGain" ) ;
        return true;
    }
}//end of class UI_HeroCardGain
