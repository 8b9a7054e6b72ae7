/*
 * Can lay a black translucent tap-screen prefab under the top stage UI, and passes on the first
 * frame a touch begins, destroying the overlay at that moment. Only the first entry in
 * Input.touches is checked.
 */
using System;
using UnityEngine;

public class TutorialConditionTapScreen : TutorialCondition
{
    private const string PrefabFileName = "BlackAlphaTapScreen";

    public bool useBlackAlphaScreen = true;

    private GameObject _tapScreenObject;

    public override void Init()
    {
        base.Init();
        if (this.useBlackAlphaScreen)
        {
            GameObject original = Resources.Load("1.Prefabs/5.UI/BlackAlphaTapScreen") as GameObject;
            this._tapScreenObject = UnityEngine.Object.Instantiate<GameObject>(original);
            // The overlay is attached with unit scale and zero local position, so it keeps its
            // prefab layout under the UI root.
            this._tapScreenObject.transform.parent = Singleton<UIManager>.Instance.topStageUI.transform;
            this._tapScreenObject.transform.localScale = Vector3.one;
            this._tapScreenObject.transform.localPosition = Vector3.zero;
        }
    }

    public override bool UpdateCondition()
    {
        if (Input.touchCount == 0)
        {
            return false;
        }
        if (Input.touches[0].phase == TouchPhase.Began)
        {
            UnityEngine.Object.Destroy(this._tapScreenObject);
            return true;
        }
        return false;
    }
}
