/*
 * Each LateUpdate copies alpha onto any widget and panel on this object, so animating the field
 * fades them.
 */
using UnityEngine;

[ExecuteInEditMode]
public class AnimatedAlpha : MonoBehaviour
{
    private UIWidget	mWidget;
    private UIPanel		mPanel;
    
    [Range (0.0f, 1.0f)]
    public float alpha = 1.0f;
    
    void OnEnable()
    {
        mWidget = GetComponent<UIWidget> ();
        mPanel	= GetComponent<UIPanel> ();
        // Applies the value at once on enable.
        LateUpdate ();
    }
    
    void LateUpdate() {
        if (mWidget != null) mWidget.alpha = alpha;
        if (mPanel != null) mPanel.alpha = alpha;
    }
}
