/*
 * Makes the blink launcher two-step for its owner: the first Use fires an orb, and the next Use
 * teleports to the live orb. The launcher stays registered after firing and is removed only once
 * an orb ends with no ammo left.
 */
using UnityEngine;


public class BlinkOrbLauncher : AbilityLauncher
{
    protected bool teleportActivated = false;

    protected override void RemoveLauncherFromUsersList()
    {
    }

    public override void Use(int? useWithId)
    {
        if (!isMine)
        {
            base.Use(useWithId);
            return;
        }

        // No live orb means the last one has ended, so the next use fires again.
        if (listeners.Count == 0)
        {
            teleportActivated = false;
        }
		
        if (!teleportActivated)
        {
            base.Use(useWithId);
            teleportActivated = true;
        }
        else
        {
            // Only the first live orb is teleported to.
            foreach (var pair in listeners)
            {
                (pair.Value as BlinkOrb).Teleport();
                break;
            }
            teleportActivated = false;
        }
    }

    public void OnOrbBeenDestroyed()
    {
        if (ammoCount == 0)
        {
            base.RemoveLauncherFromUsersList();
        }
    }
}
