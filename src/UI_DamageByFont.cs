/*
 * Shows the damage as text on childLabel, optionally in a random color from colorArray. Whenever
 * the base class reports a size change, it copies the font size to the label, truncated to an
 * integer.
 */
using UnityEngine;

public class UI_DamageByFont : UI_Damage 
{
    public UILabel childLabel;
    public bool isColorRandom;
    public Color[] colorArray;

    protected override void OnInit()
    {
        base.OnInit();
    }

    protected override void OnShow(int damage, HitResultType hitResultType)
    {
        base.OnShow(damage, hitResultType);

        if (isColorRandom)
            childLabel.color = colorArray[Random.Range(0, colorArray.Length)];

        childLabel.text = damage.ToString();
	}

    protected override void OnUpdateSize()
    {
        base.OnUpdateSize();

        childLabel.fontSize = (int)_fontSize;
    }
}
