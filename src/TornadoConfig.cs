/*
 * Serializable tornado tuning values: timer, fire rate, force and speed.
 */
using System;

[Serializable]
public class TornadoConfig
{
    public float timer;
    public float fireRate;
    public float force;
    public float speed;
}
