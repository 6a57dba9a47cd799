/*
 * Calls the ObstacleHandler callback with this obstacle's type, but only when the entering
 * collider's object is the local player's view object.
 */
using UnityEngine;

public class Obstacle : MonoBehaviour
{
    public ObstacleTypeEnum type;

    private void OnTriggerEnter(Collider other)
    {
        var me = Singleton<NetworkingBase>.Instance.me;
        var handler = Singleton<GameManager>.Instance.obstacleHandler;
        if (me != null && other.gameObject == me.gameObject && handler.onCharacterHit != null)
        {
            handler.onCharacterHit(type);
        }
    }
}
