/*
 * Static helpers for the castle defense screens: they map unit types and races to filter values,
 * text and sprite names, and load portrait, race frame and race mark textures through three static
 * caches. The atlas builders read unit lists from NetDataManager, pull textures through the same
 * cached loaders and pass the collected list to AtlasManager. The caches hold textures until
 * TextureCasheClear empties them. Two comparators give the sort orders for unit cards.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class CastleDefenseUtil
{
    /// <summary>
    /// Keyed by the icon or file name, and shared by both string-keyed LoadHeroPortrait overloads,
    /// so a given name is loaded once whichever overload asks first.
    /// </summary>
    public static Dictionary<string, Texture2D> characterTextureCache = new Dictionary<string, Texture2D>();
    /// <summary>
    /// Keyed by the race cast to int; the UnitData and DefRaceType overloads of LoadRaceFrame share
    /// entries because both key on the EUnitRace value.
    /// </summary>
    public static Dictionary<int, Texture2D> raceFrameTextureCache = new Dictionary<int, Texture2D>();
    /// <summary>
    /// Same keying as raceFrameTextureCache, but for the race mark icons.
    /// </summary>
    public static Dictionary<int, Texture2D> raceMarkTextureCache = new Dictionary<int, Texture2D>();

    /// <summary>
    /// Converts the race to its filter value and hands both, as ints, to DirtyFlagInt.Has; a race
    /// outside the five known ones is tested as EtcRace.
    /// </summary>
    public static bool IsUnitFilter_Race(UnitFilter filter, EUnitRace raceType)
    {
        UnitFilter filter_Race = ConvertRaceToFilterRace(raceType);
        return DirtyFlagInt.Has((int)filter, (int)filter_Race);
    }

    /// <summary>
    /// Only Hero, Archer and Gate have filter values; every other unit type yields UnitFilter.None.
    /// </summary>
    public static UnitFilter ConvertUnitToFilterUnitType(DefUnitType unitType)
    {
        if (unitType == DefUnitType.Hero)
        {
            return UnitFilter.Hero;
        }
        else if (unitType == DefUnitType.Archer)
        {
            return UnitFilter.Archer;
        }
        else if (unitType == DefUnitType.Gate)
        {
            return UnitFilter.Gate;
        }

        return UnitFilter.None;
    }

    /// <summary>
    /// Any race not listed in the switch falls through to UnitFilter.EtcRace.
    /// </summary>
    public static UnitFilter ConvertRaceToFilterRace(EUnitRace raceType)
    {
        switch (raceType)
        {
            case EUnitRace.Militia:
                return UnitFilter.Militia;
            case EUnitRace.Empire:
                return UnitFilter.Empire;
            case EUnitRace.Goblin:
                return UnitFilter.Goblin;
            case EUnitRace.Elf:
                return UnitFilter.Elf;
            case EUnitRace.Lycanthrope:
                return UnitFilter.Lycanthrope;
        }

        return UnitFilter.EtcRace;
    }

    /// <summary>
    /// A buffID of 0 gets the empty-slot sprite whatever the value of active.
    /// </summary>
    public static string GetSkillSpriteName(int buffID, bool active)
    {
        if (buffID == 0)
        {
            return "DefBattle_HeroSkillEmpty_Img";
        }

        return active ? "DefBattle_HeroSkillActive_Img" : "DefBattle_HeroSkillDeactive_Img";
    }

    /// <summary>
    /// GetDefUnitRace fills defRaceType through the ref argument; when it returns false the MILITIA
    /// start value is ignored and an empty string is returned.
    /// </summary>
    public static string GetUnitRaceName(DefUnitData data)
    {
        DefRaceType defRaceType = DefRaceType.MILITIA;
        if (Singleton<CastleDefenseManager>.Instance.GetDefUnitRace(data, ref defRaceType) == true)
        {
            return GetUnitRaceName(defRaceType);
        }

        return string.Empty;
    }

    public static string GetUnitRaceName(DefRaceType defRaceType)
    {
        // The conversion maps unknown DefRaceType values to Militia, so each input reaches one of
        // the switch cases below.
        EUnitRace unitRace = ConvertDefRaceToUnitRace(defRaceType);
        int textNo = 0;

        switch (unitRace)
        {
            case EUnitRace.Militia:
                textNo = 10011;
                break;
            case EUnitRace.Empire:
                textNo = 10012;
                break;
            case EUnitRace.Goblin:
                textNo = 10013;
                break;
            case EUnitRace.Elf:
                textNo = 10014;
                break;
            case EUnitRace.Lycanthrope:
                textNo = 10015;
                break;
        }

        // A textNo still at 0 means no case matched, and an empty string is returned instead of a
        // text lookup.
        if (textNo > 0)
        {
            return Singleton<GameDataManager>.Instance.textDataHandler.GetText(textNo);
        }

        return string.Empty;
    }

    public static string GetRaceFrameTextureName(UnitData data)
    {
        if (data == null)
        {
            return string.Empty;
        }

        // Formatting the enum writes its member name, so a race of Elf gives "Race_Elf".
        return string.Format("Race_{0}", data.race);
    }

    public static Material LoadCommonUnitMaterial(DefUnitData defUnitData, bool isNewMaterial = false)
    {
        string resourcePath = string.Format("{0}/EmptyUnitMat", "2.Materials/3.UiMaterials/CastleDefense");
        // The material is loaded with whatever resource type GameFramework reports, unlike the
        // texture loaders, which use ResourceType.Anything.
        Material material = ProjectA.Util.ResourceLoad<Material>(Singleton<GameFramework>.Instance.GetResourceType(), resourcePath);

        if (null != material)
        {
            // With isNewMaterial the loaded material is copied first, so setting mainTexture
            // changes only the copy; otherwise the texture is set on the material the loader
            // returned, and every user of that material sees it.
            if (isNewMaterial == true)
            {
                material = new Material(material);
            }

            material.mainTexture = LoadHeroPortrait(defUnitData);
        }

        return material;
    }

    /// <summary>
    /// Returns null for null data; otherwise the texture is looked up by data.icon in
    /// characterTextureCache, and loaded and stored on a miss.
    /// </summary>
    public static Texture2D LoadHeroPortrait(DefUnitData data)
    {
        if (data == null)
        {
            return null;
        }

        Texture2D texture2D;
        if (characterTextureCache.TryGetValue(data.icon, out texture2D) == true)
        {
            return texture2D;
        }

        texture2D = ProjectA.Util.ResourceLoad<Texture2D>(ProjectA.ResourceType.Anything, string.Format("{0}/{1}", "5.Textures/3.UI/HeroPortrait", data.icon));
        // The result is stored even when the load returned null, so later calls find the key and
        // return that null without loading again.
        characterTextureCache.Add(data.icon, texture2D);
        return texture2D;
    }

    public static Texture2D LoadHeroPortrait(string fileName)
    {
        if (string.IsNullOrEmpty(fileName) == true)
        {
            return null;
        }

        Texture2D texture2D;
        if (characterTextureCache.TryGetValue(fileName, out texture2D) == true)
        {
            return texture2D;
        }

        texture2D = ProjectA.Util.ResourceLoad<Texture2D>(ProjectA.ResourceType.Anything, string.Format("{0}/{1}", "5.Textures/3.UI/HeroPortrait", fileName));
        characterTextureCache.Add(fileName, texture2D);
        return texture2D;
    }

    /// <summary>
    /// Resolves the portrait id to a file name through UserPortraitDataHandler and reuses the
    /// file-name overload, so its cache applies; an unknown id returns null.
    /// </summary>
    public static Texture2D LoadHeroPortrait(int userPortraitId)
    {
        UserPortraitData userPortraitData = Singleton<GameDataManager>.Instance.UserPortraitDataHandler.GetData(userPortraitId);
        if (userPortraitData == null)
        {
            return null;
        }

        return LoadHeroPortrait(userPortraitData.fileName);
    }

    public static Texture2D LoadRaceFrame(UnitData data)
    {
        if (data == null)
        {
            return null;
        }

        Texture2D texture2D;
        if (raceFrameTextureCache.TryGetValue((int)data.race, out texture2D) == true)
        {
            return texture2D;
        }

        // The race enum name goes into the file name, so Goblin loads "Race_Goblin" from the hero
        // portrait folder.
        texture2D = ProjectA.Util.ResourceLoad<Texture2D>(ProjectA.ResourceType.Anything, string.Format("{0}/Race_{1}", "5.Textures/3.UI/HeroPortrait", data.race));
        raceFrameTextureCache.Add((int)data.race, texture2D);
        return texture2D;
    }

    public static Texture2D LoadRaceMark(UnitData data)
    {
        if (data == null)
        {
            return null;
        }

        Texture2D texture2D;
        if (raceMarkTextureCache.TryGetValue((int)data.race, out texture2D) == true)
        {
            return texture2D;
        }

        // Race marks come from the hero race icon folder as "Common_HeroRace_" plus the race name.
        texture2D = ProjectA.Util.ResourceLoad<Texture2D>(ProjectA.ResourceType.Anything, string.Format("{0}/Common_HeroRace_{1}", "5.Textures/3.UI/HeroRaceIcon", data.race));
        raceMarkTextureCache.Add((int)data.race, texture2D);
        return texture2D;
    }

    /// <summary>
    /// Converts to EUnitRace first so the cache key and file name match those of the UnitData
    /// overload; an unknown DefRaceType loads the Militia frame.
    /// </summary>
    public static Texture2D LoadRaceFrame(DefRaceType defRaceType)
    {
        EUnitRace unitRace = ConvertDefRaceToUnitRace(defRaceType);
        Texture2D texture2D;
        if (raceFrameTextureCache.TryGetValue((int)unitRace, out texture2D) == true)
        {
            return texture2D;
        }

        texture2D = ProjectA.Util.ResourceLoad<Texture2D>(ProjectA.ResourceType.Anything, string.Format("{0}/Race_{1}", "5.Textures/3.UI/HeroPortrait", unitRace));
        raceFrameTextureCache.Add((int)unitRace, texture2D);
        return texture2D;
    }

    public static Texture2D LoadRaceMark(DefRaceType defRaceType)
    {
        EUnitRace unitRace = ConvertDefRaceToUnitRace(defRaceType);
        Texture2D texture2D;
        if (raceMarkTextureCache.TryGetValue((int)unitRace, out texture2D) == true)
        {
            return texture2D;
        }

        texture2D = ProjectA.Util.ResourceLoad<Texture2D>(ProjectA.ResourceType.Anything, string.Format("{0}/Common_HeroRace_{1}", "5.Textures/3.UI/HeroRaceIcon", unitRace));
        raceMarkTextureCache.Add((int)unitRace, texture2D);
        return texture2D;
    }

    /// <summary>
    /// Loads one 118x118 portrait per unit in the castle defense unit list, skipping failed loads,
    /// and builds the Heroes atlas from them; these loads bypass characterTextureCache.
    /// </summary>
    public static void BuildUnitAtlas()
    {
        string resourcePath = string.Empty;
        List<Texture2D> texture2DList = new List<Texture2D>();
        for (int i = 0; i < NetDataManager.Instance.CastleDefense.unitArray.Length; i++)
        {
            cCastleDefenseUnit unit = NetDataManager.Instance.CastleDefense.unitArray[i];
            DefUnitData defUnitData = GameDataManager.Instance.DefUnitDataHandler.GetData(unit.unitNo);
            if (defUnitData != null)
            {
                resourcePath = string.Format("{0}/HeroPortrait/{1}Portrait118x118_Img", "5.Textures/3.UI", defUnitData.icon);
            }

            Texture2D texture2D = ProjectA.Util.ResourceLoad<Texture2D>(Singleton<GameFramework>.Instance.GetResourceType(), resourcePath);
            if(null == texture2D)
            {
                continue;
            }

            texture2DList.Add(texture2D);
        }

        AtlasManager.Instance.BuildAtlas(AtlasManager.AtlasName.Heroes, texture2DList);
    }

    /// <summary>
    /// Builds the Deck atlas from the portraits of deployed hero units followed by one race frame
    /// per distinct race among them; an empty or null unit list returns without building anything.
    /// </summary>
    public static void BuildDeckAtlas()
    {
        if (NetDataManager.Instance.CastleDefense.unitArray.IsNullOrEmpty() == true)
        {
            return;
        }

        Dictionary<EUnitRace, UnitData> raceDic = new Dictionary<EUnitRace, UnitData>();
        List<Texture2D> texture2DList = new List<Texture2D>();
        for (int i = 0; i < NetDataManager.Instance.CastleDefense.unitArray.Length; i++)
        {
            cCastleDefenseUnit unit = NetDataManager.Instance.CastleDefense.unitArray[i];
            // Only units with a nonzero slot and a unitType of 1 are added to the atlas.
            if (unit.slot == 0 || unit.unitType != 1)
            {
                continue;
            }

            DefUnitData defUnitData = GameDataManager.Instance.DefUnitDataHandler.GetData(unit.unitNo);            
            // A null defUnitData yields a null texture here, so the continue below is reached
            // before defUnitData.unitId is read.
            Texture2D texture2D = LoadHeroPortrait(defUnitData);
            if (null == texture2D)
            {
                continue;
            }

            UnitData unitData = GameDataManager.Instance.unitDataHandler.GetData(defUnitData.unitId);
            // Only the first UnitData seen for each race is kept; it only supplies the race for
            // LoadRaceFrame, so one frame per race is added.
            if (unitData != null && raceDic.ContainsKey(unitData.race) == false)
            {
                raceDic.Add(unitData.race, unitData);
            }

            texture2DList.Add(texture2D);
        }

        // Frames are added after all portraits, so portraits come first in the list handed to
        // BuildAtlas.
        Dictionary<EUnitRace, UnitData>.Enumerator e = raceDic.GetEnumerator();
        while (e.MoveNext())
        {
            Texture2D texture2D = LoadRaceFrame(e.Current.Value);
            if (null == texture2D)
            {
                continue;
            }

            texture2DList.Add(texture2D);
        }

        AtlasManager.Instance.BuildAtlas(AtlasManager.AtlasName.Deck, texture2DList);
    }

    /// <summary>
    /// Same steps as BuildDeckAtlas, but reads the Boss unit list and builds the BossDeck atlas.
    /// </summary>
    public static void BuildBossDeckAtlas()
    {
        if (NetDataManager.Instance.Boss.unitArray.IsNullOrEmpty() == true)
        {
            return;
        }

        Dictionary<EUnitRace, UnitData> raceDic = new Dictionary<EUnitRace, UnitData>();
        List<Texture2D> texture2DList = new List<Texture2D>();
        for (int i = 0; i < NetDataManager.Instance.Boss.unitArray.Length; i++)
        {
            cCastleDefenseUnit unit = NetDataManager.Instance.Boss.unitArray[i];
            if (unit.slot == 0 || unit.unitType != 1)
            {
                continue;
            }

            DefUnitData defUnitData = GameDataManager.Instance.DefUnitDataHandler.GetData(unit.unitNo);
            Texture2D texture2D = LoadHeroPortrait(defUnitData);
            if (null == texture2D)
            {
                continue;
            }

            UnitData unitData = GameDataManager.Instance.unitDataHandler.GetData(defUnitData.unitId);
            if (unitData != null && raceDic.ContainsKey(unitData.race) == false)
            {
                raceDic.Add(unitData.race, unitData);
            }

            texture2DList.Add(texture2D);
        }

        Dictionary<EUnitRace, UnitData>.Enumerator e = raceDic.GetEnumerator();
        while (e.MoveNext())
        {
            Texture2D texture2D = LoadRaceFrame(e.Current.Value);
            if (null == texture2D)
            {
                continue;
            }

            texture2DList.Add(texture2D);
        }

        AtlasManager.Instance.BuildAtlas(AtlasManager.AtlasName.BossDeck, texture2DList);
    }

    /// <summary>
    /// The configured default cost plus the legion level: a default of 10 at level 3 gives 13.
    /// </summary>
    public static int CalcMaxCost(int legionLevel)
    {
        return GameDataManager.Instance.GameConstant.constantData.CastleDefense.DefDefaultCost + legionLevel;
    }

    /// <summary>
    /// Any value not in the switch falls back to EUnitRace.Militia.
    /// </summary>
    public static EUnitRace ConvertDefRaceToUnitRace(DefRaceType raceType)
    {
        switch (raceType)
        {
            case DefRaceType.MILITIA:    return EUnitRace.Militia;
            case DefRaceType.EMPIRE:     return EUnitRace.Empire;
            case DefRaceType.GOBLIN:     return EUnitRace.Goblin;
            case DefRaceType.ELF:        return EUnitRace.Elf;
            case DefRaceType.LYCANTHROPE:return EUnitRace.Lycanthrope;
        }

        return EUnitRace.Militia;
    }

    /// <summary>
    /// Sort types other than Cost and Level leave the list in its current order.
    /// </summary>
    public static void SortUnitCard(List<UnitCardData> list, UnitSortType sortType)
    {
        switch (sortType)
        {
            case UnitSortType.Cost: list.Sort(SortUnitByCost); break;
            case UnitSortType.Level: list.Sort(SortUnitByLevel); break;
        }
    }

    /// <summary>
    /// Owned cards come before cards with noneUnit set. Owned cards order by level, then exp, then
    /// cost, each descending. Unowned cards order by gainedStageOrderID ascending, then cost
    /// descending. Ties end on charID ascending.
    /// </summary>
    public static int SortUnitByLevel(UnitCardData data1, UnitCardData data2)
    {
        if (!data1.noneUnit && data2.noneUnit)
        {
            return -1;
        }
        else if (data1.noneUnit && !data2.noneUnit)
        {
            return 1;
        }
        else if (data1.noneUnit && data2.noneUnit)
        {
            // A zero stage order id counts as int.MaxValue, so cards without one sort after those
            // with one: ids 3 and 0 put the card with 3 first.
            int index1 = data1.gainedStageOrderID != 0 ? data1.gainedStageOrderID : int.MaxValue;
            int index2 = data2.gainedStageOrderID != 0 ? data2.gainedStageOrderID : int.MaxValue;
            if (index1 > index2)
            {
                return 1;
            }
            else if (index1 < index2)
            {
                return -1;
            }

            if (data1.cost > data2.cost) { return -1; }
            else if (data1.cost < data2.cost) { return 1; }
        }
        else
        {
            if (data1.level > data2.level) { return -1; }
            else if (data1.level < data2.level) { return 1; }

            if (data1.exp > data2.exp) { return -1; }
            else if (data1.exp < data2.exp) { return 1; }

            if (data1.cost > data2.cost) { return -1; }
            else if (data1.cost < data2.cost) { return 1; }
        }

        return data1.charID.CompareTo(data2.charID);
    }

    /// <summary>
    /// Same grouping as SortUnitByLevel, but owned cards compare cost first, then level, then exp,
    /// all descending, before the charID tie-break.
    /// </summary>
    public static int SortUnitByCost(UnitCardData data1, UnitCardData data2)
    {
        if (!data1.noneUnit && data2.noneUnit)
        {
            return -1;
        }
        else if (data1.noneUnit && !data2.noneUnit)
        {
            return 1;
        }
        else if (data1.noneUnit && data2.noneUnit)
        {
            int index1 = data1.gainedStageOrderID != 0 ? data1.gainedStageOrderID : int.MaxValue;
            int index2 = data2.gainedStageOrderID != 0 ? data2.gainedStageOrderID : int.MaxValue;
            if (index1 > index2)
            {
                return 1;
            }
            else if (index1 < index2)
            {
                return -1;
            }

            if (data1.cost > data2.cost) { return -1; }
            else if (data1.cost < data2.cost) { return 1; }
        }
        else
        {            
            if (data1.cost > data2.cost) { return -1; }
            else if (data1.cost < data2.cost) { return 1; }

            if (data1.level > data2.level) { return -1; }
            else if (data1.level < data2.level) { return 1; }

            if (data1.exp > data2.exp) { return -1; }
            else if (data1.exp < data2.exp) { return 1; }
        }

        return data1.charID.CompareTo(data2.charID);
    }

    /// <summary>
    /// After this every texture loader goes back to the resource loader on its next call for each
    /// key.
    /// </summary>
    public static void TextureCasheClear()
    {
        characterTextureCache.Clear();
        raceFrameTextureCache.Clear();
        raceMarkTextureCache.Clear();
    }
}
