/// <summary>
/// cCastleDefenseUnit.slot values (eCastleDefenseSlot as int): 0 is not equipped, 31..33 the archer
/// slots.
/// </summary>
public static class DefUnitSlotType
{
	public const int NotAssigned = (int)eCastleDefenseSlot.CastleDefenseSlot_None;
	public const int ArcherFirst = (int)eCastleDefenseSlot.CastleDefenseSlot_Archer1;
	public const int ArcherThird = (int)eCastleDefenseSlot.CastleDefenseSlot_Archer3;
}
