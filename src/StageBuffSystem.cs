/*
 * Keeps the stage's buff lists, one per target scope, and routes added buffs into them. Global
 * lists exist in every mode; archer, gate and per-group lists are only updated, filled by AddBuff
 * and cleared in CastleDefense mode. Group lists live in dictionaries keyed by a group value and
 * are created on first use by AddBuff or GetBuffList. Call Init first, then UpdateBuffSystem each
 * frame with the elapsed time; Init also drops any event subscribers.
 */
using UnityEngine;
using System.Collections.Generic;

public class StageBuffSystem : MonoBehaviourExtend
{
    /// <summary>
    /// Handler type for OnBuffFxEvent; receives the unit passed to ExecuteOnBuffFxEvent.
    /// </summary>
    public delegate void BuffFxEvent( DynamicUnit unit );

    private StageManager	_stageManager;          
    
    public BuffList		allUnitBuffList					= new BuffList();
    public BuffList 	allPlayerBuffList				= new BuffList();
    public BuffList		allEnemyBuffList				= new BuffList();
    public BuffList		allStrongPlayerBuffList			= new BuffList();
    /// <summary>
    /// Per-group lists keyed by the targetGroupValue passed to AddBuff or GetBuffList; null values
    /// are tolerated and skipped when updating or clearing.
    /// </summary>
    public Dictionary<int, BuffList>			dicHeroGroupPlayerBuffList 		= new Dictionary<int, BuffList>();
    public Dictionary<int, BuffList>			dicHeroGroupStrongPlayerBuffList= new Dictionary<int, BuffList>();
    public Dictionary<int, BuffList>			dicDefArcherGroupBuffList		= new Dictionary<int, BuffList>();
    public BuffList		defArcherBuffList				= new BuffList();
    public BuffList		defGateBuffList					= new BuffList();

    public event BuffFxEvent 		OnBuffFxEvent;

    public void Init()
    {
        _stageManager = StageManager.Instance;
        
        // Global lists are set up in every stage mode.
        allUnitBuffList.Init( BuffTargetType.ALL_UNIT, null );
        allPlayerBuffList.Init( BuffTargetType.ALL_PLAYER, null );
        allEnemyBuffList.Init( BuffTargetType.ALL_ENEMY, null );
        allStrongPlayerBuffList.Init( BuffTargetType.ALL_STRONGPLAYER, null );

        // Archer and gate lists are initialized only in CastleDefense, although GetBuffList
        // returns them in any mode.
        if ( StageManager.Instance.stageMode == StageMode.CastleDefense )
        {
            defArcherBuffList.Init( BuffTargetType.DEF_ARCHER, null );
            defGateBuffList.Init( BuffTargetType.DEF_GATE, null );
        }

        // Subscribers registered before Init are dropped, so listeners must attach after it.
        OnBuffFxEvent = null;
    }

    public void ExecuteOnBuffFxEvent( DynamicUnit unit )
    {
        // Raises the event only when at least one handler is attached.
        if( OnBuffFxEvent != null )
            OnBuffFxEvent( unit );
    }
    

    public void UpdateBuffSystem( float deltaTime )
    {
        allUnitBuffList.UpdateBuffs( deltaTime );
        allPlayerBuffList.UpdateBuffs( deltaTime );
        allEnemyBuffList.UpdateBuffs( deltaTime );
        allStrongPlayerBuffList.UpdateBuffs( deltaTime );

        // Outside CastleDefense, archer, gate and group lists are not advanced even if they hold
        // buffs.
        if ( StageManager.Instance.stageMode == StageMode.CastleDefense )
        {
			defArcherBuffList.UpdateBuffs( deltaTime );
			defGateBuffList.UpdateBuffs( deltaTime );

            foreach ( var pair in dicHeroGroupPlayerBuffList )
            {
                // Null group entries are skipped rather than updated.
                if (pair.Value == null)
                {
                    continue;
                }
                pair.Value.UpdateBuffs(deltaTime);
            }

            foreach ( var pair in dicHeroGroupStrongPlayerBuffList )
            {
                if ( pair.Value == null )
                {
                    continue;
                }
                pair.Value.UpdateBuffs( deltaTime );
            }

            foreach ( var pair in dicDefArcherGroupBuffList )
            {
                if (pair.Value == null)
                {
                    continue;
                }
                pair.Value.UpdateBuffs(deltaTime);
            }
        }
    }
    
    /// <summary>
    /// Routes a buff by its target type; each check is separate, but since a buff has one target,
    /// at most one branch fires. buffUserVal is passed through unchanged, and targetGroupValue only
    /// selects the group list.
    /// </summary>
    public void AddBuff( BuffData buffData, DynamicUnit buffTarget, int buffUserVal, int targetGroupValue = 0 )
    {
        if ( buffData == null )
            return;
        
        if ( buffData.target == BuffTargetType.ALL_UNIT )
            allUnitBuffList.AddBuff( buffData, buffUserVal );
        
        if ( buffData.target == BuffTargetType.ALL_PLAYER )
            allPlayerBuffList.AddBuff( buffData, buffUserVal );
        
        if ( buffData.target == BuffTargetType.ALL_ENEMY )
            allEnemyBuffList.AddBuff( buffData, buffUserVal );
        
        if ( buffData.target == BuffTargetType.ALL_STRONGPLAYER )
            allStrongPlayerBuffList.AddBuff( buffData, buffUserVal );
        
        
        // Per-unit buffs go onto the unit itself, and only if the stage still contains that unit;
        // a null or removed unit drops the buff.
        if ( buffData.target == BuffTargetType.EACH_UNIT && buffTarget != null && StageManager.Instance.IsContainObj( buffTarget ) == true  )
            buffTarget.AddBuff( buffData, buffUserVal );


        // Group, archer and gate buffs added outside CastleDefense are dropped without error.
        if ( StageManager.Instance.stageMode == StageMode.CastleDefense )
        {
            if ( buffData.target == BuffTargetType.HEROGROUP_PLAYER )
            {
                BuffList targetBuffList = null;
                // The group list is created and initialized on first use, so a first buff for
                // group 2 creates entry 2 and later ones reuse it.
                if (dicHeroGroupPlayerBuffList.TryGetValue(targetGroupValue, out targetBuffList) == false)
                {
                    targetBuffList = new BuffList();
                    targetBuffList.Init(BuffTargetType.HEROGROUP_PLAYER, null);
                    dicHeroGroupPlayerBuffList.Add(targetGroupValue, targetBuffList);
                }

                if (targetBuffList != null)
                {
                    targetBuffList.AddBuff(buffData, buffUserVal);
                }
            }

            if ( buffData.target == BuffTargetType.HEROGROUP_STRONGPLAYER )
            {
                BuffList targetBuffList = null;
                if ( dicHeroGroupStrongPlayerBuffList.TryGetValue( targetGroupValue, out targetBuffList ) == false )
                {
                    targetBuffList = new BuffList();
                    targetBuffList.Init( BuffTargetType.HEROGROUP_STRONGPLAYER, null );
                    dicHeroGroupStrongPlayerBuffList.Add( targetGroupValue, targetBuffList );
                }

                if ( targetBuffList != null )
                {
                    targetBuffList.AddBuff( buffData, buffUserVal );
                }
            }

            if ( buffData.target == BuffTargetType.DEF_ARCHERGROUP )
            {
                BuffList targetBuffList = null;
                if ( dicDefArcherGroupBuffList.TryGetValue( targetGroupValue, out targetBuffList ) == false )
                {
                    targetBuffList = new BuffList();
                    targetBuffList.Init( BuffTargetType.DEF_ARCHERGROUP, null );
                    dicDefArcherGroupBuffList.Add( targetGroupValue, targetBuffList );
                }

                if ( targetBuffList != null )
                {
                    targetBuffList.AddBuff( buffData, buffUserVal );
                }
            }


            if ( buffData.target == BuffTargetType.DEF_ARCHER )
                defArcherBuffList.AddBuff( buffData, buffUserVal );
            
            if ( buffData.target == BuffTargetType.DEF_GATE )
                defGateBuffList.AddBuff( buffData, buffUserVal );
        }
    }

    /// <summary>
    /// Looks up the list for a target type and group; unlike AddBuff it ignores the stage mode, so
    /// it can create group lists outside CastleDefense that UpdateBuffSystem will not advance.
    /// Returns null for types without a list here, such as EACH_UNIT.
    /// </summary>
    public BuffList GetBuffList( BuffTargetType buffTargetType, int targetGroupValue )
    {
        if ( buffTargetType == BuffTargetType.ALL_UNIT )
        {
            return allUnitBuffList;
        }
        if ( buffTargetType == BuffTargetType.ALL_PLAYER )
        {
            return allPlayerBuffList;
        }
        if ( buffTargetType == BuffTargetType.ALL_ENEMY )
        {
            return allEnemyBuffList;
        }
        if ( buffTargetType == BuffTargetType.ALL_STRONGPLAYER )
        {
            return allStrongPlayerBuffList;
        }

        // Same lazy creation as AddBuff, so a lookup alone adds an empty entry for a new group
        // value.
        if ( buffTargetType == BuffTargetType.HEROGROUP_PLAYER )
        {
            BuffList targetBuffList = null;
            if ( dicHeroGroupPlayerBuffList.TryGetValue( targetGroupValue, out targetBuffList ) == false )
            {
                targetBuffList = new BuffList();
                targetBuffList.Init( BuffTargetType.HEROGROUP_PLAYER, null );
                dicHeroGroupPlayerBuffList.Add( targetGroupValue, targetBuffList );
            }
            return targetBuffList;
        }
        if ( buffTargetType == BuffTargetType.HEROGROUP_STRONGPLAYER )
        {
            BuffList targetBuffList = null;
            if ( dicHeroGroupStrongPlayerBuffList.TryGetValue( targetGroupValue, out targetBuffList ) == false )
            {
                targetBuffList = new BuffList();
                targetBuffList.Init( BuffTargetType.HEROGROUP_STRONGPLAYER, null );
                dicHeroGroupStrongPlayerBuffList.Add( targetGroupValue, targetBuffList );
            }
            return targetBuffList;
        }

        if ( buffTargetType == BuffTargetType.DEF_ARCHERGROUP )
        {
            BuffList targetBuffList = null;
            if ( dicDefArcherGroupBuffList.TryGetValue( targetGroupValue, out targetBuffList ) == false )
            {
                targetBuffList = new BuffList();
                targetBuffList.Init( BuffTargetType.DEF_ARCHERGROUP, null );
                dicDefArcherGroupBuffList.Add( targetGroupValue, targetBuffList );
            }
            return targetBuffList;
        }

        if ( buffTargetType == BuffTargetType.DEF_ARCHER )
        {
            return defArcherBuffList;
        }
        if ( buffTargetType == BuffTargetType.DEF_GATE )
        {
            return defGateBuffList;
        }
        return null;
    }
    
    /// <summary>
    /// Empties every list and then calls ClearDirtyEvent on it; dictionary entries are kept, only
    /// their contents are removed.
    /// </summary>
    public void ClearBuffAll()
    {
        allUnitBuffList.RemoveBuffAll();
        allPlayerBuffList.RemoveBuffAll();
        allEnemyBuffList.RemoveBuffAll();
        allStrongPlayerBuffList.RemoveBuffAll();
        
        allUnitBuffList.ClearDirtyEvent();
        allPlayerBuffList.ClearDirtyEvent();
        allEnemyBuffList.ClearDirtyEvent();
        allStrongPlayerBuffList.ClearDirtyEvent();


        // Group, archer and gate lists are cleared only in CastleDefense mode.
        if ( StageManager.Instance.stageMode == StageMode.CastleDefense )
        {
            foreach ( var pair in dicHeroGroupPlayerBuffList )
            {
                if ( pair.Value == null )
                {
                    continue;
                }
                pair.Value.RemoveBuffAll();
                pair.Value.ClearDirtyEvent();
            }
            foreach ( var pair in dicHeroGroupStrongPlayerBuffList )
            {
                if ( pair.Value == null )
                {
                    continue;
                }
                pair.Value.RemoveBuffAll();
                pair.Value.ClearDirtyEvent();
            }
            foreach ( var pair in dicDefArcherGroupBuffList )
            {
                if ( pair.Value == null )
                {
                    continue;
                }
                pair.Value.RemoveBuffAll();
                pair.Value.ClearDirtyEvent();
            }

            defArcherBuffList.RemoveBuffAll();
            defGateBuffList.RemoveBuffAll();
            defArcherBuffList.ClearDirtyEvent();
            defGateBuffList.ClearDirtyEvent();
        }
    }
}
