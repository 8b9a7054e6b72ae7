/*
 * Empty component type deriving from MonoBehaviourExtend, with no members of its own.
 */
using UnityEngine;

public class TriggerBehaviour : MonoBehaviourExtend {
	
}
