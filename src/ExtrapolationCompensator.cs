/*
 * In LateUpdate, pushes the object out of any surface found below it or to either side, so that it
 * stays compensationDistance away. Each push resets TransformView's extrapolation. The rays skip
 * the Player layer.
 */
using UnityEngine;

public class ExtrapolationCompensator : MonoBehaviour
{
	public float compensationDistance = 0.5f;

	void LateUpdate()
	{
		int layers = ~(1 << LayerMask.NameToLayer("Player"));

		RaycastHit hit;

		if(Physics.Raycast(transform.position, -Vector3.up, out hit, compensationDistance, layers))
		{
			// Example: with a distance of 0.5, a floor hit at y=2 and the object at y=2.3, the
			// object moves up 0.2 to y=2.5.
			transform.position += new Vector3(0, hit.point.y + compensationDistance - transform.position.y, 0);
			GetComponent<TransformView>().ResetExtrapolation();
		}

		if(Physics.Raycast(transform.position, Vector3.right, out hit, compensationDistance, layers))
		{
			transform.position += new Vector3(hit.point.x - compensationDistance - transform.position.x, 0, 0);
			GetComponent<TransformView>().ResetExtrapolation();
		}

		if(Physics.Raycast(transform.position, Vector3.left, out hit, compensationDistance, layers))
		{
			transform.position += new Vector3(hit.point.x + compensationDistance - transform.position.x, 0, 0);
			GetComponent<TransformView>().ResetExtrapolation();
		}
	}
}
