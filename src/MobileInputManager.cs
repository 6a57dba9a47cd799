/*
 * Holds the static pressed state of the on-screen buttons, changed through the static
 * OnButtonDownAction and OnButtonUpAction delegates that UI code such as Joystick invokes. Awake
 * binds those delegates to this instance, so they are null until a manager has awoken, and a later
 * manager rebinds them. After each physics step the up, down, ability and defence states are
 * cleared, which makes them one-shot presses, while left, right and sprint stay held until
 * released.
 */
using UnityEngine;
using System.Collections;

using UnityEngine.EventSystems;

public class MobileInputManager : MonoBehaviour
{
    public static System.Action<ButtonsEnum> OnButtonUpAction;
    public static System.Action<ButtonsEnum> OnDoubleTapAction;
    public static System.Action<ButtonsEnum> OnButtonDownAction;

    public static bool UpButton { get; private set; }

    public static bool DownButton { get; private set; }

    public static bool LeftButton { get; private set; }

    public static bool RightButton { get; private set; }

    public static bool AbilityButton { get; private set; }

    public static bool DefenceButton { get; private set; }

    public static bool SprintButton { get; private set; }

    void Awake()
    {
        OnButtonUpAction = OnButtonUp;
        OnButtonDownAction = OnButtonDown;

        StartCoroutine(LateFixedUpdate());
    }

    void OnButtonUp(ButtonsEnum buttonsEnum)
    {
        switch (buttonsEnum)
        {
            case ButtonsEnum.UpButton:
                UpButton = false;
                break;
            case ButtonsEnum.DownButton:
                DownButton = false;
                break;
            case ButtonsEnum.RightButton:
                RightButton = false;
                break;
            case ButtonsEnum.LeftButton:
                LeftButton = false;
                break;
            case ButtonsEnum.AbilityButton:
                AbilityButton = false;
                break;
            case ButtonsEnum.DefenceButton:
                DefenceButton = false;
                break;
            case ButtonsEnum.SprintButton:
                SprintButton = false;
                break;
        }
    }

    /// <summary>
    /// Sets the flag for the given button; values without a case change nothing.
    /// </summary>
    void OnButtonDown(ButtonsEnum buttonsEnum)
    {
        switch (buttonsEnum)
        {
            case ButtonsEnum.UpButton:
                UpButton = true;
                break;
            case ButtonsEnum.DownButton:
                DownButton = true;
                break;
            case ButtonsEnum.RightButton:
                RightButton = true;
                break;
            case ButtonsEnum.LeftButton:
                LeftButton = true;
                break;
            case ButtonsEnum.AbilityButton:
                AbilityButton = true;
                break;
            case ButtonsEnum.DefenceButton:
                DefenceButton = true;
                break;
            case ButtonsEnum.SprintButton:
                SprintButton = true;
                break;
        }
    }

    private IEnumerator LateFixedUpdate()
    {
        while (true)
        {
            // Resumes after the step's FixedUpdate calls, so a press is seen by one physics step
            // and then dropped; a held button is not reported again unless it is pressed again.
            yield return new WaitForFixedUpdate();

            UpButton = false;
            AbilityButton = false;
            DefenceButton = false;
            DownButton = false;
        }
    }
}
