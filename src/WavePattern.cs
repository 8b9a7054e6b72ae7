/*
 * Groups the TriggerObj children of one wave pattern: Awake collects and disables them all,
 * StartWavePattern enables them and EndWavePattern disables them again. wavePatternRate is the
 * weight WaveInfo uses when picking a pattern.
 */
using System;
using ProjectA;
using UnityEngine;

[Serializable]
public class WavePattern : MonoBehaviourExtend
{
    // Property
    public int wavePatternRate;                                      // 웨이브 패턴 선택 확률
    public float feedBackTimeMultiple;                                    // 웨이브 이닛 배속

    public TriggerObj[] triggerObjs = new TriggerObj[0];

    public void Awake()
    {
        // The serialized array is replaced by the triggers found under this object.
        triggerObjs = GetComponentsInChildren<TriggerObj>();
        for (int i = 0; i < triggerObjs.Length; i++)
            triggerObjs[i].SetEnableObj(false);
    }

    public void Update()
    {
    }

    public void StartWavePattern()
    {
        for (int i = 0; i < triggerObjs.Length; ++i)
            triggerObjs[i].SetEnableObj(true);
    }

    public void EndWavePattern()
    {
        for (int i = 0; i < triggerObjs.Length; ++i)
            triggerObjs[i].SetEnableObj(false);
    }
}
