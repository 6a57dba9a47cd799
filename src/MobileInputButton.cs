using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// An on-screen button: its MobileInputManager button is down while the button is pressed.
/// </summary>
public class MobileInputButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    public ButtonsEnum button;

    public void OnPointerDown(PointerEventData data)
    {
        MobileInputManager.OnButtonDownAction.Invoke(button);
    }

    public void OnPointerUp(PointerEventData data)
    {
        MobileInputManager.OnButtonUpAction.Invoke(button);
    }
}
