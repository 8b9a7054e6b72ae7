/*
 * Serializable scenario choices: a chapter and scene, plus a separate battle-end pair, each with
 * its own play flag.
 */
using System;
using UnityEngine;

[Serializable]
public class ScenarioSetup
{
    public bool playScenario;
    public int chapterID;
    public int sceneID;

    public bool playBattleEndScenario;
    public int battleEndChapterID;
    public int battleEndSceneID;
};
