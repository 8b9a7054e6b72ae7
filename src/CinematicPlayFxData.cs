/*
 * Holds the effect prefab and the placement settings that CinematicPlayFx reads.
 */
using UnityEngine;

public class CinematicPlayFxData : MonoBehaviourExtend {

	public GameObject			pfFx;
    public FxParamData paramData;
}
