/*
 * Describes one wave. On Awake it gathers the WavePattern children, totals their selection weights
 * and fetches the wave's data by id from GameDataManager. SelectWavePattern then picks one pattern
 * at random in proportion to its weight, activates that pattern's object and deactivates all
 * others.
 */
using System;
using ProjectA;
using UnityEngine;

[Serializable]
public class WaveInfo : MonoBehaviourExtend
{
    // Property
    public int id;                                    // id
    /// <summary>
    /// Replaced in Awake by the WavePattern components found under this object.
    /// </summary>
    public WavePattern[] wavePatterns = new WavePattern[0];         // 웨이브 패턴

    // Implementation
    private int _allWavePatternRate;                                // 전체 웨이브 패턴 확률
    private DefWaveData _defWaveData;



    public DefWaveData GetDefWaveData()
    {
        return _defWaveData;
    }

    public void Awake()
    {
        _allWavePatternRate = 0;

        // 웨이브 패턴
        wavePatterns = GetComponentsInChildren<WavePattern>();
        for (int i = 0; i < wavePatterns.Length; i++)
            _allWavePatternRate += wavePatterns[i].wavePatternRate;


        var defWaveDataHandler = Singleton<GameDataManager>.Instance.DefWaveDataHandler;
        if (defWaveDataHandler != null)
        {
            // Stays null when GameDataManager has no wave data handler.
            _defWaveData = defWaveDataHandler.GetData(id);
        }
    }

    public WavePattern[] GetWavePatterns()
    {
        return wavePatterns;
    }

    // WavePattern 중 하나 선택 하여 실행
    public WavePattern SelectWavePattern()
    {
        // Integer Random.Range excludes the upper bound, so the roll runs from 0 to total - 1.
        var selectRate = UnityEngine.Random.Range(0, _allWavePatternRate);

        WavePattern rtnWavePattern = null; // 선택된 웨이브 패턴

        for (int i = 0; i < wavePatterns.Length; ++i)
        {
            if (rtnWavePattern == null)
            {
                // Example with rates 30 and 70 and a roll of 45: 45 is not below 30, so the roll
                // drops to 15 and the first pattern is hidden; 15 is below 70, so the second is
                // chosen. If all rates are 0, the roll is 0, no pattern qualifies, all are hidden
                // and null is returned.
                if (selectRate < wavePatterns[i].wavePatternRate)
                {
                    rtnWavePattern = wavePatterns[i];
                    wavePatterns[i].gameObject.SetActive(true);
                }
                else
                {
                    selectRate -= wavePatterns[i].wavePatternRate;
                    wavePatterns[i].gameObject.SetActive(false);
                }
            }
            else
            {
                wavePatterns[i].gameObject.SetActive(false);
            }
        }
        return rtnWavePattern;
    }
}
