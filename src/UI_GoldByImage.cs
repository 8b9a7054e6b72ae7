/*
 * Marks the number as rising after the base initialisation; showing and resizing are left entirely
 * to UI_Damage.
 */
using UnityEngine;

public class UI_GoldByImage : UI_Damage
{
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
    }

    protected override void OnUpdateSize()
    {
        base.OnUpdateSize();
    }
}
