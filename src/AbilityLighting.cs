/*
 * Runs a lightning strike that lands on another player instead of flying. The owner picks a target
 * from the leaderboard and announces it. After a delay it casts a short ray down at the target and
 * broadcasts Attack, HitShield or Miss. Remote copies react to Targeting, Attack and HitShield
 * through ReceiveAction. Move keeps the object above the target on each physics step, and the
 * coroutine, not the base timer, decides when it is destroyed.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;


public class AbilityLighting : Missile
{

    PlayerInfo target;
    readonly Vector3 offset = new Vector3(0, 2.0f, 0);
    float attackDelay;

    int ownerId;

    /// <summary>
    /// Hides Missile.Awake, so the start-offset shift is not applied. The lightning settings are
    /// read here instead.
    /// </summary>
    protected new void Awake()
    {
        ApplySettings();
    }

    protected override void ApplySettings()
    {
        LightningConfig config = Singleton<SettingsManager>.Instance.abilitySettings.lightning;
        speed = config.speed;
        timer = config.timer;
        attackDelay = config.attackDelay;
    }

    /// <summary>
    /// Does not call Missile.Start, so the TransformView identity, a second settings load and the
    /// model lookup are all skipped.
    /// </summary>
    protected override void Start()
    {
        // ownerId stays 0 when the launcher's grandparent has no NetworkView.
        if (behaviour.GetCurrent().transform.parent.parent.GetComponent<NetworkView>() != null)
        {
            ownerId = behaviour.GetCurrent().transform.parent.parent.GetComponent<NetworkView>().id;
        }

        Transform startFX = transform.Find(GameTags.START);
        startFX.gameObject.SetActive(true);
        // Reparented to the launcher and destroyed after one second, so the start effect stays at
        // the caster instead of following the strike.
        startFX.parent = behaviour.GetCurrent().transform;
        Destroy(startFX.gameObject, 1f);

        if (isMine)
        {
            StartCoroutine(Attack(attackDelay));
        }
    }

    IEnumerator Attack(float delay)
    {
        yield return new WaitForSeconds(0.1f);

        // Takes the first leaderboard entry whose id differs from the caster. If the caster is the
        // only entry, the fallback below targets the caster.
        for (int i = 0; i < Singleton<GameManager>.Instance.usersHandler.usersLeaderBoard.Count; i++)
        {
            var pInfo = Singleton<GameManager>.Instance.usersHandler.usersLeaderBoard[i];
            if (pInfo.UserId != ownerId)
            {
                target = pInfo;
                break;
            }
        }

        if (target == null)
        {
            target = Singleton<GameManager>.Instance.usersHandler.usersLeaderBoard[0];
        }

        // The storm camera effect is shown only when the local player is the target.
        if (isMine && target.UserId == Singleton<NetworkingBase>.Instance.me.id)
        {
            Camera.main.transform.Find("CameraEffects/storm_cam_FX").gameObject.SetActive(true);
        }
        Singleton<NetworkingBase>.Instance.SendAbilityAction(abilityType, (byte)ListenerID,
            new Dictionary<byte, object> { { NetParam.PARAM_1, target.UserId }, { NetParam.ACTION_EVENT_TYPE, ActionType.Targeting } });


        yield return new WaitForSeconds(delay);

        // Bit mask built from the player layer index, e.g. layer 8 gives 256, so the ray only sees
        // player colliders.
        int collisionDetectionMask = 1 << LayerMask.NameToLayer(GameTags.PLAYER);

        RaycastHit hit;

        // Casts from 2 units above the target straight down for 2 units, so only a player collider
        // within that span counts.
        if (Physics.Raycast(target.transform.position + offset, Vector3.down, out hit, offset.y, collisionDetectionMask))
        {
            if (hit.collider.tag != GameTags.SHIELD)
            {
                transform.Find("Attack").gameObject.SetActive(true);
                Singleton<NetworkingBase>.Instance.SendAbilityStop(abilityType, (byte)ListenerID,
                    new Dictionary<byte, object> { { NetParam.PARAM_1, target.UserId }, { NetParam.ACTION_EVENT_TYPE, ActionType.Attack } });

                if (hit.collider.GetComponent<Character>() != null)
                {
                    if (hit.collider.GetComponent<SpecialCollisionTrigger>() != null)
                    {
                        hit.collider.GetComponent<SpecialCollisionTrigger>().RecieveRayCast(isMine);
                    }
                }

                // Damage is applied only on the machine whose local player is the target, and
                // never to the caster.
                if (target.UserId == Singleton<NetworkingBase>.Instance.me.id)
                {
                    if (target.UserId != ownerId)
                    {
                        var character = target.GetComponent<Character>();
                        if (character != null)
                        {
                            character.ReceiveExplosion(Vector3.zero, 0);
                        }
                    }
                }
            }
            else
            {
                transform.Find("HitShield").gameObject.SetActive(true);
                Singleton<NetworkingBase>.Instance.SendAbilityStop(abilityType, (byte)ListenerID,
                    new Dictionary<byte, object> { { NetParam.PARAM_1, target.UserId }, { NetParam.ACTION_EVENT_TYPE, ActionType.HitShield } });
            }
        }
        else
        {
            Singleton<NetworkingBase>.Instance.SendAbilityStop(abilityType, (byte)ListenerID,
                new Dictionary<byte, object> { { NetParam.PARAM_1, target.UserId }, { NetParam.ACTION_EVENT_TYPE, ActionType.Miss } });
        }

        // Keeps the object alive for the configured timer so the attack or shield effect can play
        // before Destroy.
        yield return new WaitForSeconds(timer);

        Destroy();
    }

    public override void ReceiveAction(Dictionary<byte, object> parameters)
    {
        // The value is turned into a string before parsing, so Enum.Parse accepts either the enum
        // name or its numeric form.
        ActionType action = (ActionType)System.Enum.Parse(typeof(ActionType), parameters[NetParam.ACTION_EVENT_TYPE].ToString());

        switch (action)
        {
            case ActionType.Targeting:
                if (System.Convert.ToInt32(parameters[NetParam.PARAM_1]) == Singleton<NetworkingBase>.Instance.me.id)
                {
                    Camera.main.transform.Find("CameraEffects/storm_cam_FX").gameObject.SetActive(true);
                }
                break;
            case ActionType.Attack:
                transform.Find("Attack").gameObject.SetActive(true);
                ReceiveAbitityHit(this);
                Destroy();
                break;
            case ActionType.HitShield:
                transform.Find("HitShield").gameObject.SetActive(true);
                Destroy();
                break;
        }
    }

    /// <summary>
    /// Does nothing until the coroutine has chosen a target, then holds the strike 2 units above
    /// it.
    /// </summary>
    protected override void Move()
    {
        if (target == null)
        {
            return;
        }
        transform.position = target.transform.position + offset;
    }

    /// <summary>
    /// Empty because this ApplySettings never sets destinationTime, which stays 0. As a result
    /// Missile.FixedUpdate calls this on every owner step, and the coroutine handles the lifetime
    /// instead.
    /// </summary>
    protected override void OnTimeExpired()
    {
    }

    public override void Destroy()
    {
        // Turns the storm camera effect off, unregisters from the launcher and leaves the object
        // one more second for its effects.
        Camera.main.transform.Find("CameraEffects/storm_cam_FX").gameObject.SetActive(false);
        behaviour.RemoveListener(this);
        Destroy(gameObject, 1f);
    }

    private enum ActionType
    {
        Targeting,
        Attack,
        HitShield,
        Miss
    }
}
