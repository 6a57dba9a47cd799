/*
 * Per-player race values as plain public fields, with no logic.
 */
using UnityEngine;

public class PlayerInfo : MonoBehaviour
{
    public int UserId;
    public string UserName;
    public int currentAvatar;
    public int position;
    public int points;
    public int UserDistance;
    public bool IsFinished;
    public bool IsPlayerDisqualified;
}
