/// <summary>
/// Physics layers a player moves between when it leaves a FlowingBackwardCheck zone.
/// DynamicFlowingForward is the layer of launched soldiers (EUnitLayer.Unit_P_H).
/// </summary>
public enum EnvCollisionLayerType
{
	DynamicFlowingBackward = ProjectA.Layer.FlowingBackward,
	DynamicFlowingForward = ProjectA.Layer.StartPlayer,
	DynamicUnit2 = ProjectA.Layer.DynamicUnit2,
	DynamicUnit3 = ProjectA.Layer.DynamicUnit3,
}
