/*
 * Shows a gold amount as text on childLabel, marks it as rising, and keeps the label's font size
 * in step with _fontSize.
 */
using UnityEngine;

public class UI_GoldByFont : UI_Damage
{
    public UILabel childLabel;

    //--------------------------------------------------------------------------------------------------------
    protected override void OnInit()
    {
        base.OnInit();
        _isRising = true;
    }

    //--------------------------------------------------------------------------------------------------------
    protected override void OnShow(int damage, HitResultType hitResultType)
    {
        base.OnShow(damage, hitResultType);

        childLabel.text = damage.ToString();
    }

    protected override void OnUpdateSize()
    {
        base.OnUpdateSize();
        // The cast truncates, so a _fontSize of 23.7 gives 23.
        childLabel.fontSize = (int) _fontSize;
    }
}
