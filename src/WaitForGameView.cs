/*
 * Pre-game waiting screen that spins an image by a fixed angle each FixedUpdate and shows a
 * countdown when the room enables the start timeout.
 */
using UnityEngine;
using UnityEngine.UI;

public class WaitForGameView : MonoBehaviour
{
    [SerializeField] private RectTransform rotationImage;
    [SerializeField] private Text timeoutText;

    [SerializeField] private float rotation = 10f;

    public void StartPreGameTimeout()
    {
        timeoutText.gameObject.SetActive(Singleton<SettingsManager>.Instance.roomSettings.isStartGameTimeoutEnabled);
    }

    private void FixedUpdate()
    {
        if(rotationImage != null)
        {
            // Rotates about the image's own position around Vector3.back by rotation degrees per
            // fixed step.
            rotationImage.RotateAround(rotationImage.position, Vector3.back, rotation);
        }
    }

    public void SetTimeoutText(int time)
    {
        timeoutText.text = string.Empty + time;

        // At 0 the number is replaced by "GO!" only when the timeout is enabled; otherwise "0"
        // stays.
        if (Singleton<SettingsManager>.Instance.roomSettings.isStartGameTimeoutEnabled && time == 0)
        {
            timeoutText.text = "GO!";
        }
    }
}
