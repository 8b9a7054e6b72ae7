/*
 * Slot-based buff conditions for castle defense. Each class reads a semicolon-separated value in
 * Parse into fields. Check then decides whether the buff applies to the unit in mySlot, by
 * scanning heroArray or, for archers, the equipped archer list. Neighbour checks look up each
 * unit's DefUnitData through GameDataManager, and race checks follow its unitId to UnitData to
 * compare EUnitRace with the configured DefRaceType values. Parse has to run before Check, because
 * Check reads the arrays Parse allocates, and GetHeroArray or GetRaceArray return those same
 * arrays.
 */
using System;
using UnityEngine;

/// <summary>
/// 인접영웅
/// </summary>
public class DefBuffConditionAdjoinHero : IBuffConditionValueData
{
    /// <summary>
    /// Reach of the neighbour window around mySlot; Check turns it into an index range.
    /// </summary>
    public int count;
    public DefBuffOperatorType operatorType;
    /// <summary>
    /// Hero ids to look for, taken from the third token onward.
    /// </summary>
    public int[] heroIdArray;
    /// <summary>
    /// Records which ids are already matched in the current Check, so one id cannot be satisfied
    /// twice.
    /// </summary>
    private bool[] satisfiedArray;

    public DefBuffConditionAdjoinHero() {}

    public override void Parse( string value )
    {
		// Expected layout is count;operator;id;id;..., so two tokens come before the ids; with
		// exactly two tokens the id list is empty.
		string[] tokens = value.Split(new char[]{ ';'});

        // 조건 1 : 마법사를 배치한다.
        // 조건 2 : 마법사,보병,마나원석 + - 마법사;보병;마나원석
        // 조건 3 : 마법사,보병 or 마나원석 or 마나원석 마법사;보병;마나원석

        // 범위
        this.count = int.Parse(tokens[0]);
     
        // 타입
        this.operatorType = EnumHelpers<DefBuffOperatorType>.Convert(tokens[1]);

        // 범위 아이디
        heroIdArray = new int[tokens.Length - 2];
		for ( int i = 0 ; i < heroIdArray.Length; i++ ) {
			heroIdArray[i] = int.Parse( tokens[i + 2] );
		}
    }

    /// <summary>
    /// Scans heroArray indices from mySlot-1-count up to but not including mySlot+count, clamped to
    /// the array. For example, mySlot 3 with count 1 visits indices 1, 2 and 3. OR returns true on
    /// the first neighbour that matches any unmatched id; AND counts matched ids and needs all of
    /// them.
    /// </summary>
    public override bool Check(int mySlot, cCastleDefenseUnit[] heroArray)
    {
        // 모든히어로 찾으면 TRUE
        int satisfiedCount = 0;
        // Reallocated on every call so matches from an earlier Check never carry into this one.
        this.satisfiedArray = new bool[this.heroIdArray.Length];
        
        // 만족 계산
        int minSlot = Mathf.Max(0, mySlot -1 - this.count);
        int maxSlot = Mathf.Min(heroArray.Length, mySlot + this.count);
        for(int i = minSlot ; i < maxSlot ; ++i )
        {
            cCastleDefenseUnit unit = heroArray[i];
            // Compares the unit's own slot value, not the loop index, so the unit at mySlot is
            // skipped wherever it falls in the window.
            if(unit.slot == mySlot )
                continue;
            // 찾음
            bool isFinding = false;
            DefUnitData unitData = Singleton<GameDataManager>.Instance.DefUnitDataHandler.GetData(unit.unitNo);
            // Each neighbour claims at most one id, the first still-unmatched entry equal to its
            // data id, so an id listed twice needs two matching neighbours.
            for(int j = 0 ; j < this.heroIdArray.Length ; ++j )
            {
                // 찾음
                if(this.heroIdArray[j] == unitData.id && !this.satisfiedArray[j])
                {
                    isFinding = true;
                    this.satisfiedArray[j] = true;
                    break;
                }
            }
            
            if(this.operatorType == DefBuffOperatorType.OR )
            {
                //하나라도 만족
                if(isFinding == true)
                    return true;
            }
            else if(this.operatorType == DefBuffOperatorType.AND )
            {
                // 영웅 찾음
                if(isFinding == true)
                    satisfiedCount++;
            }
        }
        
        // 하나라도?
        if(this.operatorType == DefBuffOperatorType.OR )
        {
            // OR reaches here only when no neighbour matched. Any other operator falls through to
            // the count test, which with an empty id list is 0 >= 0 and passes.
            return false;
        }
        // 모든 영웅 찾아?
        return satisfiedCount >= this.heroIdArray.Length;
    }

    public override int[] GetHeroArray()
    {
        return heroIdArray;
    }
}
/// <summary>
/// 인접에 없는 영웅
/// </summary>
public class DefBuffConditionNoOneHero : IBuffConditionValueData
{
    public int count;
    public DefBuffOperatorType operatorType;
    public int[] heroIdArray;
    /// <summary>
    /// Flags for which listed ids were seen in the window during the latest Check; cleared at the
    /// start of each call.
    /// </summary>
    private bool[] existArray;

    public DefBuffConditionNoOneHero() {}
    public override void Parse(string value)
    {
		string[] tokens = value.Split(new char[]{ ';'});

        // 조건 1 : 마법사를 배치한다.
        // 조건 2 : 마법사,보병,마나원석 + - 마법사;보병;마나원석
        // 조건 3 : 마법사,보병 or 마나원석 or 마나원석 마법사;보병;마나원석

        // 범위
        count = int.Parse(tokens[0]);
     
        // 배열 생성
        heroIdArray = new int[Mathf.Max(tokens.Length - 2, 1)];
        // Both arrays get at least one entry, so a value with fewer than three tokens still yields
        // a single id slot.
        existArray = new bool[Mathf.Max(tokens.Length - 2, 1)];
        
        // A lone token is read both as count and as the only hero id, and operatorType keeps its
        // default enum value.
        if(tokens.Length == 1)
        {
            heroIdArray[0] = int.Parse(tokens[0]);
        }
        else
        {  
            // 타입
            operatorType = EnumHelpers<DefBuffOperatorType>.Convert(tokens[1]);
            
            // 필수 영웅 아이디
            for ( int i = 0 ; i < heroIdArray.Length; i++ ) {
                heroIdArray[i] = int.Parse( tokens[i + 2] );
                existArray[i] = false;
            }
        }
    }

    /// <summary>
    /// Uses the same index window as DefBuffConditionAdjoinHero, marks each listed id found among
    /// the neighbours, then counts the ids that were absent. OR passes when at least one id is
    /// absent; any other operator needs every id absent. Example: ids {7, 9} with only 7 nearby
    /// gives sum 1, so OR is true and AND is false.
    /// </summary>
    public override bool Check(int mySlot, cCastleDefenseUnit[] heroArray)
    {
        
        // 존재하는 영웅 배열
        for(int i = 0 ; i< existArray.Length ; ++i)
        {
            // Needed because existArray is a field reused across calls.
            existArray[i]= false;
        }
        
        // 조건1
        int minIdx = Mathf.Max(0, mySlot - 1 - this.count);
        int maxIdx = Mathf.Min(heroArray.Length, mySlot + this.count);
        for(int i = minIdx ; i < maxIdx ; ++i )
        {
            cCastleDefenseUnit unit = heroArray[i];
            
            // 지정 인덱스
            if(unit.slot == mySlot )
                continue;

            DefUnitData unitData = Singleton<GameDataManager>.Instance.DefUnitDataHandler.GetData(unit.unitNo);
            for(int j = 0 ; j < this.heroIdArray.Length ; ++j )
            {
                // 조건 영웅과 일치?
                if(this.heroIdArray[j] == unitData.id)
                {   
                    // The break marks only the first matching entry, so a duplicate id later in
                    // the list stays false and counts as absent.
                    existArray[j] = true;
                    break;
                }
            }
        }
        
		int sum = 0;
        for(int i = 0 ; i < existArray.Length ; ++i)
        {
            if(existArray[i] == false)
                sum++;
        }
        
        // 하나라도?
        if(this.operatorType == DefBuffOperatorType.OR )
        {
            return sum > 0;
        }
        // 모든 영웅 찾아?
        return sum == this.heroIdArray.Length;
    }
    
    public override int[] GetHeroArray()
    {
        return heroIdArray;
    }
}

/// <summary>
/// 인접종족
/// </summary>
public class DefBuffConditionAdjoinRace : IBuffConditionValueData
{
    public int count;
    public DefBuffOperatorType operatorType;
    public DefRaceType[] raceTypeArray;
    /// <summary>
    /// Required minimum per race, read from the race;count pairs after the first two tokens.
    /// </summary>
    public AdjoinRaceData[] adjoinDataArray;
    /// <summary>
    /// Per-race tallies for the latest Check, parallel to adjoinDataArray by index and zeroed at
    /// the start of each call.
    /// </summary>
    public AdjoinRaceData[] existingRaceDataArray;

    public DefBuffConditionAdjoinRace() {}
    public override void Parse(string value)
    {
		string[] tokens = value.Split(new char[]{ ';'});

        // 범위
        this.count = int.Parse(tokens[0]);
     
        // 타입
        this.operatorType = EnumHelpers<DefBuffOperatorType>.Convert(tokens[1]);

        // 범위 아이디
        this.adjoinDataArray = new AdjoinRaceData[( tokens.Length - 2 ) / 2];
        // Pairs are counted with integer division, so an unpaired trailing token is dropped; for
        // example, 7 tokens give (7-2)/2 = 2 pairs.
        this.existingRaceDataArray = new AdjoinRaceData[( tokens.Length - 2 ) / 2];
        this.raceTypeArray = new DefRaceType[( tokens.Length - 2 ) / 2];
        for ( int i = 0 ; i < this.adjoinDataArray.Length; i++)
        {
            AdjoinRaceData data = new AdjoinRaceData();
                
            //종족 천
            data.raceType = EnumHelpers<DefRaceType>.Convert(tokens[(i*2) + 2]);
            
            // 최소 종족 수
            data.count = int.Parse(tokens[(i*2) + 2 + 1]);
            
            this.adjoinDataArray[i] = data;
            // 신규 종족 카운드 체크 데이터
            this.existingRaceDataArray[i] = new AdjoinRaceData();
            this.existingRaceDataArray[i].raceType = data.raceType;
            this.existingRaceDataArray[i].count = 0;
            raceTypeArray[i] = data.raceType;
		}
    }

    /// <summary>
    /// Tallies neighbours in the same index window as the hero checks, one tally per configured
    /// race, then compares each tally with its minimum. A neighbour adds to every entry whose race
    /// matches, so a race listed twice is counted in both entries.
    /// </summary>
    public override bool Check(int mySlot, cCastleDefenseUnit[] heroArray)
    {
        // 존재하는 종족 배열
        for(int i = 0 ; i< existingRaceDataArray.Length ; ++i)
        {
            existingRaceDataArray[i].count = 0;
        }
        
        // 조건1
        int minIdx = Mathf.Max(0, mySlot - 1 - this.count);
        int maxIdx = Mathf.Min(heroArray.Length, mySlot + this.count);
        for(int i = minIdx ; i < maxIdx ; ++i )
        {
            cCastleDefenseUnit unit = heroArray[i];
            
            // 지정 인덱스
            if(unit.slot == mySlot )
                continue;

            // 인덱스에 위치한 영웅
            DefUnitData unitData = Singleton<GameDataManager>.Instance.DefUnitDataHandler.GetData(unit.unitNo);
            // Race is stored on UnitData, reached through the DefUnitData unitId.
            UnitData targetUnitData = Singleton<GameDataManager>.Instance.unitDataHandler.GetData(unitData.unitId);
            for(int j = 0 ; j < this.adjoinDataArray.Length ; ++j )
            {
                // Only the five listed races are counted; any other DefRaceType value never raises
                // its tally.
                switch(this.adjoinDataArray[j].raceType)
                {
                    case DefRaceType.MILITIA:       
                        if(targetUnitData.race == EUnitRace.Militia)   
                            this.existingRaceDataArray[j].count++;
                        break;
                    case DefRaceType.EMPIRE:       
                        if(targetUnitData.race == EUnitRace.Empire)   
                            this.existingRaceDataArray[j].count++;
                        break;
                    case DefRaceType.GOBLIN:       
                        if(targetUnitData.race == EUnitRace.Goblin)   
                            this.existingRaceDataArray[j].count++;
                        break;
                    case DefRaceType.LYCANTHROPE:  
                        if(targetUnitData.race == EUnitRace.Lycanthrope)   
                            this.existingRaceDataArray[j].count++;
                        break;
                    case DefRaceType.ELF:          
                        if(targetUnitData.race == EUnitRace.Elf)   
                            this.existingRaceDataArray[j].count++;
                        break;
                }
            }
        }
        
        // Stays false for any operator other than OR or AND, so such conditions never pass.
        bool satisfiedAll =false;
        switch(this.operatorType)
        {
            // OR passes as soon as one race reaches its minimum.
            case DefBuffOperatorType.OR:
            {
                for(int i = 0 ; i < this.existingRaceDataArray.Length ; ++i)
                {
                    if(this.existingRaceDataArray[i].count >= this.adjoinDataArray[i].count)
                        return true;
                }
            }
            break;
            // AND fails on the first race below its minimum; with no pairs the loop is skipped and
            // the result is true.
            case DefBuffOperatorType.AND:
            {
                satisfiedAll = true;
                for(int i = 0 ; i < this.existingRaceDataArray.Length ; ++i)
                {
                    if(this.existingRaceDataArray[i].count < this.adjoinDataArray[i].count)
                    {
                        return false;
                    }
                }
            }
            break;
        }

        return satisfiedAll;
    }
    
    public override DefRaceType[] GetRaceArray()
    {
        return this.raceTypeArray;
    }
    
    /// <summary>
    /// Race with a count, used both as a required minimum and as a running tally.
    /// </summary>
    public class AdjoinRaceData
    {
        public DefRaceType raceType;
        public int count;
    }
}
/// <summary>
/// 인접 종족이 아닌
/// </summary>
public class DefBuffConditionNoOneHeroRace : IBuffConditionValueData
{
	// 인원 수
	public int count;

    /// <summary>
    /// Races that must not appear near the unit, read from the second token onward after count.
    /// </summary>
    public DefRaceType[] raceTypeArray;

    public DefBuffConditionNoOneHeroRace() {}
    public override void Parse(string value)
    {
		string[] tokens = value.Split(new char[]{ ';'});

        // 타입
        this.count = int.Parse(tokens[0]);

        // 범위 아이디
        this.raceTypeArray = new DefRaceType[tokens.Length - 1];
        for ( int i = 0 ; i < this.raceTypeArray.Length; i++ ) {
            this.raceTypeArray[i] = EnumHelpers<DefRaceType>.Convert(tokens[i + 1]);
		}
    }
    /// <summary>
    /// Walks the whole heroArray and filters by slot value rather than index, keeping slots
    /// mySlot-count through mySlot+count except mySlot itself. For example, mySlot 4 with count 2
    /// keeps slots 2, 3, 5 and 6. Returns false on the first kept unit of a listed race and true
    /// otherwise, including for an empty array.
    /// </summary>
    public override bool Check(int mySlot, cCastleDefenseUnit[] heroArray)
    {
        // 주변의 영웅 수집
        for ( int i = 0; i < heroArray.Length; i++)
        {
            cCastleDefenseUnit unit = heroArray[i];
            
            // 본인 안됨
            if(unit.slot == mySlot)                continue;
            // 최대
            if(unit.slot > (mySlot + this.count))  continue;
            // 최소
            if(unit.slot < (mySlot - this.count))  continue;

            // 인덱스에 위치한 영웅
            DefUnitData unitData = Singleton<GameDataManager>.Instance.DefUnitDataHandler.GetData(unit.unitNo);
            UnitData targetUnitData = Singleton<GameDataManager>.Instance.unitDataHandler.GetData(unitData.unitId);

            bool existing = false;

            for(int j = 0 ; j < this.raceTypeArray.Length ; ++j )
            {
                switch(this.raceTypeArray[j])
                {
                    case DefRaceType.MILITIA:       if(targetUnitData.race == EUnitRace.Militia)          existing = true;   break;
                    case DefRaceType.EMPIRE:        if(targetUnitData.race == EUnitRace.Empire)           existing = true;   break;
                    case DefRaceType.GOBLIN:        if(targetUnitData.race == EUnitRace.Goblin)           existing = true;   break;
                    case DefRaceType.LYCANTHROPE:   if(targetUnitData.race == EUnitRace.Lycanthrope)      existing = true;   break;
                    case DefRaceType.ELF:           if(targetUnitData.race == EUnitRace.Elf)              existing = true;   break;
                }
            }
				
            if(existing)
            {
                return false;
            }
        }

        // 없다.
        return true;
    }
    
    public override DefRaceType[] GetRaceArray()
    {
        return this.raceTypeArray;
    }
}


/// <summary>
/// N턴 이후
/// </summary>
public class DefBuffConditionTurnNumber : IBuffConditionValueData
{
    public int count;
    public DefBuffOperatorType operatorType;

    public DefBuffConditionTurnNumber() {}

    /// <summary>
    /// Layout is operator;count, the reverse of the order the other conditions use.
    /// </summary>
    public override void Parse( string value )
    {
        string[] tokens	    = value.Split(new char[]{ ';'});
        
        operatorType	= EnumHelpers<DefBuffOperatorType>.Convert(tokens[0]);

        count	= int.Parse(tokens[1]);
    }

    /// <summary>
    /// mySlot carries the number compared here. BEFORE passes when it is at most count, AFTER when
    /// it is at least count, and any other operator fails; for example, AFTER with count 5 passes
    /// from 5 upward.
    /// </summary>
    public override bool Check(int mySlot, cCastleDefenseUnit[] heroArray)
    {
        // 이전
        if(this.operatorType == DefBuffOperatorType.BEFORE )
        {
            return mySlot <= this.count;
        }
        // 이후
        else if(this.operatorType == DefBuffOperatorType.AFTER )
        {
            return mySlot >= this.count;
        }
        return false;
    }
}
/// <summary>
/// 인접 간격에 위치한 영웅
/// </summary>
public class DefBuffConditionSpraddleSpaceHero : IBuffConditionValueData
{
    public int count;
    public int heroId;
    /// <summary>
    /// One-element id list returned by GetHeroArray.
    /// </summary>
    public int[] heroArray;

    public DefBuffConditionSpraddleSpaceHero() {}
    public override void Parse(string value)
    {
		string[] tokens = value.Split(new char[]{ ';'});

        // 조건 1 : 마법사를 배치한다.
        // 조건 2 : 마법사,보병,마나원석 + - 마법사;보병;마나원석
        // 조건 3 : 마법사,보병 or 마나원석 or 마나원석 마법사;보병;마나원석

        // 범위
        this.count	= int.Parse(tokens[0]);
     
        // 범위 아이디
		this.heroId = int.Parse(tokens[1]);
        this.heroArray=new int[1] ;
        this.heroArray[0]=heroId;
        // Stored as the gap plus one, so a value of 1 becomes 2 and Check's offsets land just past
        // the gap.
        this.count++;
    }

    /// <summary>
    /// Looks at exactly two entries, index mySlot+count-1 and index mySlot-count-1, and passes if
    /// either has unitNo equal to heroId. With mySlot 3 and stored count 2 these are indices 4 and
    /// 0. The upper side is bounded by the smaller of the array length and the configured
    /// MaxHeroSlot.
    /// </summary>
    public override bool Check(int mySlot, cCastleDefenseUnit[] heroArray)
    {
        int maxStageSlotCount = Mathf.Min(heroArray.Length, Singleton<GameDataManager>.Instance.ClientConstant.constantData.CastleDefense.MaxHeroSlot);

        if(mySlot + this.count - 1 < maxStageSlotCount && heroArray[mySlot + this.count - 1].unitNo == this.heroId)
        {
            return true;
        }

        // Requiring mySlot-count >= 1 keeps the lower index at zero or above.
        if(mySlot - this.count >= 1 && heroArray[(mySlot - this.count) - 1].unitNo == this.heroId)
        {
            return true;
        }

        return false;
    }
    
    public override int[] GetHeroArray()
    {
        return heroArray;
    }
}

/// <summary>
/// 아처의 종족 영웅
/// </summary>
public class DefBuffConditionTotalArcherRace : IBuffConditionValueData
{
    /// <summary>
    /// Minimum number of equipped archers whose race must match.
    /// </summary>
    public int count;
    public DefBuffOperatorType operatorType;
    public DefRaceType[] raceTypeArray;

    public DefBuffConditionTotalArcherRace() {}
    public override void Parse(string value)
    {
		string[] tokens = value.Split(new char[]{ ';'});

        // 타입
        this.count= int.Parse(tokens[0]);
     
        // 타입
        this.operatorType = EnumHelpers<DefBuffOperatorType>.Convert(tokens[1]);

        // 종족 아이디 생성
        this.raceTypeArray = new DefRaceType[tokens.Length - 2];
        for ( int i = 0 ; i < this.raceTypeArray.Length; i++ )
        {
            this.raceTypeArray[i] = EnumHelpers<DefRaceType>.Convert(tokens[i + 2] );
		}
    }

    /// <summary>
    /// Ignores both arguments and counts, over the equipped archer list in NetDataManager, the
    /// archers whose race is in raceTypeArray. Each archer counts once even if its race is listed
    /// twice. Passes when that number reaches count, so a count of 0 always passes.
    /// </summary>
    public override bool Check(int mySlot, cCastleDefenseUnit[] heroArray)
    {
        int sum = 0;
        
        for(int i = 0 ; i < Singleton<NetDataManager>.Instance.CastleDefense.equippedArcherArray.Length ; ++i )
        {
            bool existing = false;

            DefUnitData unitData = Singleton<GameDataManager>.Instance.DefUnitDataHandler.GetData(Singleton<NetDataManager>.Instance.CastleDefense.equippedArcherArray[i].unitNo);
            UnitData target = Singleton<GameDataManager>.Instance.unitDataHandler.GetData(unitData.unitId);

            for(int j = 0 ; j < this.raceTypeArray.Length ; ++j )
            {
                switch(this.raceTypeArray[j])
                {
                    case DefRaceType.MILITIA:       if(target.race == EUnitRace.Militia)          existing = true;   break;
                    case DefRaceType.EMPIRE:        if(target.race == EUnitRace.Empire)           existing = true;   break;
                    case DefRaceType.GOBLIN:        if(target.race == EUnitRace.Goblin)           existing = true;   break;
                    case DefRaceType.LYCANTHROPE:   if(target.race == EUnitRace.Lycanthrope)      existing = true;   break;
                    case DefRaceType.ELF:           if(target.race == EUnitRace.Elf)              existing = true;   break;
                }
            }
            
            if(existing)
            {
                ++sum;
            }
        }
           
        return this.count <= sum;
    }
    
    public override DefRaceType[] GetRaceArray()
    {
        return this.raceTypeArray;
    }
}
