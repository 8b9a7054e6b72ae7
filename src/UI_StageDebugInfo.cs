/*
 * Holds label references for a stage debug panel; its Awake and Update bodies are empty, so no
 * code here fills these labels or the constant's text.
 */
using UnityEngine;

public class UI_StageDebugInfo : UIBase
{
    private const int VictoryCondition2TextId = 551;
    public UILabel labelStageName;
    public UILabel labelStageId;
    public UILabel labelSceneName;
    public UILabel labelScore;
    public UILabel labelScoreClear;
    public UILabel labelScoreHero;
    public UILabel labelScoreLegend;
    public UILabel labelSoldierCount;
    public UILabel labelMp;
    public UILabel labelVictoryCondition1;
    public UILabel labelVictoryCondition2;

    private void Awake()
    {
    }

    private void Update()
    {
    }
}
