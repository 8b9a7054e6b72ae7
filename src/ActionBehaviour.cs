/*
 * Gathers one named action's duration and its animation, effect, sound and camera-shake entries,
 * and flattens them into a single Action_Param array in that order. Before each effect or sound
 * entry is added, its info id is set to -2 and GetID() is called on it. All four lists must be
 * non-null, because foreach over a null list throws.
 */
using UnityEngine;
using System.Collections.Generic;

public class ActionBehaviour : MonoBehaviour
{
    public string actionName;                               //액션명
    public float duration;                                  //액션 수행 시간

    public List<Action_Animation> actionAnimationList;      //에니메이션 리스트
    public List<Action_Fx> actionFxList;                    //이펙트 리스트
    public List<Action_Sound> actionSoundList;              //사운드 리스트
    public List<Action_CameraShake> actionCameraShakeList;  //카메라 쉐이킹 리스트

    public Action_Param[] GetAllActionParam()
    {
        List<Action_Param> paramList = new List<Action_Param>();
        foreach (var action in actionAnimationList)
            paramList.Add(action);
        foreach (var action in actionFxList)
        {
            action.fxInfo.id = -2;
            action.fxInfo.GetID();
            paramList.Add(action);
        }
        foreach (var action in actionSoundList)
        {
            action.soundInfo.id = -2;
            action.soundInfo.GetID();
            paramList.Add(action);
        }
        foreach (var action in actionCameraShakeList)
            paramList.Add(action);

        return paramList.ToArray();
    }
}
