/*
 * Spawns the effect prefab, places it at position and registers it under effectKey. UI effects are
 * first parented under the UI manager with unit scale, so the position is local to that parent.
 */
using UnityEngine;

public class TutorialFunctionShowEffect : TutorialFunction
{
    public int effectKey;

    public GameObject prefabEffect;

    public bool uiEffect;

    public Vector3 position;

    private GameObject _effect;
    protected override void OnUpdateFunction()
    {
        // 로직 처리하고난 후 이벤트 이펙트가 필요한 경우 호출해준다.

        _effect = GameObject.Instantiate(prefabEffect) as GameObject;
        if (uiEffect)
        {
            _effect.transform.parent = Singleton<UIManager>.Instance.transform;
            _effect.transform.localScale = Vector3.one;
        }
        // A non-UI effect has no parent, so its local position is also its world position.
        _effect.transform.localPosition = position;

        Singleton<TutorialManager>.Instance.RegisterEffect(effectKey, _effect);
    }


    private void OnDestroy()
    {
    }
}
