/*
 * Serializable shield tuning values: mana cost, timer and fire rate.
 */
using System;

[Serializable]
public class ShieldConfig
{
    public int manaCost;
    public float timer;
    public float fireRate;
}
