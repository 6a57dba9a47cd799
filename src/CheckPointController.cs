using UnityEngine;

/// <summary>
/// A checkpoint's trigger: the local player and the special bot count it with the manager.
/// </summary>
public class CheckPointController : MonoBehaviour
{
    public int id;
    public CheckPointHandler manager;

    private void OnTriggerEnter(Collider other)
    {
        if (other.tag != GameTags.PLAYER)
        {
            return;
        }

        var character = other.GetComponent<Character>();
        var me = Singleton<NetworkingBase>.Instance.me;
        if (character != null && character.isSpecialBot)
        {
            manager.HandleSpecialBotCheckPointHit(this);
        }
        else if (me != null && other.gameObject == me.gameObject)
        {
            manager.HandleCheckPointHit(this);
        }
    }
}
