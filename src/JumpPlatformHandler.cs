using UnityEngine;

public class JumpPlatformHandler : MonoBehaviour
{
    public void Jump(Vector3 endPoint, Vector3 direction, float startSpeed, float inertiaFadeSpeed)
    {
    }
}
