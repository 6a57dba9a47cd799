/*
 * Serializable rocket tuning: speed, timer, fire rate, ammo, explosion force.
 */
using System;

[Serializable]
public class RocketConfig
{
    public float speed;
    public float timer;
    public float fireRate;
    public int ammo;
    public float explosionForce;
}
