using UnityEngine;

/// <summary>
/// Launches the player along the given direction, at startSpeed per physics step, slowing by
/// inertiaFadeSpeed per second, until it reaches the end point or stops.
/// </summary>
public class JumpPlatformHandler : MonoBehaviour
{
    private Vector3 endPoint;
    private Vector3 direction;
    private float speed;
    private float inertiaFadeSpeed;

    public void Jump(Vector3 endPoint, Vector3 direction, float startSpeed, float inertiaFadeSpeed)
    {
        this.endPoint = endPoint;
        this.direction = direction.normalized;
        this.speed = startSpeed;
        this.inertiaFadeSpeed = inertiaFadeSpeed;
    }

    private void FixedUpdate()
    {
        if (speed <= 0)
        {
            return;
        }

        if ((endPoint - transform.position).magnitude <= speed)
        {
            transform.position = endPoint;
            speed = 0;
            return;
        }
        transform.position += direction * speed;
        speed = Mathf.MoveTowards(speed, 0, inertiaFadeSpeed * Time.fixedDeltaTime);
    }
}
