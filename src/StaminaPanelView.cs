/*
 * Draws a stamina bar above the local character. Start waits for NetworkingBase and its local
 * player; after that, LateUpdate eases both the fill and the screen position toward their targets
 * every frame.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class StaminaPanelView : MonoBehaviour 
{
	[SerializeField]
	private Image progressBarImage;

	private Image backgroundImage;

	[SerializeField]
	private float interpolationValue;

	private Character myChar;
	/// <summary>
	/// Starts full so the bar does not sweep up from empty in the first frames.
	/// </summary>
	private float currentPercentage = 1.0f;

    [SerializeField]
    private float heightUnderCharCenter = 2.0f;

    private IEnumerator Start () 
	{
		while(Singleton<NetworkingBase>.Instance == null)
		{
			yield return null;
		}

		while(Singleton<NetworkingBase>.Instance.me == null)
		{
			yield return null;
		}

		backgroundImage = GetComponent<Image>();

		myChar = Singleton<NetworkingBase>.Instance.me.GetComponent<Character>();
	}

	private void LateUpdate()
	{
		// Also covers the frames before Start finishes, while backgroundImage is still unset.
		if(myChar == null)
		{
			return;
		}

		currentPercentage = Mathf.Lerp(currentPercentage, GetPercentage(), interpolationValue);

		progressBarImage.fillAmount = currentPercentage;
		SetOnCharHead();
	}

	private void SetOnCharHead()
	{
		var pos = Camera.main.WorldToScreenPoint(myChar.transform.position + Vector3.up * heightUnderCharCenter);

		transform.position = Vector3.Lerp(transform.position, pos, interpolationValue);
	}

	private float GetPercentage()
	{
		float value = 1.0f;
		value = myChar.currentStamina / Singleton<SettingsManager>.Instance.characterSettings.stamina;
		
		// Below a tenth both images are hidden; e.g. 5 of 100 gives 0.05 and the bar disappears,
		// while 10 of 100 shows it.
		if(value >= 0.1f)
		{
			progressBarImage.enabled = true;
			backgroundImage.enabled = true;
		}
		else
		{
			progressBarImage.enabled = false;
			backgroundImage.enabled = false;
		}
		return value;
	}
}
