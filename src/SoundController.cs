using System.Collections;
using UnityEngine;

/// <summary>
/// Plays its sound when the sound setting is on. A sound taken off its parent ends itself when done.
/// </summary>
public class SoundController : MonoBehaviour
{
    public float duration = 1;
    public bool isPlaying { get; private set; }

    public void Play(bool loop)
    {
        if (!PlayerInfoKeeper.sound)
        {
            return;
        }
        isPlaying = true;
        if (!loop)
        {
            StartCoroutine(Stop());
        }
    }

    IEnumerator Stop()
    {
        yield return new WaitForSeconds(duration);
        isPlaying = false;
        if (transform.parent == null)
        {
            Destroy(gameObject);
        }
    }
}
