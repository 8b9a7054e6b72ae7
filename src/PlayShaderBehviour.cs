/*
 * Runs a shader animation as a coroutine started on this component, either on one renderer or on a
 * list of model material entries. Each public PlayShader overload either takes a ready ShaderInfo
 * or builds one from a shader name and calls GetID on it, then starts the matching _PlayShader
 * coroutine. The coroutine first has the animation swap materials in through SwitchShader. If
 * there is anything to animate, it then drives AdvancedShaderAnimation once per frame with the
 * elapsed time until the duration is reached.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayShaderBehviour : MonoBehaviourExtend
{
    IEnumerator _PlayShader(Renderer renderer, ShaderInfo shaderInfo)
    {
        float time = 0.0f;

        if (null == renderer)
            yield break;

        if (null == shaderInfo.shaderAnimation)
            yield break;

        // SwitchShader runs before the property-animation check below, so its effect happens even
        // when the coroutine then stops without animating.
        List<ShaderUsingMaterial> shaderUsingMaterialList = new List<ShaderUsingMaterial>();
        shaderInfo.shaderAnimation.SwitchShader(renderer, ref shaderUsingMaterialList);

        ShaderAnimationParam[] shaderAnimationParam = shaderInfo.shaderAnimation.shaderAnimationParams;

        bool advancedShader = false;

        // Animation only runs if at least one parameter entry has property animation params;
        // otherwise, or when SwitchShader produced no materials, the coroutine ends here.
        for (int i = 0; i < shaderAnimationParam.Length; i++)
        {
            if (shaderAnimationParam[i].shaderPropertyAnimationParams.Length > 0)
            {
                advancedShader = true;
                break;
            }
        }

        if (shaderUsingMaterialList.Count == 0 || advancedShader == false)
            yield break;

        // Elapsed time comes from TimeManager and is added after each step, so the first call sees
        // time 0. With duration 0.5 and steps of 0.2, calls happen at 0, 0.2 and 0.4, then the
        // loop exits at 0.6.
        while (shaderInfo.shaderAnimation.duration > time)
        {
            shaderInfo.shaderAnimation.AdvancedShaderAnimation(shaderUsingMaterialList, time);
                        
            time += TimeManager.GetDeltaTime();

            yield return null;
        }

        // One last call after the loop applies the state at a time at or past the duration; with a
        // duration of 0 or less this is the only call, at time 0.
        shaderInfo.shaderAnimation.AdvancedShaderAnimation(shaderUsingMaterialList, time);
    }

    public void PlayShader(Renderer renderer, ShaderInfo shaderInfo)
    {
        StartCoroutine(_PlayShader(renderer, shaderInfo));
    }

    public void PlayShader(Renderer renderer, string shaderName)
    {
        ShaderInfo shaderInfo = new ShaderInfo(shaderName);
        shaderInfo.GetID();
        PlayShader(renderer, shaderInfo);
    }

    /// <summary>
    /// Same flow as the renderer version, but SwitchShader works from the model's original material
    /// entries instead of a renderer.
    /// </summary>
    IEnumerator _PlayShader(List<ModelMaterial.OriginMaterialInfo> originMaterialInfos, ShaderInfo shaderInfo)
    {
        float time = 0.0f;

        if (null == originMaterialInfos)
            yield break;

        if (null == shaderInfo.shaderAnimation)
            yield break;

        List<ShaderUsingMaterial> shaderUsingMaterialList = new List<ShaderUsingMaterial>();
        shaderInfo.shaderAnimation.SwitchShader(originMaterialInfos, ref shaderUsingMaterialList);

        ShaderAnimationParam[] shaderAnimationParam = shaderInfo.shaderAnimation.shaderAnimationParams;

        bool advancedShader = false;

        for (int i = 0; i < shaderAnimationParam.Length; i++)
        {
            if (shaderAnimationParam[i].shaderPropertyAnimationParams.Length > 0)
            {
                advancedShader = true;
                break;
            }
        }

        if (shaderUsingMaterialList.Count == 0 || advancedShader == false)
            yield break;

        while (shaderInfo.shaderAnimation.duration > time)
        {
            shaderInfo.shaderAnimation.AdvancedShaderAnimation(shaderUsingMaterialList, time);

            time += TimeManager.GetDeltaTime();

            yield return null;
        }

        shaderInfo.shaderAnimation.AdvancedShaderAnimation(shaderUsingMaterialList, time);
    }

    public void PlayShader(List<ModelMaterial.OriginMaterialInfo> originMaterialInfos, ShaderInfo shaderInfo)
    {
        StartCoroutine(_PlayShader(originMaterialInfos, shaderInfo));
    }

    public void PlayShader(List<ModelMaterial.OriginMaterialInfo> originMaterialInfos, string shaderName)
    {
        ShaderInfo shaderInfo = new ShaderInfo(shaderName);
        shaderInfo.GetID();
        PlayShader(originMaterialInfos, shaderInfo);
    }
}
