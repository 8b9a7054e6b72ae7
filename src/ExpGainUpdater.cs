/*
 * Declares a class with no members, so it holds no state and does nothing.
 */
using UnityEngine;

public class ExpGainUpdater
{

}
