using UnityEngine;

public class SoundController : MonoBehaviour
{
    public void Play(bool loop)
    {
    }
}
