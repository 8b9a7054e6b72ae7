/*
 * Each LateUpdate writes color onto the required widget, so an animation of this field tints it.
 */
using UnityEngine;

[RequireComponent(typeof(UIWidget))]
[ExecuteInEditMode]
public class AnimatedColor : MonoBehaviour {
    public Color	color = Color.white;
    private UIWidget mWidget;

    void OnEnable()
    {
        mWidget = GetComponent<UIWidget>();
        LateUpdate();
    }
    
    void LateUpdate() {
        mWidget.color = color;
    }
}
