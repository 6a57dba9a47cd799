/*
 * Bomb tuning, including its physics material and gravity values. Ammo is the number of bombs one
 * charge adds to a launcher.
 */
using System;
using UnityEngine;

[Serializable]
public class BombConfig
{
    public float activationTimeDelay;
    public float timer;
    public float fireRate;
    public int ammo;
    public float explosionForce;
    public bool ignoreCharacterVelocity;
    public bool enablePhysics;
    public bool sticky;
    public Vector2 direction;
    public float bounciness;
    public float friction;
    public float drag;
    public float angularDrag;
    public float gravity;
}
