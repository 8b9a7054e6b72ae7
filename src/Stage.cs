/*
 * Unity component holding a stage id and its StageSetup, with no behaviour of its own.
 */
using UnityEngine;

public class Stage : MonoBehaviourExtend
{
	private int stageId;
	
	private StageSetup stageSetup;
}
