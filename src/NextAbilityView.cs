/*
 * Shows the icon for a given ability type and keeps it floating above a character, moving a
 * fraction of the way toward the projected screen point every LateUpdate.
 */
using UnityEngine;
using UnityEngine.UI;

public class NextAbilityView : MonoBehaviour 
{
	[SerializeField]
	private AbilityIconConfig[] config;
	[SerializeField]
	private float interpolationValue;

	private Transform myChar;

	private Image iconImage;

    [SerializeField]
    private float heightUnderCharCenter = 3.0f;

    private void Start()
	{
		iconImage = GetComponent<Image>();
		// The followed character is the grandparent of this transform.
		myChar = this.transform.parent.parent;
	}

	public void SetNextAbility(AbilityType abilityType)
	{
		// There is no break, so with several matching entries the last one wins; before Start sets
		// iconImage nothing changes.
		foreach(var item in config)
		{
			if(item.abilityType == abilityType && iconImage != null)
			{
				iconImage.sprite = item.abilityIcon;

			}
		}
	}

	private void LateUpdate()
	{
		SetOnCharHead();
	}

	private void SetOnCharHead()
	{
		var pos = Camera.main.WorldToScreenPoint(myChar.position + Vector3.up * heightUnderCharCenter);
		transform.position = Vector3.Lerp(transform.position, pos, interpolationValue);
	}
}
