/*
 * On Awake, hands clones of the component's stage variables to the StageManager singleton and
 * publishes the stage's lighting as shader globals.
 */
using UnityEngine;

public class StageSetup : MonoBehaviourExtend {

    public StageSettingVariable stageSettingVariable;
    public StageBattleVariable stageBattleVariable;
    public StageMode stageMode;
    public int stageId = 1;
	
	public void Awake()
	{
		Singleton<StageManager>.Instance.stageSettingVariable = stageSettingVariable.Clone();
		Singleton<StageManager>.Instance.stageBattleVariable = stageBattleVariable.Clone();

        // Packs the light direction into xyz and planPosZ into w of a single vector.
        Shader.SetGlobalVector("_gLightPos", new Vector4(stageSettingVariable.lightDirection.x,
            stageSettingVariable.lightDirection.y,
            stageSettingVariable.lightDirection.z,
            stageSettingVariable.planPosZ));

        // With no texture set, Unity's white texture is bound instead.
        if (stageSettingVariable.texture2d == null)
            Shader.SetGlobalTexture("_gLightMap", Texture2D.whiteTexture);
        else
            Shader.SetGlobalTexture("_gLightMap", stageSettingVariable.texture2d);

        Shader.SetGlobalColor("_gShadowColor", stageSettingVariable.shadowColor);
	}

}
