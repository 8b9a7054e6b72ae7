/*
 * Declares enums for AI group decision modes, target kinds and destination position spaces.
 */
using UnityEngine;

public enum AIBehviourGroupDesicionType {
	EliminateRandom, // 무직
	EliminateOrder, // 유직
	Priority, // 우선
};

[System.Serializable]
public enum AITargetType {
	GlobalPos,
	LocalPos,
	Friend,
	Enemy,
};

public enum EAITransformDestPosType {
	Global,
	Local,
	World = Global,
};
