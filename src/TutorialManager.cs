using System;
using UnityEngine;

/// <summary>
/// Runs the tutorial when the race starts and it is not done yet: swaps in the tutorial input, allows
/// one more swipe per step, passes a step when the player makes its swipe and marks the tutorial done
/// after the last one.
/// </summary>
public class TutorialManager : Singleton<TutorialManager>
{
    public Action OnTutorStarted;
    public Action OnTutorEnded;
    public Action<string, int> OnTutorStepPassed;

    public bool swipeUpAllowed;
    public bool swipeDownAllowed;
    public bool swipeRightAllowed;
    public bool swipeLeftAllowed;

    private Swipe[] steps = { Swipe.Up, Swipe.Down, Swipe.Right, Swipe.Left };

    private int currentStep = -1;

    private void Start()
    {
        if (!PlayerInfoKeeper.tutorial)
        {
            Singleton<GameManager>.Instance.OnRoomIsReady += StartTutor;
        }
    }

    private void StartTutor()
    {
        InputController.EnableTutorialInput();

        if (OnTutorStarted != null)
        {
            OnTutorStarted();
        }
        AllowStep(0);
    }

    private void AllowStep(int step)
    {
        currentStep = step;
        swipeUpAllowed |= steps[step] == Swipe.Up;
        swipeDownAllowed |= steps[step] == Swipe.Down;
        swipeRightAllowed |= steps[step] == Swipe.Right;
        swipeLeftAllowed |= steps[step] == Swipe.Left;
    }

    /// <summary>
    /// Runs after the input's Update, so a swipe is seen in the frame it is made.
    /// </summary>
    private void LateUpdate()
    {
        if (currentStep < 0 || ((TutorialSwipeInput)InputController.current).swipeDirection != steps[currentStep])
        {
            return;
        }

        if (OnTutorStepPassed != null)
        {
            OnTutorStepPassed("Swipe" + steps[currentStep], currentStep + 1);
        }

        if (currentStep + 1 < steps.Length)
        {
            AllowStep(currentStep + 1);
            return;
        }

        currentStep = -1;
        PlayerInfoKeeper.tutorial = true;
        InputController.DisableTutorialInput();

        if (OnTutorEnded != null)
        {
            OnTutorEnded();
        }
    }
}
