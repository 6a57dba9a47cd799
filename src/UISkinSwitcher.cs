/*
 * Button handlers that set PlayerInfoKeeper.avatarId to 0 or 1 and refresh a label naming the
 * chosen skin.
 */
using UnityEngine;
using UnityEngine.UI;

public class UISkinSwitcher : MonoBehaviour
{
    public Text text;

    void Start()
    {
        UpdateText();

    }

    public void SetDragonSkin()
    {
        PlayerInfoKeeper.avatarId = 1;
        UpdateText();
    }

    public void SetTVSkin()
    {
        PlayerInfoKeeper.avatarId = 0;
        UpdateText();
    }


    void UpdateText()
    {
        // Any id other than 0 is labelled Dragon.
        text.text = "Current Skin: " + (PlayerInfoKeeper.avatarId == 0 ? "TV" : "Dragon");
    }
}
