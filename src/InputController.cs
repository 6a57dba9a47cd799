/*
 * Lazily picks and creates the local player's input component on the first access to current,
 * taking the mobile or standalone type from the settings. Each InputBehaviour subclass is added to
 * the local player's game object; the mobile types also switch on the in-game mobile UI, and the
 * swipe types hide its joystick. The tutorial methods swap the cached instance, and clearing it
 * makes the next access to current create a fresh component from the settings again.
 */
using UnityEngine;

public class InputController
{
    static InputBehaviour _current;
    public static InputBehaviour current
    {
        get
        {
            if (_current == null)
            {
                if (Application.isMobilePlatform)
                    Init (Singleton<SettingsManager>.Instance.inputSettings.mobileInputType);
                else
                    Init (Singleton<SettingsManager>.Instance.inputSettings.standaloneInputType);
            }
            return _current;
        }
    }

    /// <summary>
    /// Called only from current while _current is null; each case adds a new component to the local
    /// player's object.
    /// </summary>
    private static void Init(InputSettings.InputType inputType)
    {
        switch (inputType)
        {
            case InputSettings.InputType.Joystick:
                _current = Singleton<NetworkingBase>.Instance.me.gameObject.AddComponent<MobileInput>();
                Singleton<IngameUIManager>.Instance.ShowMobileUI();
                break;
            case InputSettings.InputType.Keyboard:
                _current = Singleton<NetworkingBase>.Instance.me.gameObject.AddComponent<KeyboardInput>();
                break;
            case InputSettings.InputType.Swipe:
                Singleton<IngameUIManager>.Instance.ShowMobileUI();
                Singleton<IngameUIManager>.Instance.HideJoystick();
                _current = Singleton<NetworkingBase>.Instance.me.gameObject.AddComponent<SwipeInput>();
                break;
            case InputSettings.InputType.TutorialSwipe:
                Singleton<IngameUIManager>.Instance.ShowMobileUI();
                Singleton<IngameUIManager>.Instance.HideJoystick();
                _current = Singleton<NetworkingBase>.Instance.me.gameObject.AddComponent<TutorialSwipeInput>();
                break;
        }
    }

    public static void EnableTutorialInput()
    {
        Singleton<IngameUIManager>.Instance.ShowMobileUI();
        Singleton<IngameUIManager>.Instance.HideJoystick();

        _current = Singleton<NetworkingBase>.Instance.me.gameObject.AddComponent<TutorialSwipeInput>();
    }

    public static void DisableTutorialInput()
    {
        _current = null;
    }
}
