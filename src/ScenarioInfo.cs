/// <summary>
/// Holds the begin-stage request and response, the finish-stage response, a reward data id, and
/// kiosk and start-item int arrays, which ClearItemList resets to null.
/// </summary>
public class ScenarioInfo 
{
    public cCG_SCENARIO_BEGIN_STAGE_REQ scenarioBeginStageReq = null;
    public cGC_SCENARIO_BEGIN_STAGE_RES scenarioBeginStageRes = null;
    public cGC_SCENARIO_FINISH_STAGE_RES scenarioFinishStageRes = null;
    public int reqRewardDataId = 0;

    public int[] registerKioskList = null;
    public int[] playStartItemList = null;

    public void ClearItemList()
    {
        registerKioskList = null;
        playStartItemList = null;
    }
}
