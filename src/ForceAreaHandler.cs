using UnityEngine;

/// <summary>
/// Moves the player by the speed a force area gives it; after the area the speed fades out.
/// </summary>
public class ForceAreaHandler : MonoBehaviour
{
    public Vector2 force;

    private float fadeSpeed;

    public void SetForce(Vector2 force)
    {
        this.force = force;
        fadeSpeed = 0;
    }

    public void SetGravityState(bool turnOffGravity)
    {
        var body = GetComponent<Rigidbody>();
        if (body != null)
        {
            body.useGravity = !turnOffGravity;
        }
    }

    public void Stop(float fadeSpeed)
    {
        this.fadeSpeed = fadeSpeed;
        SetGravityState(false);
    }

    private void FixedUpdate()
    {
        transform.position += new Vector3(force.x, force.y) * Time.fixedDeltaTime;
        if (fadeSpeed > 0)
        {
            force = force.normalized * Mathf.MoveTowards(force.magnitude, 0, fadeSpeed * Time.fixedDeltaTime);
        }
    }
}
