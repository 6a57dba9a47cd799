using UnityEngine;

public class Obstacle : MonoBehaviour
{
}
