/*
 * WaveUnit pairs a character id with a level for wave setup. WaveRoot.Init creates one normal and
 * one strong soldier per name through the stage's current soldier launcher, hides them and hands
 * each pair to the launcher. The getters then return these soldiers by race.
 */
using System;
using ProjectA;
using UnityEngine;

// 웨이브 관련
[Serializable]
public class WaveUnit
{
    // Property
    public int defUnitCharId;                                           // 몬스터 캐릭터 ID
    public short level;
}

[Serializable]
public class WaveRoot : MonoBehaviourExtend
{
    // Property
    public WaveInfo[] waveInfos = new WaveInfo[0];                           // 웨이브 유닛 정보
    public string[] waveNormalCharacterNames;       // 웨이브 유닛 이름
    public string[] waveStrongCharacterNames;
    public WaveUnit[] waveCharacters;
    public WaveUnit[] waveArchers;
    public WaveUnit waveGate;

    // Implement
    private GameObjectExtend[] waveNormalCharactersEx;
    private GameObjectExtend[] waveStrongCharactersEx;

    public void Init()
    {
        var currnetSoldierLauncher = Singleton<StageManager>.Instance.GetSoldierLauncher();

        // 웨이브 캐릭터 생성
        Vector3 startPosition = currnetSoldierLauncher.trans.position;
        // Spawn z is capped at -0.2: a launcher at z 0.5 spawns at -0.2, while one at z -1 keeps
        // -1.
        if (startPosition.z > -0.2f)
            startPosition.z = -0.2f;

        waveNormalCharactersEx = new GameObjectExtend[waveNormalCharacterNames.Length];
        waveStrongCharactersEx = new GameObjectExtend[waveStrongCharacterNames.Length];
        // Both name arrays are read with the same index, so waveStrongCharacterNames needs at
        // least as many entries as waveNormalCharacterNames.
        for (int i = 0; i < waveNormalCharacterNames.Length; ++i)
        {
            // Prefabs are loaded by name from the player unit folder.
            var res = Util.ResourceLoad<GameObject>(Singleton<GameFramework>.Instance.GetResourceType(),
                string.Format("{0}/{1}", "1.Prefabs/2.Unit/3.Player", waveNormalCharacterNames[i]));
            waveNormalCharactersEx[i] = currnetSoldierLauncher.CreatePlayer(res, startPosition).GetComponent<GameObjectExtend>();
            // Created inactive; the launcher receives the pair through PrepareSoldiers.
            waveNormalCharactersEx[i].gameObject.SetActive(false);

            var res1 = Util.ResourceLoad<GameObject>(Singleton<GameFramework>.Instance.GetResourceType(),
                string.Format("{0}/{1}", "1.Prefabs/2.Unit/3.Player", waveStrongCharacterNames[i]));
            waveStrongCharactersEx[i] = currnetSoldierLauncher.CreatePlayer(res1, startPosition).GetComponent<GameObjectExtend>();
            waveStrongCharactersEx[i].gameObject.SetActive(false);

            currnetSoldierLauncher.PrepareSoldiers(waveNormalCharactersEx[i], waveStrongCharactersEx[i]);
        }
    }

    /// <summary>
    /// The race enum's numeric value is the array index, so name order must follow DefRaceType.
    /// </summary>
    public GameObjectExtend GetWaveNormalCharacter(DefRaceType defRaceType)
    {
        return waveNormalCharactersEx[(int)defRaceType];
    }

    public GameObjectExtend GetWaveStrongCharacter(DefRaceType defRaceType)
    {
        return waveStrongCharactersEx[(int)defRaceType];
    }

}
