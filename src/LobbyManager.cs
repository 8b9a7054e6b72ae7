/*
 * Singleton component whose Awake only runs the base Singleton setup.
 */
using UnityEngine;

public class LobbyManager : Singleton<LobbyManager> 
{
    void Awake() 
    {
        base.Awake();
    }
}
