/*
 * Serializable settings for a hook, editable in the Inspector, with defaults such as one ammo and
 * a shoot distance of 15.
 */
using System;

[Serializable]
public class HookConfig {
	public int ammo = 1;

	public float fireRate = 1;
	
	public float hookSpeed = 15;

	public float movementSpeed = 40;

	public float shootDistance = 15;

    public float stopDistance = .5f;

    public float timer = 3.0f;
}
