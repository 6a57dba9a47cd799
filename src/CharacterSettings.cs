/*
 * Character tuning held by SettingsManager. Character.Awake takes this object by reference, so a
 * change to a field shows in each Character that took it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class CharacterSettings
{
    public float speed;
    public float jumpForce;
    public float secondJumpForce;
    public float gravity;
    public float flipSpeed;
    public int lifeCount;
    public float immortalityTime;
    /// <summary>
    /// Starting mana of each Character; the shield ultimate subtracts its mana cost from it.
    /// </summary>
    public int ManaCharges;
    /// <summary>
    /// AbilityHandler.Charge ignores pick-ups once the held count reaches this, so at 0 no pick-up
    /// ever charges.
    /// </summary>
    public int maxAbilities;
    /// <summary>
    /// Both the starting stamina and the cap that restoreStaminaPerSecond refills towards. For
    /// example, with 100 here and 20 per second, stamina refills from 50 in 2.5 seconds.
    /// </summary>
    public float stamina;
    public float restoreStaminaPerSecond;
    public float sprintAcceleration;
    public float sprintStaminaCost;
    public float minStaminaToStartSprint;
    public float sprintSpeedLimit;
    public bool sprintInJump;
    public bool isAlwaysSprint;
    public float knockedOutTimeInSeconds;
    public float explosionFadeSpeed;
    public float delayBeforeRun;
    public float tackleJumpForce;
    public float tacklingTimeInSeconds;
    public float tackleSlidingDownAccelerationPerFrame;
    public float grabbingTheWallTime;
    public float slidingDownAccelerationPerFrame;
    public float slopeSpeedAccelerationPerFrame;
    public float slopeSpeedAccelerationLimit;
    public float inertiaIncreaseSpeed;
    public float inertiaDecreaseSpeed;
    public float inertiaLimit;
    public float boostAcceleration;
    public float boostSpeedLimit;
    public float boostTime;
    public bool isAI;
    public List<Sprite> avatarsList = new List<Sprite>();
}
