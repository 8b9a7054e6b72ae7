/*
 * Forwards two public parameterless calls to optional delegates: OnAnim_GetStart and OnAnim_GetExp
 * each invoke their own delegate and do nothing while it is null.
 */
using UnityEngine;

public class UI_CastleDefenseAnimEvent : MonoBehaviour
{
    public delegate void AnimationEvent();

    public AnimationEvent OnEvent_GetStart;

    public AnimationEvent OnEvent_GetExp;
    public void OnAnim_GetStart()
    {
        if (OnEvent_GetStart != null)
        {
            OnEvent_GetStart();
        }
    }

    public void OnAnim_GetExp()
    {
        if (OnEvent_GetExp != null)
        {
            OnEvent_GetExp();
        }
    }
}
