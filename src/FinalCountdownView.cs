/*
 * Counts down from the room's finalCountdownSeconds each time the view is enabled and shows
 * "SS:hh" seconds and hundredths, stopping at zero.
 */
using DG.Tweening;
using UICoreKitSettings;
using UnityEngine;
using UnityEngine.UI;

public class FinalCountdownView : MonoBehaviour
{
	public Text countdownSecondsText;

	private float currentTime;

	private void OnEnable()
	{
		currentTime = Singleton<SettingsManager>.Instance.roomSettings.finalCountdownSeconds;
	}

	void Update()
	{
		string seconds = (currentTime < 10 ? "0" : string.Empty) + (int)currentTime;
		// Example: 7.25 seconds shows as "07:25"; values of 100 seconds or more show three digits.
		float miliseconds = (currentTime % 1) * 100;
		string miliSecondsString = (miliseconds < 10 ? "0" : string.Empty) + (int)miliseconds;
		countdownSecondsText.text = seconds + ":" + miliSecondsString;
		currentTime = Mathf.Clamp(currentTime - Time.deltaTime, 0, float.MaxValue);
	}

	private void OnDisable()
	{
	}
}
