/*
 * Experience kinds with explicit values 0, 1 and 2, where None, being zero, is the default.
 */
using UnityEngine;

public enum ExperienceType
{
    None = 0,
    RunDefense = 1,
    RunGambleMode = 2,
}
