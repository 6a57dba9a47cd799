using UnityEngine;

/// <summary>
/// The one camera of the race: it follows the local player at cameraOffset, and in spectator mode
/// the leader who is still running.
/// </summary>
public class SingleCamera : MonoBehaviour
{
    public Vector3 cameraOffset = new Vector3(4, 2, -15);
    public bool isSpectator;

    private void LateUpdate()
    {
        var me = Singleton<NetworkingBase>.Instance.me;
        if (me == null)
        {
            return;
        }

        Transform target = me.transform;
        var users = Singleton<GameManager>.Instance.usersHandler;
        if (isSpectator && users != null)
        {
            var leader = users.usersLeaderBoard.Find(user => !user.IsFinished && !user.IsPlayerDisqualified);
            if (leader != null)
            {
                target = leader.transform;
            }
        }
        transform.position = target.position + cameraOffset;
    }

    public void SpectatorModeOff()
    {
        Singleton<IngameUIManager>.Instance.SpectatorModOn(false);
    }
}
