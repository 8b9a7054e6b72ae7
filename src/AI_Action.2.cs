/*
 * An empty AI_Animation subclass that adds no state or behaviour.
 */
using UnityEngine;

public class AI_Action : AI_Animation {

}
