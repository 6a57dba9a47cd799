using System;

[Serializable]
public class AISettings
{
    public float fireRate;
    public float distanceToChangePoint;
    public float checkPointChangeTimeout;
    public float minJumpDelay;
    public float maxJumpDelay;
    public float minSprintDelay;
    public float maxSprintDelay;
    public int sprintProbability;
}
