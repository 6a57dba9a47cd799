using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of the launchers and of the missiles they launch. A missile's behaviour is its launcher.
/// Only the owner's copy (isMine) moves and decides hits; the other clients' copies follow the
/// owner's data and events.
/// </summary>
public class AbilityBehaviour : MonoBehaviour
{
    public IAbilityListContainer behaviour;
    public int ListenerID;
    public AbilityType abilityType;

    protected bool isMine;

    // The player id (PARAM_1) of the stop that a remote copy received.
    int hitPlayerId = -1;

    static NetworkView Me
    {
        get { return Singleton<NetworkingBase>.Instance.me; }
    }

    public void SetIdentity(bool isMine)
    {
        this.isMine = isMine;
    }

    public virtual void Use(int? useWithID)
    {
    }

    /// <summary>
    /// On a remote copy, the player that the owner reported hit takes the hit on his own client.
    /// </summary>
    public virtual void ReceiveAction(Dictionary<byte, object> parameters)
    {
        if (hitPlayerId == Me.id)
        {
            OnMissileRecieved();
            ReceiveAbitityHit(this as Missile);
        }
    }

    /// <summary>
    /// The owner ended it. The parameters go through ReceiveAction first, where AbilityLighting
    /// handles its Attack and HitShield.
    /// </summary>
    public virtual void ReceiveStop(Dictionary<byte, object> parameters)
    {
        object id;
        if (parameters.TryGetValue(NetParam.PARAM_1, out id))
        {
            hitPlayerId = Convert.ToInt32(id);
        }
        ReceiveAction(parameters);
        Destroy();
    }

    public virtual object GetData()
    {
        return null;
    }

    public virtual void ReceiveData(object data)
    {
    }

    public virtual void Destroy()
    {
        behaviour.RemoveListener(this);
        enabled = false;
        Destroy(gameObject);
    }

    protected virtual void ApplySettings()
    {
    }

    /// <summary>
    /// Tells the other clients that the owner's copy has ended.
    /// </summary>
    protected void SendStop()
    {
        if (isMine)
        {
            Singleton<NetworkingBase>.Instance.SendAbilityStop(abilityType, (byte)ListenerID, new Dictionary<byte, object> { { NetParam.PARAM_1, -1 } });
        }
    }

    /// <summary>
    /// The local player takes the hit: the owner's copy has checked that itself, a remote copy
    /// only when its stop named this client's player.
    /// </summary>
    protected void ReceiveAbitityHit(Missile missile)
    {
        if (isMine || hitPlayerId == Me.id)
        {
            Me.GetComponent<Character>().ReceiveExplosion(missile.transform.right, missile.explosionForce);
        }
    }

    protected void OnMissileRecieved()
    {
        var handler = Me.GetComponent<Character>().abilityHandler;
        if (handler.onMissileRecieved != null)
        {
            handler.onMissileRecieved(abilityType);
        }
    }

    /// <summary>
    /// Raised on the AbilityView that holds the launcher, the owner's.
    /// </summary>
    protected void SendAbilityAnaliticsEvent(AbilityType type, AbilityView.AbilityCollisionType collisionType)
    {
        var view = behaviour.GetCurrent().transform.parent.GetComponent<AbilityView>();
        if (view.onMyAbilityCollided != null)
        {
            view.onMyAbilityCollided(type, collisionType);
        }
    }
}
