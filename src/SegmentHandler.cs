using UnityEngine;

public class SegmentHandler : MonoBehaviour
{
    public bool CanUserFinish()
    {
        return true;
    }
}
