/*
 * Blink orb tuning, where ammo is the number of shots one charge adds to a launcher.
 */
using System;

[Serializable]
public class BlinkOrbConfig
{
    public float speed;
    public float timer;
    public float teleportationTimer;
    public int ammo;
    public float fireRate;
    public float explosionForce;
    public bool autoTeleportOnPlayer;
    public bool autoTeleportOnEnvironment;
}
