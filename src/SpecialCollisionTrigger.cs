using UnityEngine;

public class SpecialCollisionTrigger : MonoBehaviour
{
    public void RecieveRayCast(bool isMine)
    {
    }
}
