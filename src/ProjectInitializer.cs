using System;
using UnityEngine;

/// <summary>
/// Connects to the game server once FindServer has found one.
/// </summary>
public class ProjectInitializer : MonoBehaviour
{
    public bool findServers = true;
    public Action OnServerFound;

    void Awake()
    {
        OnServerFound += ConnectToServer;
    }

    void ConnectToServer()
    {
        Singleton<NetworkingBase>.Instance.Connect(PlayerInfoKeeper.serverAdress);
    }
}
