/*
 * Tracks the local player's and a special bot's progress through an ordered ring of checkpoints,
 * counting laps and reporting each finish to NetworkingBase and GameManager. Awake gathers a
 * CheckPointController from each direct child, gives each one its list index as id and a
 * back-reference to this handler, and registers the handler with GameManager. Controllers report
 * hits back through the two Hit methods. A hit only counts when it matches the next expected id,
 * so checkpoints must be passed in order. The Recalculate and Find methods locate the nearest
 * checkpoint and use a dot product to decide whether a position is still before it or already past
 * it.
 */
using Photon.LiteLobby;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.Events;
using UICoreKitSettings;
using UnityEngine.UI;
using System;

public class CheckPointHandler : MonoBehaviour
{
    /// <summary>
    /// Number of laps needed to finish; the race ends as soon as currentLap reaches this value.
    /// </summary>
    [SerializeField]
    private int laps = 1;

    /// <summary>
    /// Count of completed laps, starting at 0.
    /// </summary>
    [SerializeField]
    private int currentLap;
    /// <summary>
    /// Index of the next checkpoint the player must hit, not of the last one passed.
    /// </summary>
    [SerializeField]
    private int currentCheckPoint;
    /// <summary>
    /// The bot's own next-checkpoint index and lap count, advanced separately from the player's.
    /// </summary>
    [SerializeField]
    private int spectialBotCheckPoint;
    [SerializeField]
    private int spectialBotLap;

    public List<CheckPointController> checkPoints = new List<CheckPointController>();
    /// <summary>
    /// Raised when a lap that is not the final one ends, for both the player and the bot.
    /// </summary>
    public Action OnNewLapStarted;

    private void Awake()
    {
        Singleton<GameManager>.Instance.checkpointHandler = this;
        // Children are visited in sibling order, and that order defines the route, so reordering
        // children in the hierarchy changes the expected sequence.
        foreach (Transform child in transform)
        {
            CheckPointController controller = child.GetComponent<CheckPointController>();
            // The id equals the controller's position in checkPoints, which is the value the Hit
            // methods compare against.
            controller.id = checkPoints.Count;
            controller.manager = this;
            checkPoints.Add(controller);
        }
    }

    public int GetCurrentCheckPoint()
    {
        return currentCheckPoint;
    }

    public int GetCurrentSpecialBotCheckPoint()
    {
        return spectialBotCheckPoint;
    }

    public int GetPrevCheckPoint()
    {
        // Returns -1 when the next checkpoint is 0; the index is not wrapped to the last
        // checkpoint.
        return currentCheckPoint - 1;
    }

    /// <summary>
    /// Stored as an int but returned as a float.
    /// </summary>
    public float GetCurrentLap()
    {
        return currentLap;
    }

    public float GetTotalLaps()
    {
        return laps;
    }

    public void HandleCheckPointHit(CheckPointController controller)
    {
        // A hit out of order, or a repeat hit on an already passed checkpoint, is ignored.
        if (controller.id == currentCheckPoint)
        {
            currentCheckPoint++;
            // Example: with 5 checkpoints, hitting id 4 makes the index 5, which wraps to 0 and
            // counts one lap.
            if (currentCheckPoint >= checkPoints.Count)
            {
                currentCheckPoint = 0;
                currentLap++;
                // With laps = 3, the third wrap makes currentLap 3 and finishes the race; the
                // return skips the lap event.
                if (currentLap >= laps)
                {
                    Singleton<NetworkingBase>.Instance.SendFinishEvent();
                    Singleton<GameManager>.Instance.HandleUserFinished();
                    return;
                }
                OnNewLapStarted.Invoke();
                GameLogger.WriteLog("EndOfLap");
            }
        }
    }

    public void HandleSpecialBotCheckPointHit(CheckPointController controller)
    {
        // Same ordering and lap rules as the player, but on the bot's counters; a bot finish still
        // sends the finish event and then notifies specialEventHandler instead of
        // HandleUserFinished.
        if (controller.id == spectialBotCheckPoint)
        {
            spectialBotCheckPoint++;
            if (spectialBotCheckPoint >= checkPoints.Count)
            {
                spectialBotCheckPoint = 0;
                spectialBotLap++;
                if (spectialBotLap >= laps)
                {
                    Singleton<NetworkingBase>.Instance.SendFinishEvent();
                    Singleton<GameManager>.Instance.specialEventHandler.OnBotFinished();
                    return;
                }
                OnNewLapStarted.Invoke();
                GameLogger.WriteLog("EndOfLap");
            }
        }
    }

    public void RecalculateCurrentCheckPoint()
    {
        // Leaves currentCheckPoint unchanged when there is no networking instance or no local
        // player object.
        if (Singleton<NetworkingBase>.Instance == null)
        {
            return;
        }
        if (Singleton<NetworkingBase>.Instance.me == null)
        {
            return;
        }
        // Picks the nearest checkpoint by straight-line distance; the strict < keeps the lower
        // index on ties.
        float val = (Singleton<NetworkingBase>.Instance.me.transform.position - checkPoints[0].transform.position).magnitude;
        int myCheckPointIndex = 0;
        for (int i = 1; i < checkPoints.Count; i++)
        {
            float newValue = (Singleton<NetworkingBase>.Instance.me.transform.position - checkPoints[i].transform.position).magnitude;
            if (newValue < val)
            {
                val = newValue;
                myCheckPointIndex = i;
            }
        }

        Vector3 first = checkPoints[myCheckPointIndex].transform.position;
        Vector3 second = Vector3.zero;
        // The track direction at the nearest checkpoint points toward the next one. For the last
        // checkpoint, a point one unit further along the previous-to-last direction is used
        // instead, which needs at least two checkpoints.
        if (myCheckPointIndex + 1 < checkPoints.Count)
        {
            second = checkPoints[myCheckPointIndex + 1].transform.position;
        }
        else
        {
            second = first - (checkPoints[myCheckPointIndex - 1].transform.position - first).normalized;
        }
        // A positive dot means the checkpoint still lies ahead along the track, so it is the next
        // target; otherwise it has been passed and the following index, wrapping after the last,
        // is used. Example: checkpoints at x=0 and x=10 with the player at x=2 give (-2)·10 = -20,
        // so the next checkpoint is 1.
        float dotResult = Vector3.Dot(first - Singleton<NetworkingBase>.Instance.me.transform.position, second - first);
        if (dotResult > 0)
        {
            currentCheckPoint = myCheckPointIndex;
        }
        else
        {
            currentCheckPoint = (myCheckPointIndex + 1) % checkPoints.Count;
        }
    }

    /// <summary>
    /// Same nearest-then-dot logic as RecalculateCurrentCheckPoint, but for any position, returning
    /// the index instead of storing it, and without the networking checks.
    /// </summary>
    public int FindNearestCheckPointToPosition(Vector3 position)
    {
        int resultPoint = 0;
        float val = (position - checkPoints[0].transform.position).magnitude;
        int myCheckPointIndex = 0;
        for (int i = 1; i < checkPoints.Count; i++)
        {
            float newValue = (position - checkPoints[i].transform.position).magnitude;
            if (newValue < val)
            {
                val = newValue;
                myCheckPointIndex = i;
            }
        }

        Vector3 first = checkPoints[myCheckPointIndex].transform.position;
        Vector3 second = Vector3.zero;
        if (myCheckPointIndex + 1 < checkPoints.Count)
        {
            second = checkPoints[myCheckPointIndex + 1].transform.position;
        }
        else
        {
            second = first - (checkPoints[myCheckPointIndex - 1].transform.position - first).normalized;
        }
        float dotResult = Vector3.Dot(first - position, second - first);
        if (dotResult > 0)
        {
            resultPoint = myCheckPointIndex;
        }
        else
        {
            resultPoint = (myCheckPointIndex + 1) % checkPoints.Count;
        }

        return resultPoint;
    }
}
