/*
 * Holds the input scheme that InputController uses on standalone and on mobile platforms.
 */
using UnityEngine;

public class InputSettings : MonoBehaviour
{
    public InputType standaloneInputType;
    public InputType mobileInputType;

    public enum InputType
    {
        Keyboard,
        Joystick,
        Swipe,
        TutorialSwipe
    }
}
