/*
 * Plays the SoundController on the same GameObject when OnClick is called.
 */
using UnityEngine;

public class ClickSound : MonoBehaviour
{
	public void OnClick()
	{
		GetComponent<SoundController>().Play(false);
	}
}
