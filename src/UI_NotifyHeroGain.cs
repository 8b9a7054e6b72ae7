/*
 * Notice that starts fading its panel 0.2 s before destroyTime after Awake (at 0.6 s by default)
 * and has UIManager destroy it when the fade calls back.
 */
using UnityEngine;

public class UI_NotifyHeroGain : UIBase
{
    public UIPanel panel;
    public UITexture textureCharacter;
    public UICastleDefenseHeroSlot heroSlot;

    public float destroyTime = 0.8f;

    void Awake()
    {
        Invoke("StartHide", destroyTime - 0.2f);
    }

    void StartHide()
    {
        Singleton<UIAlphaProcessor>.Instance.AddUI(panel, 1f, 0f, 0.2f, Destroy);
    }

    void Destroy(UIRect ui, float alpha)
    {
        Singleton<UIManager>.Instance.DestroyUI("NotifyHeroGain");
    }

}
