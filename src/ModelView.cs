using UnityEngine;

public class ModelView : MonoBehaviour
{
    public int currentId;

    public void SetStartToggle()
    {
    }
}
