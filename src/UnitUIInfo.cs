using UnityEngine;

/// <summary>
/// 유닛 UI 속성 정보
/// </summary>
[System.Serializable]
public class UnitUIInfo
{
    public bool isShowHpGauge;     // HpGauge 여부
    public float hpGaugeOffsetX;   // HpGauge X 위치
    public float hpGaugeOffsetY = 0.07f;   // HpGauge Y 위치
    public bool isDragonLeg;       // 드래곤 여부
    public bool isKeepVisible;
    public bool isKeyMarkSilver;
    public bool isKeyMarkGold;
    public bool isBossMark;
    public bool isSpecialBoss;
    public bool isLockedBySilverKey;
    public bool isLockedByGoldKey;

    public delegate void DestroyEvent(GameObject destroyingObject);
    public event DestroyEvent DestroyListener;

    public void DoDestroyEvent(GameObject destroyingObject)
    {
        if (null != DestroyListener)
            DestroyListener(destroyingObject);

        // Listeners are dropped after the first call, so each listener is told about a destroy at
        // most once.
        DestroyListener = null;
    }
}
