/*
 * Marks the next stage as new when it exists and is uncleared, unless the current stage is itself
 * still uncleared.
 */
using UnityEngine;

public class UINew_NextStage : UINewContentBase {
    public override bool IsActive()
    {
        if(Singleton<StageManager>.Instance.currentStageData == null)
            return false;

        int orderID = Singleton<StageManager>.Instance.currentStageData.orderId;

        // 현 스테이지가 NEW !
        if(IsNewStage(orderID))
            return false;

        // 다음 스테이지가 NEW ! 
        if(IsNewStage(orderID+1))
            return true;

        return false;
    }

    /// <summary>
    /// An order id with no stage data counts as not new, so the last stage never marks a next one.
    /// </summary>
    public bool IsNewStage(int orderID)
    {
        StageData cs = Singleton<GameDataManager>.Instance.StageTable.GetStageData_OrderID(orderID);

        if(cs == null)
            return false;

        // 이미 클리어한 스테이지!!!
        if(Singleton<PlayDataManager>.Instance.IsCleardStage(cs.id))
            return false;

        return true;
    }
}
