using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A player on the network. The local one sends its listeners' data every fixed step; a remote
/// one hands the data received to the same listeners, keyed by their index.
/// </summary>
public class NetworkView : MonoBehaviour
{
    public int id;
    public bool isMine;
    public NetworkViewBehaviour[] listeners = new NetworkViewBehaviour[0];

    void Awake()
    {
        listeners = GetComponentsInChildren<NetworkViewBehaviour>(true);
    }

    public void SetIdentity(bool isMine)
    {
        this.isMine = isMine;
        foreach (var listener in listeners)
        {
            listener.SetIdentity(isMine);
        }
    }

    void FixedUpdate()
    {
        if (!isMine)
        {
            return;
        }
        var data = new Dictionary<byte, object>();
        for (int i = 0; i < listeners.Length; i++)
        {
            var value = listeners[i].GetData();
            if (value != null)
            {
                data.Add((byte)i, value);
            }
        }

        var networking = Singleton<NetworkingBase>.Instance;
        if (networking.OnViewDataSend != null)
        {
            networking.OnViewDataSend(data);
        }
        networking.SendViewData(data);
    }

    public void ReceiveData(Dictionary<byte, object> data)
    {
        for (int i = 0; i < listeners.Length; i++)
        {
            object value;
            if (data.TryGetValue((byte)i, out value))
            {
                listeners[i].ReceiveData(value);
            }
        }
    }
}
