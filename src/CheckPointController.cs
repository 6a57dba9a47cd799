using UnityEngine;

public class CheckPointController : MonoBehaviour
{
    public int id;
    public CheckPointHandler manager;
}
