/*
 * Destroys every GameObject in the serialized list, in order; Unity removes them at the end of the
 * frame.
 */
using System;
using UnityEngine;

public class TutorialFunctionGameObjectDestroy : TutorialFunction
{
    [SerializeField]
    private GameObject[] targetList;

    protected override void OnUpdateFunction()
    {
        for (int i = 0; i < targetList.Length; ++i)
        {
            UnityEngine.Object.Destroy(targetList[i]);
        }
    }
}
