using System.Collections.Generic;
using UnityEngine;

public class AbilityBehaviour : MonoBehaviour
{
    public IAbilityListContainer behaviour;
    public int ListenerID;
    public AbilityType abilityType;

    protected bool isMine;

    public void SetIdentity(bool isMine)
    {
        this.isMine = isMine;
    }

    public virtual void Use(int? useWithID)
    {
    }

    public virtual void ReceiveAction(Dictionary<byte, object> parameters)
    {
    }

    public virtual void ReceiveStop(Dictionary<byte, object> parameters)
    {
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
    }

    protected virtual void ApplySettings()
    {
    }

    protected void SendStop()
    {
    }

    protected void ReceiveAbitityHit(Missile missile)
    {
    }

    protected void OnMissileRecieved()
    {
    }

    protected void SendAbilityAnaliticsEvent(AbilityType type, AbilityView.AbilityCollisionType collisionType)
    {
    }
}
