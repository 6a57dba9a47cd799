/*
 * Base input component whose virtual, settable flags for jumping, tackling, sprinting, direction
 * and abilities can be overridden by subclasses, plus an ability-use callback.
 */
using System;
using UnityEngine;

public class InputBehaviour : MonoBehaviour {
    public System.Action OnUseAbility;

    public virtual bool isJump { get; set; }
    public virtual bool isTackle { get; set; }
    public virtual bool isSprint { get; set; }
    public virtual bool isDirectionRight { get; set; }
    public virtual bool isDirectionLeft { get; set; }
    public virtual bool IsUseAbility { get; set; }
    public virtual bool IsUseUltimativeAbility { get; set; }
}
