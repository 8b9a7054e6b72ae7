/*
 * Builds lists of gacha results from the gacha table. GachaDataExtention.Init groups the handler's
 * rows by item id into static normal and premium dictionaries. CreateFakeData then has the shared
 * GachaFakeGroup sort one dictionary into legend, rare and other buckets, leaving out skipped item
 * ids. For each requested result it draws a tier from weighted odds, then an entry from that
 * tier's bucket, then one row from that entry's gacha list. Init must run before CreateFakeData,
 * and all of this state is static and shared between calls.
 */
using System;
using System.Collections.Generic;

public class GachaFakeGroup
{
    /// <summary>
    /// Parsing clears all three buckets before refilling them, so the group only reflects the
    /// dictionary from its latest call.
    /// </summary>
    List<GachaFakeData> itemList = new List<GachaFakeData>();
    List<GachaFakeData> rareUnitList = new List<GachaFakeData>();
    List<GachaFakeData> legendUnitList = new List<GachaFakeData>();

    public GachaFakeGroup()
    {
    }
    public void Parsing(Dictionary<int, GachaFakeData> dict, cGachaItemInfo[] skipArray)
    {
        itemList.Clear();
        rareUnitList.Clear();
        legendUnitList.Clear();

        var iterator = dict.GetEnumerator();
        while (iterator.MoveNext())
        {
            // The skip test uses the dictionary key, which Init sets to the item id.
            if (HasSkip(skipArray, iterator.Current.Key))
                continue;
            Append(iterator.Current.Value);
        }
    }
    public bool HasSkip(cGachaItemInfo[] skipArray, int findItemID)
    {
        // A null or empty skip array skips nothing.
        if (skipArray.IsNullOrEmpty())
            return false;

        for (int i = 0; i < skipArray.Length; ++i)
        {
            if (skipArray[i].itemNo == findItemID)
                return true;
        }
        return false;
    }

    public void Append(GachaFakeData gachaFakeData)
    {
        // Entries whose item lookup failed in Init go into no bucket.
        if (gachaFakeData.itemData == null)
            return;

        GachaProbabilityType type = GachaProbabilityType.Etc;
        if (gachaFakeData.itemData.IsDefenseUnit())
        {
            // IsDefenseUnit guarantees exactly one value in typeVal2Array, and that value is used
            // as the defense unit id. Grades other than Legend and Rare keep the Etc type.
            DefUnitGradeType grade = FindUnitGrade(gachaFakeData.itemData.typeVal2Array.First());

            switch (grade)
            {
                case DefUnitGradeType.Legend:
                    type = GachaProbabilityType.Legend;
                    break;
                case DefUnitGradeType.Rare:
                    type = GachaProbabilityType.Rare;
                    break;
            }
        }

        List<GachaFakeData> gachaList = FindGachaList(type);
        gachaList.Add(gachaFakeData);
    }
    List<GachaFakeData> FindGachaList(GachaProbabilityType type)
    {
        switch (type)
        {
            case GachaProbabilityType.Legend:
                return legendUnitList;
            case GachaProbabilityType.Rare:
                return rareUnitList;
            default:
                return itemList;
        }
    }
    DefUnitGradeType FindUnitGrade(int charID)
    {
        var defUnitData = Singleton<GameDataManager>.Instance.DefUnitDataHandler.GetData(charID);
        if (defUnitData == null)
            return DefUnitGradeType.Normal;

        return defUnitData.unitGrade;
    }
    public GachaData Generator(GachaProbabilityType type)
    {
        var targetList = FindGachaList(type);
        if (targetList == null || targetList.IsNullOrEmpty())
            return null;

        // Picks an entry from the bucket, then a row from that entry's list. An empty bucket
        // returns null above, so a drawn tier with no entries yields no result.
        return targetList.FindItem_Random().gachaList.FindItem_Random();
    }
}

public static class GachaDataExtention
{
    public static float sumProbability = 0;
    public static List<float> gachaProbabilityList = new List<float>();
    public static Dictionary<int, GachaFakeData> normalDict = new Dictionary<int, GachaFakeData>();
    public static Dictionary<int, GachaFakeData> premiumDict = new Dictionary<int, GachaFakeData>();
    public static List<GachaData> gachaFakeList = new List<GachaData>();
    public static GachaFakeGroup gachaFakeGroup = new GachaFakeGroup();

    /// <summary>
    /// Groups the gacha rows by item id into normalDict or premiumDict. Every non-Normal type goes
    /// to premiumDict. The static lists are cleared first, so a call with a replaced handler
    /// drops the rows of the old one.
    /// </summary>
    public static void Init(this GenericDataHandler<GachaData> instance)
    {
        sumProbability = 0;
        gachaProbabilityList.Clear();
        normalDict.Clear();
        premiumDict.Clear();

        //임시로ㅡ 하드코딩
        gachaProbabilityList.Add(2);
        gachaProbabilityList.Add(5);
        gachaProbabilityList.Add(93);

        foreach (var prob in gachaProbabilityList)
        {
            sumProbability += prob;
        }

        var list = instance.GetDataList();
        for (int i = 0; i < list.Count; ++i)
        {
            var gachaData = list[i];
            // Null rows and rows with zero or negative probability never enter either dictionary.
            if (gachaData == null || gachaData.probability <= 0)
                continue;

            var dict = (gachaData.gachaType == GachaType.Normal) ? normalDict : premiumDict;
            GachaFakeData outData;
            // Rows that share an item id are merged into one GachaFakeData. Its gachaType and
            // itemData come from the first such row, and any later rows are only added to its
            // gachaList.
            if (dict.TryGetValue(gachaData.itemID, out outData))
            {
                outData.gachaList.Add(gachaData);
            }
            else
            {
                outData = new GachaFakeData();
                outData.gachaType = gachaData.gachaType;
                outData.itemID = gachaData.itemID;
                outData.itemData = Singleton<GameDataManager>.Instance.itemDataHandler.GetData(gachaData.itemID);
                outData.gachaList = new List<GachaData>();
                outData.gachaList.Add(gachaData);

                dict.Add(gachaData.itemID, outData);
            }
        }
    }

    public static List<GachaData> CreateFakeData(this GenericDataHandler<GachaData> instance, GachaType gachaType, cGachaItemInfo[] skipArray, int count)
    {
        var dict = (gachaType == GachaType.Normal) ? normalDict : premiumDict;
        // Rebuilds the shared group's buckets on every call, from the dictionary that matches the
        // requested type.
        gachaFakeGroup.Parsing(dict, skipArray);

        // The static gachaFakeList is returned directly, so the next call replaces the contents of
        // a list a caller may still hold.
        gachaFakeList.Clear();
        for (int i = 0; i < count; ++i)
        {
            var type = CalcProbabilityType();
            var gachaData = gachaFakeGroup.Generator(type);
            // A tier with an empty bucket adds nothing, so the result can hold fewer than count
            // items.
            if (gachaData == null)
                continue;

            gachaFakeList.Add(gachaData);
        }
        return gachaFakeList;
    }

    /// <summary>
    /// Walks cumulative bounds over the weights. With 2, 5, 93 and a roll of 4.0, the first
    /// interval [0,2] misses and the second [2,7] hits, so 1 is returned. A roll exactly on a
    /// shared bound goes to the lower index because that interval is checked first. An empty weight
    /// list returns Etc.
    /// </summary>
    public static GachaProbabilityType CalcProbabilityType()
    {
        float front = 0;
        float back = 0;
        float randomValue = UnityEngine.Random.Range(0, sumProbability);

        for (int i = 0; i < gachaProbabilityList.Count; ++i)
        {
            back += gachaProbabilityList[i];
            if (front <= randomValue && back >= randomValue)
            {
                return (GachaProbabilityType)i;
            }

            front = back;
        }
        return GachaProbabilityType.Etc;
    }
}
