/*
 * Mirrors TutorialManager start, end and step events to DevToDev as tutorial progress plus
 * matching custom events; nothing is hooked when no TutorialManager exists at Start.
 */
using DevToDev;
using UnityEngine;

public class TutorialAnalyticsBehavior : MonoBehaviour {

	// Use this for initialization
	void Start ()
	{
	    if (TutorialManager.Instance != null)
	    {
	        TutorialManager.Instance.OnTutorStarted += OnTutorStarted;
	        TutorialManager.Instance.OnTutorEnded += OnTutorEnded;
	        TutorialManager.Instance.OnTutorStepPassed += OnTutorStepPassed;
	    }
	}

    void OnTutorStarted()
    {
        Analytics.Tutorial(TutorialState.Start);

        Analytics.CustomEvent("OnTutorStarted");
    }

    void OnTutorEnded()
    {
        Analytics.Tutorial(TutorialState.Finish);
        
        Analytics.CustomEvent("OnTutorEnded");
    }

    void OnTutorStepPassed(string stepName, int stepId)
    {
        CustomEventParams requestParams = new CustomEventParams();
        requestParams.AddParam("StepName", stepName);

        Analytics.CustomEvent("OnTutorStepPassed", requestParams);

        // Each passed step is logged twice: as a custom event carrying its name and as a tutorial
        // progress call with its numeric id.
        Analytics.Tutorial(stepId);
    }
}
