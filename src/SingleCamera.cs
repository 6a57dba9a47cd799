using UnityEngine;

public class SingleCamera : MonoBehaviour
{
    public Vector3 cameraOffset;

    public void SpectatorModeOff()
    {
    }
}
