using System;
using UnityEngine;

/// <summary>
/// Tells of the local character running into an obstacle of the level.
/// </summary>
public class ObstacleHandler : MonoBehaviour
{
    public Action<ObstacleTypeEnum> onCharacterHit;

    private void Awake()
    {
        Singleton<GameManager>.Instance.obstacleHandler = this;
    }
}
