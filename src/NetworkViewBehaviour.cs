using UnityEngine;

/// <summary>
/// A part of a player's NetworkView: it gives the data to send and takes the data received.
/// </summary>
public abstract class NetworkViewBehaviour : MonoBehaviour
{
    public bool isMine { get; private set; }

    public virtual void SetIdentity(bool isMine)
    {
        this.isMine = isMine;
    }

    public virtual object GetData()
    {
        return null;
    }

    public virtual void ReceiveData(object data)
    {
    }
}
