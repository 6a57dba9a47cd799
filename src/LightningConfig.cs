/*
 * Lightning tuning. It has no ammo field, so AbilityLauncher gives one use per charge.
 */
using System;

[Serializable]
public class LightningConfig
{
    public float timer;
    public float speed;
    public float attackDelay;
    public int lightningBotRefreshTimeout;
}
