/*
 * Launches the local player toward a child point named EndPoint when the player enters this
 * trigger, passing the end position, its offset from the platform and both speed settings to the
 * player's JumpPlatformHandler.
 */
using UnityEngine;

public class JumpPlatform : MonoBehaviour
{
    private Transform endPoint;

    public float startSpeed = 0.5f;
    public float inertiaFadeSpeed = 1f;

    void Start()
    {
        endPoint = transform.Find ("EndPoint");
        endPoint.position = new Vector3 (endPoint.position.x, endPoint.position.y, 0f);
    }

    void OnTriggerEnter(Collider other)
    {
        // Only the local player's object reacts, matched by network view id.
        if (other.tag == "Player" && other.GetComponent<NetworkView> ().id == Singleton<NetworkingBase>.Instance.me.id)
        {
            other.GetComponent<JumpPlatformHandler> ()
                .Jump (endPoint.position, endPoint.position - transform.position, startSpeed,inertiaFadeSpeed);
        }
    }
}
