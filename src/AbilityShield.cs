using UnityEngine;

public class AbilityShield : MonoBehaviour
{
    public bool CheckIgnoreByID(int playerId)
    {
        return false;
    }
}
