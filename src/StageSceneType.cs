/*
 * Stage scene kinds; Scenario is an alias of ScenarioSCNID, and both equal zero.
 */
using UnityEngine;

public enum StageSceneType
{
	ScenarioSCNID,
	Cinema,
	Scenario = ScenarioSCNID
}
