/*
 * Keeps the castle-defense header labels in step with NetDataManager's castle-defense data. Awake
 * subscribes to the cost and legion-info change events, then pushes the current values once so the
 * labels are right before any event fires. OnDestroy removes both handlers. The cost handler shows
 * the cost against the maximum cost. The legion handler shows the level, the experience and a
 * progress bar scaled by the level's experience cap.
 */
using UnityEngine;

public class UICastleDefensePlayerInfo : MonoBehaviour 
{
	public UILabel labelLevel;
    public UILabelNumeric labelCost;
    public UILabel labelMaxCost;
    public UILabel labelExp;
    public UILabel labelMaxExp;
	public UIProgressBar labelExpProgress;

	void Awake()
    {
		var castleDefense = Singleton<NetDataManager>.Instance.CastleDefense;
		castleDefense.OnChangeCostListener += this.OnNotify_ChangeCost;
		castleDefense.OnChangeLegionInfosListener += this.OnNotify_ChangeLegionInfos;

		this.OnNotify_ChangeCost(castleDefense.GetCost());
		this.OnNotify_ChangeLegionInfos(castleDefense.legionLevel,castleDefense.legionExp);
	}

	void OnDestroy()
	{
		// Handlers are removed only while the manager instance still exists, so teardown does not
		// reach through Instance after it is gone.
		if(Singleton<NetDataManager>.IsExistInstance())
		{
			Singleton<NetDataManager>.Instance.CastleDefense.OnChangeCostListener -= this.OnNotify_ChangeCost;
			Singleton<NetDataManager>.Instance.CastleDefense.OnChangeLegionInfosListener -= this.OnNotify_ChangeLegionInfos;
		}
	}

	private void OnNotify_ChangeCost(int cost)
	{
        int maxCost = Singleton<NetDataManager>.Instance.CastleDefense.GetMaxCost();

        labelCost.limitValue    = maxCost;
        labelCost.value         = cost;
        labelMaxCost.text       = string.Format("/ {0}", maxCost);
	}

	private void OnNotify_ChangeLegionInfos(int level, int exp)
	{
		labelLevel.text = level.ToString();
		int max = DefCombatLevelDataExtention.FindExpMax(Singleton<GameDataManager>.Instance.DefCombatLevelDataHandler,level);
		// labelExp and labelMaxExp are optional, but labelLevel and labelExpProgress are used
		// without checks and must be assigned.
		if (null != labelExp)
        {
            labelExp.text = exp.ToString();
        }

        if (null != labelMaxExp)
        {
		    labelMaxExp.text = string.Format(" / {0}", max);
        }
		// Progress is experience over the cap looked up for this level: for example, 30 exp with a
		// cap of 120 gives 0.25.
		labelExpProgress.value = (float)exp / (float)max;
	}
}
