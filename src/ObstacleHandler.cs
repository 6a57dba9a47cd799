using System;
using UnityEngine;

public class ObstacleHandler : MonoBehaviour
{
    public Action<ObstacleTypeEnum> onCharacterHit;
}
