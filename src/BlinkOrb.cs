/*
 * Projectile that marks a teleport spot for the local player. On first trigger contact the owner
 * records the position, may teleport at once, broadcasts the hit, then freezes hidden. This leaves
 * extra time in which the launcher's second use calls Teleport. Teleport and expiry both notify
 * the BlinkOrbLauncher, so it can drop itself when out of ammo.
 */
using System.Collections.Generic;
using UnityEngine;


public class BlinkOrb : Missile
{
    float teletortationTimer = 3f;
    bool autoTeleportOnPlayer;
    bool autoTeleportOnEnvironment;
    float teletortationDestinationTime;

    Vector3 teleportCoordinates;

    protected override void ApplySettings()
    {
        BlinkOrbConfig config = Singleton<SettingsManager>.Instance.abilitySettings.blinkOrb;
        // Base rocket settings run first, and the blink values below override them.
        base.ApplySettings();

        speed = config.speed;
        explosionForce = config.explosionForce;
        timer = config.timer;
        destinationTime = config.timer + Time.time;

        teletortationTimer = config.teleportationTimer;

        teletortationDestinationTime = teletortationTimer + Time.time;

        autoTeleportOnEnvironment = config.autoTeleportOnEnvironment;
        autoTeleportOnPlayer = config.autoTeleportOnPlayer;
    }

    protected override void OnTriggerEnter(Collider other)
    {
        if (!isMine)
        {
            return;
        }
        teleportCoordinates = transform.position;

        Dictionary<byte, object> parameters = new Dictionary<byte, object>();

        int playerHitID = -1;

        // Hitting a player boosts the local character. PARAM_1 carries that player's id, or -1 for
        // any other contact.
        if (other.tag == GameTags.PLAYER)
        {
            playerHitID = other.GetComponent<NetworkView>().id;
            Singleton<NetworkingBase>.Instance.me.GetComponent<Character>().BoostCharacter();

            if (autoTeleportOnPlayer)
                Teleport();
        }
        else
        {
            if (autoTeleportOnEnvironment)
            Teleport();
        }

        parameters.Add(NetParam.PARAM_1, playerHitID);

        Singleton<NetworkingBase>.Instance.SendAbilityStop(abilityType, (byte)ListenerID, parameters);
        speed = 0;

        // Extends the lifetime by the teleport timer. E.g. an orb spawned at time 10 with a 2 s
        // timer and a 3 s teleport timer now expires at 15 instead of 12.
        destinationTime += teletortationTimer;
        model.gameObject.SetActive(false);
        if (explosionEffect != null)
        {
            explosionEffect.gameObject.SetActive(true);
            explosionEffect.transform.parent = null;
            Destroy(explosionEffect.gameObject, explosionEffect.GetComponent<ParticleSystem>().main.duration);
        }

        // Disabling the collider stops further trigger calls after the first contact.
        GetComponent<SphereCollider>().enabled = false;
    }

    public void Teleport()
    {
        // A zero vector means no contact has been recorded yet, so the orb's current position is
        // used.
        if (teleportCoordinates == Vector3.zero)
        {
            teleportCoordinates = transform.position;
        }

        // Moves the local player object directly to the recorded spot.
        Singleton<NetworkingBase>.Instance.me.transform.position = teleportCoordinates;

        SendStop();
        Destroy();
        behaviour.GetCurrent().GetComponent<BlinkOrbLauncher>().OnOrbBeenDestroyed();

        GameLogger.WriteLog("BlinkOrb: Teleport");
    }

    protected override void OnTimeExpired()
    {
        behaviour.GetCurrent().GetComponent<BlinkOrbLauncher>().OnOrbBeenDestroyed();
        base.OnTimeExpired();
        GameLogger.WriteLog("BlinkOrb: On Time Expired");
    }
}
