/*
 * Builds the boss-stage hero queue and prepares soldier waves for the current hero. Init spawns
 * the boss root prefab under the stage, fills the hero list from the equipped-hero data (or a test
 * set or a default), and prepares soldiers for the first hero. SetNextDefHeroInfo then steps
 * through the list, preparing soldiers again each time, and Clear resets it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class StageBossSystem : MonoBehaviourExtend
{
	/// <summary>
	/// Index into _heroList for the hero whose soldiers are currently prepared.
	/// </summary>
	int _currentHeroIdx = 0;
	bool _isInit = false;

	BossRoot _bossRoot;
	List<DefUnitInfo> _heroList = new List<DefUnitInfo>();

	public void Init()
	{
		StageManager stageManager = StageManager.Instance;
		
		// 베이스 스테이지 존재 확인
		if(stageManager.stage == null)
		{
			_isInit = false;
			return;
		}

		// Reset before the mode check, so a non-boss stage leaves an empty list.
		_currentHeroIdx = 0;
		_heroList.Clear();

		if(stageManager.stageMode != StageMode.Boss)
		{
			_isInit = false;
			return;
		}

		_isInit = true;

		string path = string.Format( "{0}/{1}", "1.Prefabs/1.StageDevice" , "PF_BossRoot" );
		var go = ProjectA.Util.ResourceLoad<GameObject>(GameFramework.Instance.GetResourceType(), path);
		var bossRoot = UnityEngine.Object.Instantiate( go ) as GameObject;
		// The new root is parented under the stage, then looked up again among the stage's
		// children.
		bossRoot.transform.parent = stageManager.stage.transform;

		_bossRoot = stageManager.stage.GetComponentInChildren<BossRoot>();
		if(_bossRoot == null)
		{
			_isInit = false;
			return;
		}

		_bossRoot.Init();

		// In test mode, up to three heroes are built from the boss root's own characters,
		// replacing the equipped array read below.
		if( PlayDataManager.Instance.startUnityTest == true )
		{
			int heroCount = _bossRoot.bossCharacters.Length;
			
			if( heroCount > 3 )
				heroCount = 3;
			
			NetDataManager.Instance.Boss.equippedHeroArray = new cCastleDefenseUnit[ heroCount ];
			
			for( int i = 0; i < heroCount; ++i )
			{
				cCastleDefenseUnit castleDefenseUnit = new cCastleDefenseUnit();
				if( castleDefenseUnit != null )
				{
					castleDefenseUnit.unitType = 1;			// 영웅
					castleDefenseUnit.level = _bossRoot.bossCharacters[i].level;
					castleDefenseUnit.unitNo = _bossRoot.bossCharacters[i].defUnitCharId;		// defUnitData ID 값			
					castleDefenseUnit.slot = i + 1;		// 공성전에서는 1부터 시작
				}
				
				NetDataManager.Instance.Boss.equippedHeroArray[ i ] = castleDefenseUnit;
			}
		}

		cCastleDefenseUnit[] equippedHeroArray = NetDataManager.Instance.Boss.equippedHeroArray;
		if ( equippedHeroArray != null )
		{
			for (int i = 0; i < equippedHeroArray.Length; i++)
			{
				cCastleDefenseUnit equippedHero = equippedHeroArray[i];
				
				// 보스는 영웅만 출병 시킨다.
				if( equippedHero.unitType != 1 )
					continue;
				
				// Slot 0 entries are skipped, as filled slots start at 1.
				if( equippedHero.slot == 0 )
					continue;			
				
				DefUnitLevelData data = Singleton<GameDataManager>.Instance.DefUnitLevelDataHandler.GetDataByCharIDLevel( equippedHero.unitNo, equippedHero.level );
				DefUnitInfo defHero = new DefUnitInfo();
				defHero.defUnitLevelData = data;
				
				_heroList.Add( defHero );
			}
		}
		else
		{
			// With no equipped array at all, the queue falls back to the level data with ID 1.
			DefUnitLevelData data = Singleton<GameDataManager>.Instance.DefUnitLevelDataHandler.GetData( 1 );
			DefUnitInfo defHero = new DefUnitInfo();
			defHero.defUnitLevelData = data;
			
			_heroList.Add( defHero );
		}

		PrepareSoldiersByCurrentDefHeroInfo();
	}

	public DefUnitInfo GetCurrentDefHeroInfo()
	{
		// Returns null once the index is past the end, including for an empty list.
		if(_currentHeroIdx < _heroList.Count)
		{
			return _heroList[_currentHeroIdx];
		}

		return null;
	}

	public int GetTotalDefHeroCount()   
	{
		return _heroList.Count;
	}

	public int GetCurrentDefHeroIndex()
	{
		return _currentHeroIdx;
	}
    
    void PrepareSoldiersByCurrentDefHeroInfo()
    {
        DefUnitInfo defUnitInfo = GetCurrentDefHeroInfo();
        if (defUnitInfo != null)
        {
            DefUnitLevelData defUnitLevelData = defUnitInfo.defUnitLevelData;
            if (defUnitLevelData != null)
            {
                UnitData unitData = Singleton<GameDataManager>.Instance.unitDataHandler.GetData(defUnitLevelData.unitId);
                // Races outside the five mapped ones fall back to MILITIA.
                DefRaceType raceType = DefRaceType.MILITIA;
                switch (unitData.race)
                {
                    case EUnitRace.Militia:
                        raceType = DefRaceType.MILITIA;
                        break;
                    case EUnitRace.Empire:
                        raceType = DefRaceType.EMPIRE;
                        break;
                    case EUnitRace.Goblin:
                        raceType = DefRaceType.GOBLIN;
                        break;
                    case EUnitRace.Lycanthrope:
                        raceType = DefRaceType.LYCANTHROPE;
                        break;
                    case EUnitRace.Elf:
                        raceType = DefRaceType.ELF;
                        break;
                    default:
                        break;
                }


                GameObjectExtend normalGo = _bossRoot.GetWaveNormalCharacter(raceType);
                GameObjectExtend strongGo = _bossRoot.GetWaveStrongCharacter(raceType);      
                SoldierLauncher launcher = StageManager.Instance.GetSoldierLauncher();
                launcher.PrepareSoldiers(normalGo, strongGo);
                // Soldier count comes from the current hero's level data.
                launcher.SoldierCount = defUnitInfo.defUnitLevelData.soldier;
            }
        }
    }
	public void SetNextDefHeroInfo()
	{
		_currentHeroIdx++;

		// Past the end, the index clamps to the last hero without preparing soldiers again: with 3
		// heroes, index 2 goes to 3 and back to 2; with none, it stays 0.
		if(_currentHeroIdx >= _heroList.Count)
		{
			_currentHeroIdx = Math.Max(0, _heroList.Count - 1);
			return;
		}

        PrepareSoldiersByCurrentDefHeroInfo();
	}

	public void Clear()
	{
		_currentHeroIdx = 0;
		_heroList.Clear();
		_isInit = false;
	}
}
