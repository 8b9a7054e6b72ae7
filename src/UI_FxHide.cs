using UnityEngine;

public class UI_FxHide : MonoBehaviour {

    public float lifeTime;

    /// <summary>
    /// Runs on every enable, so each activation hides the object again after lifeTime seconds.
    /// </summary>
    void OnEnable()
    {
        // Unity -> 컴포넌트.Invoke 컴포넌트 함수를 딜레이로 호출.
        Invoke("DeactivateSelf", lifeTime);
    }

    void DeactivateSelf()
    {
        NGUITools.SetActive(gameObject, false);
    }
}
