/*
 * Reads the W, S, A, D, P and O keys into the InputBehaviour flags. Jump, tackle and both ability
 * flags are one-shot: they are set on key down and cleared after each physics step, while left and
 * right stay set until their keys are released.
 */
using UnityEngine;
using System.Collections;

public class KeyboardInput : InputBehaviour
{
    public override bool isJump { get; set;}

    public override bool isTackle { get; set; }

    public override bool isDirectionRight { get; set; }

    public override bool isDirectionLeft { get; set; }

    public override bool IsUseAbility { get; set;}

    public override bool IsUseUltimativeAbility { get; set;}

    void Start()
    {
        StartCoroutine(LateFixedUpdate());
    }

    void Update()
    {
        if(Input.GetKeyDown(KeyCode.W))
            isJump=true;
        if(Input.GetKeyDown(KeyCode.S))
            isTackle=true;
        if(Input.GetKeyDown(KeyCode.D))
            isDirectionRight=true;
        if(Input.GetKeyDown(KeyCode.A))
            isDirectionLeft=true;
        if(Input.GetKeyUp(KeyCode.D))
            isDirectionRight=false;
        if(Input.GetKeyUp(KeyCode.A))
            isDirectionLeft=false;

        if(Input.GetKeyDown(KeyCode.P))
            IsUseAbility=true;

        if(Input.GetKeyDown(KeyCode.O))
            IsUseUltimativeAbility=true;
    }

    private IEnumerator LateFixedUpdate()
    {
        while(true)
        {    
            // Resumes after the step's FixedUpdate calls, so a press set in Update lasts until one
            // physics step has run.
            yield return new WaitForFixedUpdate();
            isJump=false;
            isTackle=false;
            IsUseAbility=false;
            IsUseUltimativeAbility=false;
        }
    }
}
