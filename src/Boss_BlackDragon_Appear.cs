/*
 * Component type deriving from MonoBehaviourExtend that declares no members of its own.
 */
using UnityEngine;

public class Boss_BlackDragon_Appear : MonoBehaviourExtend
{
}
