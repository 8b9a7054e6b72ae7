/// <summary>
/// Carries two int combat-power values and an array of cCastleDefenseUnitSlot entries.
/// </summary>
public class cCG_CASTLE_DEFENSE_UPDATE_UNIT_REQ : cClientReqBasePacketBody
{

	public int combatPower;
	public int combatPowerMax;

	public cCastleDefenseUnitSlot[] unitSlotList;


}
