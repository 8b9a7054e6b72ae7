/// <summary>
/// Sort order values for character sprites, named with a three-digit prefix that matches each
/// value. Pc entries start at 1 and Com entries at 101, which leaves a gap so either block can grow
/// without renumbering the other. S000_None is zero and the default.
/// </summary>
public enum SpriteSortOrder
{
	S000_None = 0,
	
	/// <summary>
	/// Numbering continues implicitly from 1, so S014 ends at 14; inserting a member mid-block
	/// would shift every later value away from its prefix.
	/// </summary>
	S001_Ch_Pc_Elf_Soldier_Female001 = 1,
	S002_Ch_Pc_Gbl_Soldier_Normal001,
	S003_Ch_Pc_Hum_Combat_Normal001,
	S004_Ch_Pc_Hum_Combat_Strong001,
	S005_Ch_Pc_Hum_EmpArmy_Normal001,
	S006_Ch_Pc_Hum_EmpArmy_Strong001,
	S007_Ch_Pc_Hum_EmpCommander_Arno001,
	S008_Ch_Pc_Hum_EmpCommander_Normal001,
	S009_Ch_Pc_Hum_LibArmy_Normal001,
	S010_Ch_Pc_Hum_LibArmy_Strong001,
	S011_Ch_Pc_Hum_LibArmy_Kiara001,
	S012_Ch_Pc_Lyc_Combat_Normal001,
	S013_Ch_Pc_Lyc_Commander_Khar,
	S014_Ch_Pc_Orc_Combat_Normal001,

	/// <summary>
	/// Set explicitly to 101 so the Com block does not depend on how many Pc entries come before
	/// it.
	/// </summary>
	S101_Ch_Com_Elf_Soldier_Archer001 = 101,
	S102_Ch_Com_Gbl_Soldier_Archer001,
	S103_Ch_Com_Gbl_Soldier_Normal001,
	S104_Ch_Com_Hum_Army_Bow001,
	S105_Ch_Com_Hum_Army_Shield001,
	S106_Ch_Com_Hum_Army_Spear001,
	S107_Ch_Com_Hum_Army_Spear002,
	S108_Ch_Com_Hum_Army_Sword001,
	S109_Ch_Com_Hum_Commander_Brtok,
	S110_Ch_Com_Hum_LibArmy_Archer001,
	S111_Ch_Com_Lyc_Soldier_Archer001,
	S112_Ch_Com_Orc_Soldier_Archer001,
	S113_Ch_Com_Orc_Soldier_Normal001,
	S114_Ch_Com_Orc_Soldier_Shield001,
	S115_Ch_Com_Orc_Soldier_Strong001,
	S116_Ch_Com_Orc_Soldier_Winter001,
	S117_Ch_Com_Und_Combat_Male001,
	S118_Ch_Com_Und_Soldier_Female001,
	S119_Ch_Com_Und_Soldier_Male001,
	
	/// <summary>
	/// Continues the implicit count after S119, so S120 is 120; the prefixes stay correct only
	/// while the order is kept.
	/// </summary>
	S120_Ch_Com_Hum_Farmer_Female001,
	S121_Ch_Com_Hum_Farmer_Female002,
	S122_Ch_Com_Hum_Farmer_Female003,
	S123_Ch_Com_Hum_Farmer_Male001,
	S124_Ch_Com_Hum_Farmer_Male002,
	S125_Ch_Com_Hum_Farmer_Male003,
	S126_Ch_Com_Hum_Farmer_Male004,
}
