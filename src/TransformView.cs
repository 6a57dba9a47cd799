/*
 * The owner sends position and rotation as arrays under keys 0 and 1. A receiver sets both
 * directly and works out a velocity from the last two positions. Update then moves only copies
 * that are not the player's own by that velocity every frame.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Syncs position and rotation. A remote copy goes on moving at the last received velocity until
/// the next data arrives.
/// </summary>
public class TransformView : NetworkViewBehaviour
{
    Vector3 velocity;
    Vector3 lastPosition;
    float lastReceiveTime = -1;

    public override object GetData()
    {
        return new Dictionary<byte, object>
        {
            { 0, transform.position.ToArray() },
            { 1, transform.rotation.ToArray() }
        };
    }

    public override void ReceiveData(object data)
    {
        var values = data as Dictionary<byte, object>;
        var position = values[0].ToVector3();
        // Skips the first sample, since lastReceiveTime starts at -1, and a second sample in the
        // same frame, which would divide by zero. Example: (0,0,0) then (2,0,0) received 0.5 s
        // apart gives a velocity of (4,0,0).
        if (lastReceiveTime >= 0 && Time.time > lastReceiveTime)
        {
            velocity = (position - lastPosition) / (Time.time - lastReceiveTime);
        }
        lastPosition = position;
        lastReceiveTime = Time.time;

        transform.position = position;
        transform.rotation = values[1].ToQuaternion();
    }

    void Update()
    {
        if (!isMine)
        {
            transform.position += velocity * Time.deltaTime;
        }
    }

    /// <summary>
    /// Zeroes the velocity so a remote copy stops drifting until the next received sample sets a
    /// new one.
    /// </summary>
    public void ResetExtrapolation()
    {
        velocity = Vector3.zero;
    }
}
