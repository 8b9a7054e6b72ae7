/*
 * A step whose run does nothing.
 */
using UnityEngine;
using ProjectA;

public class TutorialFunctionSucess : TutorialFunction
{
    protected override void OnUpdateFunction()
    {
    }
}
