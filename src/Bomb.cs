/*
 * Bomb projectile moved by physics instead of Missile's straight-line flight. It is thrown with an
 * impulse, pulled down by a custom gravity each physics step, and ignores triggers until an arming
 * delay has passed. Once armed, touching a player explodes it, touching a surface either sticks it
 * there or plays a ricochet, and touching a shield destroys it. The owner reports hits over the
 * network, while other clients only show the explosion.
 */
using System.Collections.Generic;
using UnityEngine;

public class Bomb : Missile
{
    float activationTimeDelay;
    float activationTime;
    public bool isActive = false;
    Rigidbody bombRigidbody;

    BombConfig bombConfig;

    Vector3 previousPosition;

    public bool isPropertyOfSpecialBot;

    /// <summary>
    /// Hides Missile.Awake, so no start-offset shift is applied. Only the config is cached here,
    /// because ApplySettings and FixedUpdate both read it.
    /// </summary>
    void Awake()
    {
        bombConfig = Singleton<SettingsManager>.Instance.abilitySettings.bomb;
    }

    protected override void Start()
    {
        // Does not call Missile.Start, so the model lookup and its mirror flip are skipped.
        startOffset = Vector3.zero;
        GetComponent<TransformView>().SetIdentity(isMine);
        ApplySettings();
        activationTime = Time.time + activationTimeDelay;

        if (!isMine)
        {
            StartCoroutine(CorrectRotation());
        }

        // Bombs launched from an AbilityHandler take its special-bot flag. Otherwise the flag
        // stays false.
        if (behaviour.GetCurrent().transform.parent.GetComponent<AbilityHandler>() != null)
        {
            isPropertyOfSpecialBot = behaviour.GetCurrent().transform.parent.GetComponent<AbilityHandler>().isSpecialBot;
        }
    }

    protected override void ApplySettings()
    {
        base.ApplySettings();
        
        bombRigidbody = GetComponent<Rigidbody>();
        if (bombConfig.enablePhysics)
        {
            bombRigidbody.isKinematic = false;
            // Built-in gravity is off because FixedUpdate applies the configured gravity as a
            // force instead.
            bombRigidbody.useGravity = false;
            bombRigidbody.drag = bombConfig.drag;
            bombRigidbody.angularDrag = bombConfig.angularDrag;

            PhysicMaterial material = new PhysicMaterial();
            material.bounciness = bombConfig.bounciness;
            material.dynamicFriction = bombConfig.friction;
            material.bounceCombine = PhysicMaterialCombine.Maximum;
            material.frictionCombine = PhysicMaterialCombine.Average;


            transform.Find("Physics").GetComponent<SphereCollider>().material = material;

            // Launcher velocity is scaled by 1/fixedDeltaTime, e.g. ×50 with a 0.02 s step, and
            // added to the throw impulse.
            Vector3 charaterForceModifier = behaviour.GetCurrent().GetComponent<AbilityLauncher>().velocity * 1 / Time.fixedDeltaTime;
            // The x component is multiplied by the thrower's forward.z, so a direction of (5, 3)
            // becomes (-5, 3) when forward.z is -1.
            Vector2 moveDirection = new Vector2(bombConfig.direction.x * behaviour.GetCurrent().transform.forward.z, bombConfig.direction.y);
            // With ignoreCharacterVelocity set, only the configured direction is applied.
            if (bombConfig.ignoreCharacterVelocity)
            {
                charaterForceModifier = Vector3.zero;
            }
            bombRigidbody.AddForce(charaterForceModifier + new Vector3(moveDirection.x, moveDirection.y), ForceMode.Impulse);
        }

        destinationTime = bombConfig.timer + Time.time;
        activationTimeDelay = bombConfig.activationTimeDelay;

        explosionForce = bombConfig.explosionForce;
        // Start sets activationTime again, using the delay read here.
        activationTime = Time.time + activationTimeDelay;
    }


    protected override void FixedUpdate()
    {
        base.FixedUpdate();

        // Applied on every physics step in place of built-in gravity, on owner and remote copies
        // alike.
        bombRigidbody.AddForce(Vector3.down * bombConfig.gravity);

        if (Time.time > activationTime)
        {
            isActive = true;
        }

        // Kept for the sticky case, which backs the bomb off toward where it came from.
        previousPosition = transform.position;
    }

    public override void Destroy()
    {
        // The hit sound is detached so it keeps playing after this object is destroyed.
        Transform hitSound = transform.Find(GameTags.SOUND).Find("Hit");
        if (hitSound != null)
        {
            SoundController sound = hitSound.GetComponent<SoundController>();
            sound.Play(false);
            sound.transform.parent = null;
        }

        base.Destroy();
        behaviour.RemoveListener(this);
        Destroy(gameObject);
    }

    protected override void Move()
    {
    }

    protected override void OnTriggerEnter(Collider other)
    {
        // Contacts before arming are ignored entirely, including shields.
        if (isActive)
        {
            AbilityView.AbilityCollisionType type = AbilityView.AbilityCollisionType.Empty;
            int playerHitID = -1;

            if (other.tag == GameTags.PLAYER)
            {
                // Every client hides the bomb and shows the explosion, but only the owner goes on
                // to report the hit.
                gameObject.SetActive(false);
                explosionEffect.gameObject.SetActive(true);
                explosionEffect.transform.parent = null;

                if (!isMine)
                {
                    return;
                }
                SoundController sound = transform.Find(GameTags.SOUND).Find("Hit").GetComponent<SoundController>();
                sound.Play(false);
                sound.transform.parent = null;

                Dictionary<byte, object> parameters = new Dictionary<byte, object>();


                playerHitID = other.GetComponent<NetworkView>().id;
                // A hit on the owner's own player is handled locally. A hit on another player
                // boosts the owner, and special bots are exploded directly.
                if (playerHitID == Singleton<NetworkingBase>.Instance.me.id)
                {
                    OnMissileRecieved();
                    ReceiveAbitityHit(this);
                }
                else
                {
                    type = AbilityView.AbilityCollisionType.Character;
                    if (other.GetComponent<Character>() != null)
                    {
                        if (other.GetComponent<Character>().isSpecialBot)
                        {
                            other.GetComponent<Character>().ReceiveExplosion(Vector3.zero, 0);
                        }
                    }

                    Singleton<NetworkingBase>.Instance.me.GetComponent<Character>().BoostCharacter();
                }

                parameters.Add(NetParam.PARAM_1, playerHitID);
                Singleton<NetworkingBase>.Instance.SendAbilityStop(abilityType, (byte)ListenerID, parameters);

                SendAbilityAnaliticsEvent(abilityType, type);

                Destroy();
            }
            else
            {
                if (bombConfig.sticky)
                {
                    // Sticks only on the first solid contact. After that the body is kinematic and
                    // this branch is skipped.
                    if (!other.isTrigger && !bombRigidbody.isKinematic)
                    {
                        bombRigidbody.isKinematic = true;
                        speed = 0;

                        // Snaps to the nearest point on the surface's bounds, then moves 0.3 units
                        // back toward the previous position, e.g. point (0,0,0) with previous
                        // (1,0,0) gives (0.3,0,0).
                        var myPos = other.ClosestPointOnBounds(transform.position);
                        var diff = 0.3f;

                        this.transform.position = myPos;
                        this.transform.position += (previousPosition - this.transform.position).normalized * diff;
                    }                    
                }
                else
                {
                    SoundController sound = transform.Find(GameTags.SOUND).Find("Richochet").GetComponent<SoundController>();
                    sound.Play(false);
                    sound.transform.parent = null;
                }
            }

            if (other.tag == GameTags.SHIELD)
            {
                Destroy();
                SendStop();
            }
        }
    }
}
