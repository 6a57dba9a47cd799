/*
 * Classifies the surface near the character as ground, a left or right slope, a wall, or ground
 * plus wall. It casts one ray along gravity and one horizontal ray in the movement direction. The
 * layer masks are built in Awake, so GetMeshType depends on Awake having run. The public hit field
 * ends up holding whatever the wall raycast wrote, because that cast runs last.
 */
using UnityEngine;

public class CollisionDetectionHandler : CharacterComponentHandler
{
    public enum MeshType
    {
        None,
        Ground,
        SlopeRight,
        SlopeLeft,
        Wall,
        GroundAndWall
    }

    private int groundLayerMask;
    private int wallLayerMask;

    public RaycastHit hit;

    private float groundDetectionDistance = 1.2f;
    private Vector3 groundRayOffset = new Vector3(0, 0 ,0);

    private float wallDetectionDistance = 0.6f;

    private float minSlopeAngle = 10;

    protected override void Awake()
    {
        base.Awake();

        // Default is in both masks; objects on "Raycast:IgnoreWall" are seen only by the ground
        // ray and objects on "Raycast:IgnoreGround" only by the wall ray.
        groundLayerMask = 1 << LayerMask.NameToLayer("Default") | 1 << LayerMask.NameToLayer("Raycast:IgnoreWall");
        wallLayerMask = 1 << LayerMask.NameToLayer("Default") | 1 << LayerMask.NameToLayer("Raycast:IgnoreGround");
    }

    public MeshType GetMeshType(float movementDirection)
    {
        MeshType type = MeshType.None;

        // Reduces the direction to its sign; a zero direction stays 0.
        if (movementDirection > 0)
        {
            movementDirection = 1;
        }
        else if (movementDirection < 0)
        {
            movementDirection = -1;
        }

        // The origin is pushed 0.2 along +z. groundRayOffset is zero, so scaling it by direction
        // has no effect. The ray points up when gravityDirection is -1.
        if (Physics.Raycast(character.transform.position + groundRayOffset * movementDirection + Vector3.forward * 0.2f, -Vector3.up * character.gravityDirection, out hit, groundDetectionDistance, groundLayerMask))
        {
            // Turns the z rotation between gravity-up and the surface normal into a signed angle
            // in (-180, 180]. Example: eulerAngles.z 20 gives 340, then -20, so SlopeLeft under
            // normal gravity; eulerAngles.z 340 gives 20, so SlopeRight.
            float slopeAngle = 360f - Quaternion.FromToRotation(Vector3.up * character.gravityDirection, hit.normal).eulerAngles.z;

            if (slopeAngle > 180)
            {
                slopeAngle -= 360;
            }

            // Surfaces within 10 degrees count as flat ground; the left and right slope labels
            // swap when gravity is inverted.
            if (Mathf.Abs(slopeAngle) > minSlopeAngle)
            {
                if (slopeAngle > 0)
                {
                    type = character.gravityDirection == 1 ? MeshType.SlopeRight : MeshType.SlopeLeft;
                }
                else
                {
                    type = character.gravityDirection == 1 ? MeshType.SlopeLeft : MeshType.SlopeRight;
                }
            }
            else
            {
                type = MeshType.Ground;
            }

            Debug.DrawLine(character.transform.position + groundRayOffset * movementDirection, hit.point, Color.red);
        }

        if (Physics.Raycast(character.transform.position, Vector3.right * movementDirection, out hit, wallDetectionDistance, wallLayerMask))
        {
            // Any ground result combined with a wall becomes GroundAndWall, so the slope direction
            // is lost in that case.
            if (type != MeshType.None)
            {
                type = MeshType.GroundAndWall;
            }
            else
            {
                type = MeshType.Wall;
            }

            Debug.DrawLine(character.transform.position, hit.point, Color.red);
        }

        return type;
    }
}
