/*
 * Stores registerItemIndex on the tutorial manager as the stage-enter item to register; the
 * default is -1.
 */
using ProjectA;

public class TutorialFunctionStageEnterRegisterItem : TutorialFunction
{
    public int registerItemIndex = -1;

    protected override void OnUpdateFunction()
    {
        Singleton<TutorialManager>.Instance.TutorialStageEnterRegisterItem = registerItemIndex;
    }
}
