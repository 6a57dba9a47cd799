/*
 * Turns pointer drags on an on-screen joystick into virtual button presses. OnDrag maps the
 * pointer into a direction vector no longer than one and moves the knob image. While a drag is
 * active, LateUpdate sorts that vector into one of four directions each frame.
 * ActivateAndDeactivateDirection reports the direction to MobileInputManager through its static
 * button actions and shows the matching highlight image, and releasing the pointer releases all
 * four buttons.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class Joystick : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IDragHandler 
{
	
	[SerializeField] private Image bgImage;
	[SerializeField] private Image joysticImg;

	[SerializeField] private GameObject upClickImage;
	[SerializeField] private GameObject DownClickImage;
	[SerializeField] private GameObject LeftClickImage;
	[SerializeField] private GameObject RightClickImage;

	private Vector3 InputDirection {set; get;}

	private bool isJoysticMoving;

	private Direction prevDirection = Direction.disable;
	private Direction currentDirection = Direction.disable;

	void Start () 
	{
		InputDirection = Vector3.zero;
	}

	void LateUpdate()
	{
		if (isJoysticMoving)
			OnJoysticMove ();
	}

    public void OnDrag(PointerEventData data)
    {
		isJoysticMoving = true;
		
		Vector2 pos = Vector2.zero;
		if (RectTransformUtility.ScreenPointToLocalPointInRectangle (bgImage.rectTransform, data.position, data.pressEventCamera, out pos))
		{
			// Normalizes the local point by the background size, and the pivot test then shifts it
			// into -1..1; with pivot x 0 and width 200, a local x of 150 becomes 0.75 and then
			// 0.5.
			pos.x = (pos.x / bgImage.rectTransform.sizeDelta.x);
			pos.y = (pos.y / bgImage.rectTransform.sizeDelta.y);

			float x = (bgImage.rectTransform.pivot.x == 1f) ? pos.x * 2 + 1 : pos.x * 2 - 1;
			float y = (bgImage.rectTransform.pivot.y == 1f) ? pos.y * 2 + 1 : pos.y * 2 - 1;

			InputDirection = new Vector3(x, y, 0);
			// Clamps diagonal or outside points to the unit circle, so the knob stays within a
			// third of the background size from its center.
			InputDirection = (InputDirection.magnitude > 1) ? InputDirection.normalized : InputDirection;
			
			joysticImg.rectTransform.anchoredPosition = new Vector3(
				InputDirection.x * (bgImage.rectTransform.sizeDelta.x / 3),
				InputDirection.y * (bgImage.rectTransform.sizeDelta.y / 3));
		}
	}

	public void OnPointerDown(PointerEventData data)
	{ 
		// A press is treated as a drag so a single tap already sets the direction.
		OnDrag (data);
	}

	public void OnPointerUp(PointerEventData data)
	{
		InputDirection = Vector3.zero;
		joysticImg.rectTransform.anchoredPosition = Vector3.zero;

		currentDirection = Direction.disable;
		ActivateAndDeactivateDirection();

		isJoysticMoving = false;
	}

	private void OnDisable()
	{
		
	}

	public void OnJoysticMove()
	{
		// Releases every button first and then presses the newly chosen one, so only one direction
		// is held at a time.
		prevDirection = currentDirection;
		currentDirection = Direction.disable;
		
		ActivateAndDeactivateDirection();
		
		// The larger axis wins and must pass 0.2 to count: (0.5, 0.3) gives right, while (0.15,
		// 0.1) presses nothing.
		if (Mathf.Abs (InputDirection.x) > Mathf.Abs (InputDirection.y))
		{
			if (InputDirection.x > 0.2)
				currentDirection = Direction.right;
			if (InputDirection.x < -0.2)
				currentDirection = Direction.left;
		}
		else
		{
			if (InputDirection.y > 0.2)
				currentDirection = Direction.up;
			if (InputDirection.y < -0.2)
				currentDirection = Direction.down;
		}

		ActivateAndDeactivateDirection();
	}
	
	public void ActivateAndDeactivateDirection()
	{
		// Skips re-pressing up while it stays chosen, so holding the stick up sends one up press
		// instead of one every frame; the other directions are pressed again each frame.
		if (prevDirection == Direction.up && currentDirection == prevDirection)
			return;
		switch (currentDirection)
		{
			case Direction.left:
				MobileInputManager.OnButtonDownAction.Invoke(ButtonsEnum.LeftButton);
				LeftClickImage.SetActive(true);
			break;
			case Direction.right:
				MobileInputManager.OnButtonDownAction.Invoke(ButtonsEnum.RightButton);
				RightClickImage.SetActive(true);
			break;
			case Direction.up:
				MobileInputManager.OnButtonDownAction.Invoke(ButtonsEnum.UpButton);
				upClickImage.SetActive(true);
			break;
			case Direction.down:
				MobileInputManager.OnButtonDownAction.Invoke(ButtonsEnum.DownButton);
				DownClickImage.SetActive(true);
			break;
			case Direction.disable:
				MobileInputManager.OnButtonUpAction.Invoke(ButtonsEnum.UpButton);
				MobileInputManager.OnButtonUpAction.Invoke(ButtonsEnum.DownButton);
				MobileInputManager.OnButtonUpAction.Invoke(ButtonsEnum.RightButton);
				MobileInputManager.OnButtonUpAction.Invoke(ButtonsEnum.LeftButton);

				upClickImage.SetActive(false);
				DownClickImage.SetActive(false);
				LeftClickImage.SetActive(false);
				RightClickImage.SetActive(false);
			break;
		}
	}

	enum Direction
	{
		left,
		right,
		up,
		down,
		disable
	}
}
