/*
 * Groups the per-ability configs, each created as a new instance. Launchers read ammo here; the
 * shield reads its mana cost and timer.
 */
using System;

[Serializable]
public class AbilitySettings
{
    public RocketConfig rocket = new RocketConfig();
    public BlinkOrbConfig blinkOrb = new BlinkOrbConfig();
    public BombConfig bomb = new BombConfig();
    public TornadoConfig tornado = new TornadoConfig();
    public HookConfig hook = new HookConfig();
    public TeleportConfig teleport = new TeleportConfig();
    public ShieldConfig shield = new ShieldConfig();
    public LightningConfig lightning = new LightningConfig();
}
