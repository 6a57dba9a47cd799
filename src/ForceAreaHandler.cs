using UnityEngine;

public class ForceAreaHandler : MonoBehaviour
{
    public void SetForce(Vector2 force)
    {
    }

    public void SetGravityState(bool turnOffGravity)
    {
    }

    public void Stop(float fadeSpeed)
    {
    }
}
