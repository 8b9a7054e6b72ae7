/// <summary>
/// Physics layers of player units (see ProjectA.Layer): Unit_P_H is the layer of flowing soldiers,
/// which FlowingBackwardCheck turns back; the _CD layers are for units that never flow back, one per
/// floor (DynamicUnit, DynamicUnit2, DynamicUnit3).
/// </summary>
public static class EUnitLayer
{
	public const int Unit_P_H = ProjectA.Layer.StartPlayer;
	public const int Unit_P_H_1_CD = ProjectA.Layer.DynamicUnit;
	public const int Unit_P_H_2_CD = ProjectA.Layer.DynamicUnit2;
	public const int Unit_P_H_3_CD = ProjectA.Layer.DynamicUnit3;
}
