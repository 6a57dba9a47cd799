/*
 * Base projectile for abilities. It shifts at spawn, flies along its right axis at a configured
 * speed, and ends on timer expiry or trigger contact. Only the owner moves it, checks its timer
 * and reports hits. Other clients hide the model until the first synced transform arrives through
 * ReceiveData. Destroy detaches the explosion and trail effects so they outlive the projectile,
 * and subclasses override settings, movement and collision.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class Missile : AbilityBehaviour
{
    [HideInInspector]
    public float explosionForce;

    protected float destinationTime;
    protected float speed;

    [SerializeField]
    protected float timer;
    protected Transform model;

    public Transform explosionEffect;
    protected Vector3 startOffset = Vector3.right;
    protected void Awake()
    {
        // The offset is rotated into world space, so with the default Vector3.right the projectile
        // starts one unit along its own right axis.
        transform.Translate(transform.rotation * startOffset, Space.World);
    }

    protected virtual void Start()
    {
        GetComponent<TransformView>().SetIdentity(isMine);
        ApplySettings();

        model = transform.Find(GameTags.MODEL);
        // When facing left, the model is turned and its x scale negated to mirror it.
        if (transform.right.x < 0)
        {
            model.localRotation = Quaternion.Euler(90, 0, 0);
            model.localScale = new Vector3(-model.localScale.x, model.localScale.y, model.localScale.z);
        }
        if (!isMine)
        {
            model.gameObject.SetActive(false);
            StartCoroutine(CorrectRotation());
        }
    }

    public IEnumerator CorrectRotation()
    {
        // Rechecks facing after 0.1 s for copies not owned locally. Because -Abs forces a negative
        // x scale, a model already flipped in Start stays flipped instead of toggling back.
        yield return new WaitForSeconds(0.1f);
        if (model != null)
        {
            if (transform.right.x < 0)
            {
                model.localRotation = Quaternion.Euler(90, 0, 0);
                model.localScale = new Vector3(-Mathf.Abs(model.localScale.x), model.localScale.y, model.localScale.z);
            }
        }
    }

    protected override void ApplySettings()
    {
        RocketConfig config = Singleton<SettingsManager>.Instance.abilitySettings.rocket;

        speed = config.speed;
        explosionForce = config.explosionForce;
        timer = config.timer;

        // Lifetime is stored as an absolute time, e.g. spawned at 10 with a timer of 3, it expires
        // at 13.
        destinationTime = Time.time + timer;
    }


    protected virtual void FixedUpdate()
    {
        // Remote copies are positioned by TransformView data, not here.
        if (!isMine)
        {
            return;
        }
        if (Time.time >= destinationTime)
        {
            OnTimeExpired();
        }
        // Move still runs in the same step that calls OnTimeExpired.
        Move();
    }

    protected virtual void Move()
    {
        // speed is per second, and fixedDeltaTime turns it into the distance for one physics step.
        transform.Translate(transform.right * speed * Time.fixedDeltaTime, Space.World);
    }

    protected virtual void OnTimeExpired()
    {
        Destroy();
        SendStop();
    }

    public override void Destroy()
    {
        // Effects are detached before the base Destroy so they stay in the scene. The explosion
        // lasts 2 s and the trail lasts its particle duration.
        if (explosionEffect)
        {

            explosionEffect.gameObject.SetActive(true);
            explosionEffect.transform.parent = null;
            Destroy(explosionEffect.gameObject, 2f);
        }

        Transform trail = transform.Find(GameTags.TRAIL);
        if (trail != null)
        {
            trail.parent = null;
            Destroy(trail.gameObject, trail.GetComponent<ParticleSystem>().main.duration);
        }

        base.Destroy();
    }

    public override object GetData()
    {
        return GetComponent<TransformView>().GetData();
    }

    public override void ReceiveData(object data)
    {
        // The first data received shows the model that Start hid on remote copies.
        if (!isMine && model != null)
        {
            model.gameObject.SetActive(true);
        }

        GetComponent<TransformView>().ReceiveData(data);
    }

    protected virtual void OnTriggerEnter(Collider other)
    {
        if (!isMine)
        {
            return;
        }

        // Transparent-tagged objects are passed through with no report.
        if (other.tag == GameTags.TRANSPARENT)
        {
            return;
        }

        Dictionary<byte, object> parameters = new Dictionary<byte, object>();
        AbilityView.AbilityCollisionType type = AbilityView.AbilityCollisionType.Empty;

        if (other.GetComponent<Obstacle>() != null)
        {
            type = AbilityView.AbilityCollisionType.Obstacle;
        }

        int playerHitID = -1;

		if (other.tag == GameTags.PLAYER)
        {
            playerHitID = other.GetComponent<NetworkView>().id;
            if (playerHitID == Singleton<NetworkingBase>.Instance.me.id)
            {
                ReceiveAbitityHit(this);
            }
			else
			{
			    Singleton<NetworkingBase>.Instance.me.GetComponent<Character>().BoostCharacter();
			}

            type = AbilityView.AbilityCollisionType.Character;
        }

        // A shield that ignores the local player's id, or a shield-tagged object without
        // AbilityShield, lets the missile continue. Any other shield contact ends it like a normal
        // hit.
        if(other.tag == GameTags.SHIELD)
        {
            if(other.GetComponent<AbilityShield>() != null)
            {
                if (other.GetComponent<AbilityShield>().CheckIgnoreByID(Singleton<NetworkingBase>.Instance.me.id))
                {
                    type = AbilityView.AbilityCollisionType.Shield;
                    return;
                }
            }
            else
            {
                return;
            }
        }
        
        // PARAM_1 is the hit player's id, or -1 for contacts that are not players.
        parameters.Add(NetParam.PARAM_1, playerHitID);
        Singleton<NetworkingBase>.Instance.SendAbilityStop(abilityType, (byte)ListenerID, parameters);

        SendAbilityAnaliticsEvent(abilityType, type);

        Destroy();
    }
}
