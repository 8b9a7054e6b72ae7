/// <summary>
/// 소환 조건 영웅 일 경우
/// </summary>
public class DefBuffConditionAppearHero : IBuffSecondConditionValueData
{
    public int heroId;
    /// <summary>
    /// One-element array holding heroId, returned by GetHeroArray.
    /// </summary>
    public int[] heroArray;

    public DefBuffConditionAppearHero() {}
    /// <summary>
    /// The whole value is a single hero id; non-numeric text makes int.Parse throw FormatException.
    /// </summary>
    public override void Parse(string value)
    {
        this.heroId = int.Parse(value);
        this.heroArray=new int[1] {this.heroId};
    }

    /// <summary>
    /// Passes only when an appearing unit exists, has type Hero, and its id equals heroId; a null
    /// appearUnitData fails at once.
    /// </summary>
    public override bool Check(DefBuffSecondConditionParameter parameter)
    {
        DefUnitData appearUnitData = parameter.appearUnitData;
        if(appearUnitData == null)

            return false;

        if(appearUnitData.unitType == DefUnitType.Hero)
        {       
            if(appearUnitData.id == this.heroId)
            {
                return true;
            }
        }

        return false;
    }

    public override int[] GetHeroArray()
    {
        return heroArray;
    }
}
/// <summary>
/// 퇴장 조건 영웅 일 경우
/// </summary>
public class DefBuffConditionDisappearHero : IBuffSecondConditionValueData
{
    public int heroId;
    public int[] heroArray;

    public DefBuffConditionDisappearHero() {}
    public override void Parse(string value)
    {
        this.heroId = int.Parse(value);
        this.heroArray=new int[1] {this.heroId};
    }

    /// <summary>
    /// Same test as DefBuffConditionAppearHero, but it reads disAppearUnitData, the unit leaving,
    /// instead of the one arriving.
    /// </summary>
    public override bool Check(DefBuffSecondConditionParameter parameter)
    {
        DefUnitData disAppearUnitData = parameter.disAppearUnitData;
        if(disAppearUnitData == null)
            return false;

        if(disAppearUnitData.unitType == DefUnitType.Hero)
        {       
            if(disAppearUnitData.id == this.heroId)
            {
                return true;
            }
        }

        return false;
    }

    public override int[] GetHeroArray()
    {
        return heroArray;
    }
}
/// <summary>
/// 소환 조건 종족 영웅 일 경우
/// </summary>
public class DefBuffConditionAppearHeroRace : IBuffSecondConditionValueData
{
    public DefRaceType[] raceTypeArray;

    public DefBuffConditionAppearHeroRace() {}
    /// <summary>
    /// Every semicolon-separated token is a race, with no count or operator in front.
    /// </summary>
    public override void Parse(string value)
    {
		string[] tokens = value.Split(new char[]{ ';'});

        // 종족 아이디 생성
        this.raceTypeArray = new DefRaceType[tokens.Length];
        for ( int i = 0 ; i < this.raceTypeArray.Length; i++ )
        {
            this.raceTypeArray[i] = EnumHelpers<DefRaceType>.Convert(tokens[i]);
		}
    }

    /// <summary>
    /// Passes when the appearing unit is a Hero whose UnitData race matches any listed race. A
    /// missing unit, a non-hero type or missing UnitData all fail.
    /// </summary>
    public override bool Check(DefBuffSecondConditionParameter parameter)
    {
        // 타입 실패
        DefUnitData appearUnitData = parameter.appearUnitData;
        if(appearUnitData == null)
            return false;

        // 영웅애들만..
        if(appearUnitData.unitType == DefUnitType.Hero)
        {
            UnitData unitData = Singleton<GameDataManager>.Instance.unitDataHandler.GetData(appearUnitData.unitId);
            if(unitData != null)
            {
                bool existing = false;

                for(int i = 0 ; i < this.raceTypeArray.Length ; ++i )
                {
                    // Only the five handled races can match; any other DefRaceType value leaves
                    // existing false.
                    switch(this.raceTypeArray[i])
                    {
                        case DefRaceType.MILITIA:       if(unitData.race == EUnitRace.Militia)          existing = true;   break;
                        case DefRaceType.EMPIRE:        if(unitData.race == EUnitRace.Empire)           existing = true;   break;
                        case DefRaceType.GOBLIN:        if(unitData.race == EUnitRace.Goblin)           existing = true;   break;
                        case DefRaceType.LYCANTHROPE:   if(unitData.race == EUnitRace.Lycanthrope)      existing = true;   break;
                        case DefRaceType.ELF:           if(unitData.race == EUnitRace.Elf)              existing = true;   break;
                    }
                }

                if(existing)
                {
                    return true;
                }
            }
        }

        return false;
    }
    public override DefRaceType[] GetRaceArray()
    {
        return this.raceTypeArray;
    }
}
/// <summary>
/// 퇴장 조건 종족 영웅 일 경우
/// </summary>
public class DefBuffConditionDisappearHeroRace : IBuffSecondConditionValueData
{
    public DefRaceType[] raceTypeArray;

    public DefBuffConditionDisappearHeroRace() {}
    public override void Parse(string value)
    {
		string[] tokens = value.Split(new char[]{ ';'});

        // 종족 아이디 생성
        this.raceTypeArray = new DefRaceType[tokens.Length];
        for ( int i = 0 ; i < this.raceTypeArray.Length; i++ )
        {
            this.raceTypeArray[i] = EnumHelpers<DefRaceType>.Convert(tokens[i]);
		}
    }
    
    /// <summary>
    /// Same race test as the appear version, applied to disAppearUnitData.
    /// </summary>
    public override bool Check(DefBuffSecondConditionParameter parameter)
    {
        // 타입 실패
        DefUnitData disAppearUnitData = parameter.disAppearUnitData;
        if(disAppearUnitData == null)
            return false;

        // 영웅애들만..
        if(disAppearUnitData.unitType == DefUnitType.Hero)
        {
            UnitData unitData = Singleton<GameDataManager>.Instance.unitDataHandler.GetData(disAppearUnitData.unitId);
            if(unitData != null)
            {
                bool existing = false;

                for(int i = 0 ; i < this.raceTypeArray.Length ; ++i )
                {
                    switch(this.raceTypeArray[i])
                    {
                        case DefRaceType.MILITIA:       if(unitData.race == EUnitRace.Militia)          existing = true;   break;
                        case DefRaceType.EMPIRE:        if(unitData.race == EUnitRace.Empire)           existing = true;   break;
                        case DefRaceType.GOBLIN:        if(unitData.race == EUnitRace.Goblin)           existing = true;   break;
                        case DefRaceType.LYCANTHROPE:   if(unitData.race == EUnitRace.Lycanthrope)      existing = true;   break;
                        case DefRaceType.ELF:           if(unitData.race == EUnitRace.Elf)              existing = true;   break;
                    }
                }

                if(existing)
                {
                    return true;
                }
            }
        }

        return false;
    }
    public override DefRaceType[] GetRaceArray()
    {
        return this.raceTypeArray;
    }
}
/// <summary>
/// 일정 웨이브마다 발동
/// </summary>
public class DefBuffConditionClearWave : IBuffSecondConditionValueData
{
    /// <summary>
    /// Wave index that must be exceeded before the periodic check applies.
    /// </summary>
    public int checkStartCount;
    /// <summary>
    /// Trigger period used as the modulo divisor; a value of 0 makes the modulo throw
    /// DivideByZeroException.
    /// </summary>
    public int stepCount;
    
    public DefBuffConditionClearWave() {}
    public override void Parse(string value)
    {
		string[] tokens = value.Split(new char[]{ ';'});

        this.checkStartCount = int.Parse(tokens[0]);
        this.stepCount = int.Parse(tokens[1]);
    }

    /// <summary>
    /// Fires only on a wave-clear event, when currentWaveIdx is strictly above checkStartCount and
    /// a multiple of stepCount. With start 5 and step 5, wave 5 fails the strict test and wave 10
    /// passes.
    /// </summary>
    public override bool Check(DefBuffSecondConditionParameter parameter)
    {
        if(parameter.clearWave == false)
        {
            return false;
        }
        
        if(parameter.currentWaveIdx > this.checkStartCount )
        {
            int result = parameter.currentWaveIdx % this.stepCount;
            if(result == 0)
                return true;
        }
        
        return false;
    }
}
/// <summary>
/// 등장하는 영웅이 N종족 연속으로 나온다.
/// </summary>
public class DefBuffConditionContinueHeroRace : IBuffSecondConditionValueData
{
    public DefRaceType[] raceTypeArray;
    
    public DefBuffConditionContinueHeroRace() {}
    public override void Parse(string value)
    {
		string[] tokens = value.Split(new char[]{ ';'});

        // 종족 아이디 생성
        this.raceTypeArray = new DefRaceType[tokens.Length];
        for ( int i = 0 ; i < this.raceTypeArray.Length; i++ )
        {
            this.raceTypeArray[i] = EnumHelpers<DefRaceType>.Convert(tokens[i]);
		}
    }

    /// <summary>
    /// Matches the tail of continueHeroes against raceTypeArray: the last race must match the
    /// newest hero, the race before it the previous hero, and so on. For races ELF;GOBLIN and a
    /// history ending A, B, B must be a goblin and A an elf. Fewer heroes than races, an empty race
    /// list, missing UnitData or any mismatch fails.
    /// </summary>
    public override bool Check(DefBuffSecondConditionParameter parameter)
    {
        int sum = parameter.continueHeroes.Count;
        
        // 조건보다 적으면
        if(this.raceTypeArray.Length > sum)
            return false;
        
        if(this.raceTypeArray.Length-1 < 0)
            return false;
                        
        // 연속된 종족 체크
        for(int i = this.raceTypeArray.Length-1 ; i >= 0 ; --i)
        {
            bool existing = false;
            // sum walks backward from the newest entry and drops by one for each race checked.
            DefUnitData unitData = parameter.continueHeroes[sum-1];
            UnitData target = Singleton<GameDataManager>.Instance.unitDataHandler.GetData(unitData.unitId);
            if(target != null)
            {
                switch(this.raceTypeArray[i])
                {
                    case DefRaceType.MILITIA:       if(target.race == EUnitRace.Militia)      existing    = true;     break;
                    case DefRaceType.EMPIRE:        if(target.race == EUnitRace.Empire)       existing    = true;     break;
                    case DefRaceType.GOBLIN:        if(target.race == EUnitRace.Goblin)       existing    = true;     break;
                    case DefRaceType.LYCANTHROPE:   if(target.race == EUnitRace.Lycanthrope)  existing    = true;     break;
                    case DefRaceType.ELF:           if(target.race == EUnitRace.Elf)          existing    = true;     break;
                }
            }

            if(existing == false)
            {
                return false;
            }

            sum--;
        }
        
        return true;
    }
    
    public override DefRaceType[] GetRaceArray()
    {
        return this.raceTypeArray;
    }
}
/// <summary>
/// 등장하는 영웅이 N마리 일때 버프의 효과 발동
/// </summary>
public class DefBuffConditionAppearHeroNumber : IBuffSecondConditionValueData
{
    public int[] appearHeroNumber;
    
    public DefBuffConditionAppearHeroNumber() {}
    public override void Parse(string value)
    {
		string[] tokens = value.Split(new char[]{ ';'});

        this.appearHeroNumber = new int[tokens.Length];
        for ( int i = 0 ; i < this.appearHeroNumber.Length; i++ )
        {
			appearHeroNumber[i] = int.Parse( tokens[i] );
		}
    }

    /// <summary>
    /// Needs an appearing unit, then passes when currentWaveIdx equals any listed number.
    /// </summary>
    public override bool Check(DefBuffSecondConditionParameter parameter)
    {
        if(parameter.appearUnitData == null)
            return false;

        for(int i = 0 ; i < this.appearHeroNumber.Length ; ++i)
        {
            if(this.appearHeroNumber[i] == parameter.currentWaveIdx )
                return true;
        }

        return false;
    }
}
