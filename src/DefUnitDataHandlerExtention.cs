/*
 * Fills derived fields on each loaded DefUnitData: a grade icon and the stage order ids where the
 * hero is gained. Both source tables must be loaded first.
 */
using System.Collections.Generic;

public static class DefUnitDataHandlerExtention
{
    public static void Init(this GenericDataHandler<DefUnitData> instance)
    {
        List<DefUnitData> list = instance.GetDataList();
        int cnt = list.Count;
        for ( int i = 0; i < cnt; i++ )
        {
            DefUnitData data = list[i];

            // Uses cost as the key, since DefUnitGradeIconData sets its id from cost; a missing
            // entry leaves an empty icon string.
            DefUnitGradeIconData gradeIconData = Singleton<GameDataManager>.Instance.DefUnitGradeIconDataHandler.GetData(data.cost);
            data.gradeIcon = gradeIconData != null ? gradeIconData.icon : string.Empty;
            data.gainStageOderIDArray = Singleton<GameDataManager>.Instance.StageTable.FindGainedHeroStageOrderID(data.id);
        }
    }
}
