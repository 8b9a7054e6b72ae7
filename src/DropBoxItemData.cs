/*
 * Serializable description of a drop box item: its id, type, buff type, duration, flags for the
 * range it affects, buff, soldier count, sprite names and display text.
 */
using UnityEngine;

[System.Serializable]
public class DropBoxItemData
{
    public int id;
    public EItemType itemType;
    public EItemBuffType itemBuffType;
    public float durationTime;
    [EnumFlagAttribute] public EItemEffectRangeMask effectRangeMask = EItemEffectRangeMask.NewPlayer;

    public Buff normalBuff;
    public int soldierCount;
    public string iconSpriteName;
    public string buffSpriteName;

    public string itemName;
    public string itemDescription;


}
