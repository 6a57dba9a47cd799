/*
 * Maps each InputBehaviour query straight to the matching static button state in
 * MobileInputManager, with the ultimate ability read from the defence button. It keeps no state of
 * its own, so what it reports depends entirely on the UI code that invokes OnButtonDownAction and
 * OnButtonUpAction.
 */
using UnityEngine;

public class MobileInput : InputBehaviour
{
    public override bool isJump
    {
        get
        {
            return MobileInputManager.UpButton;
        }
    }

    public override bool isTackle
    {
        get
        {
            return MobileInputManager.DownButton;
        }
    }

    public override bool isDirectionRight
    {
        get
        {
            return MobileInputManager.RightButton;
        }
    }

    public override bool isDirectionLeft
    {
        get
        {
            return MobileInputManager.LeftButton;
        }
    }

    public override bool IsUseAbility
    {
        get
        {
            return MobileInputManager.AbilityButton;
        }
    }

    public override bool IsUseUltimativeAbility
    {
        get
        {
            return MobileInputManager.DefenceButton;
        }
    }

    public override bool isSprint
    {
        get
        {
            return MobileInputManager.SprintButton;
        }
    }
}
