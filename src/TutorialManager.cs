using System;
using UnityEngine;

public class TutorialManager : Singleton<TutorialManager>
{
    public Action OnTutorStarted;
    public Action OnTutorEnded;
    public Action<string, int> OnTutorStepPassed;

    public bool swipeUpAllowed;
    public bool swipeDownAllowed;
    public bool swipeRightAllowed;
    public bool swipeLeftAllowed;
}
