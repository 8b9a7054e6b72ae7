/*
 * Plays a timed box-opening effect. After delayAnim seconds the box object appears. At OpenDelay,
 * the unit growth screen, if it is open, is told to start its growth. At destroyDelay this UI
 * destroys itself by name. Awake delays the scale tween by OpenDelay so it starts together with
 * Open.
 */
using System.Collections;
using UnityEngine;

public class UI_CastleDefenseOpenItemBox : UIBase
{
    public UIPanel panel;
    public GameObject objectBox;
    public TweenScale tweenScale;
    public FXAlphaDestroy[] fxLoopAlphaDestroyList;

    public float delay = 3f;
    public float activeDelay = 1f;
    public float destroyDelay = 2.5f;
    public float OpenDelay = 2f;
    public float delayAnim = 0.25f;

    private void Awake()
    {
        tweenScale.delay = OpenDelay;
    }

    private void Start()
    {
        StartCoroutine(PlayBoxAnim());
        // Invoke takes the method names as strings, so renaming Open or DestroySelf stops these
        // timers from firing.
        Invoke("Open", OpenDelay);
        Invoke("DestroySelf", destroyDelay);
    }

    public IEnumerator PlayBoxAnim()
    {
        yield return new WaitForSeconds(delayAnim);

        objectBox.SetActive(true);
    }

    public void SetItemIcon(int itemID)
    {
        ItemData itemData = Singleton<GameDataManager>.Instance.itemDataHandler.GetItemData(itemID);

        if (itemData == null)
        {
            return;
        }
    }

    private void AlphaComplete(UIRect ui, float finalAlpha)
    {
        DestroySelf();
    }

    private void DestroySelf()
    {
        Singleton<UIManager>.Instance.DestroyUI("CastleDefenseOpenItemBox");
    }

    public void Open()
    {
        if (Singleton<UIManager>.IsExistInstance() == true)
        {
            UI_CastleDefenseUnitGrowth ui = Singleton<UIManager>.Instance.GetUI<UI_CastleDefenseUnitGrowth>("CastleDefenseUnitGrowth");
            if (null != ui)
            {
                ui.StartUnitGrowth(false);
            }
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // This cancels the pending self-destroy timer when the UI is destroyed before it fires.
        CancelInvoke("DestroySelf");
    }
}
