using UnityEngine;

/// <summary>
/// The player's model, in the skin of the player's avatar. The model starts running at the start.
/// </summary>
public class ModelView : MonoBehaviour
{
    public int currentId;

    private void Start()
    {
        currentId = transform.parent.GetComponent<PlayerInfo>().currentAvatar;
    }

    public void SetStartToggle()
    {
        transform.GetChild(0).GetComponent<Animator>().SetBool("Run", true);
    }
}
