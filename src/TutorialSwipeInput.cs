/*
 * Handles tutorial swipe input, detecting drags the same way SwipeInput does but gating each swipe
 * direction through TutorialManager flags when it is read. Detection still records disallowed
 * swipes in the backing fields; the getters simply report false until the matching swipeUpAllowed,
 * swipeDownAllowed, swipeRightAllowed or swipeLeftAllowed flag is on. Ability, ultimate and sprint
 * come straight from MobileInputManager.
 */
using UnityEngine;
using System.Collections;

public class TutorialSwipeInput : InputBehaviour
{
    private bool _isTackle;

    private bool _isDirectionRight;

    private bool _isDirectionLeft;

    public override bool isJump
    {
        get
        {
            // The on-screen up button jumps regardless of tutorial gating; only swiped jumps need
            // swipeUpAllowed.
            if(MobileInputManager.UpButton)
                return MobileInputManager.UpButton;

            // While swipe-up is disallowed, a recorded upward swipe reads as false but is kept
            // until release.
            if(!Singleton<TutorialManager>.Instance.swipeUpAllowed)
                return false;

            return isJumped;
        }
    }

    public override bool isTackle 
    { 
        get
        {
            if(!Singleton<TutorialManager>.Instance.swipeDownAllowed)
                return false;

            return _isTackle; 
        }
        // Writes bypass the gate; only reads check the tutorial flag.
        set
        {
            _isTackle = value;
        }
    }

    public override bool isDirectionRight 
    { 
        get
        {
            if(!Singleton<TutorialManager>.Instance.swipeRightAllowed)
                return false;

            return _isDirectionRight;
        }      
        set
        {
            _isDirectionRight = value;
        }
    }

    public override bool isDirectionLeft 
    { 
        get
        {
            if(!Singleton<TutorialManager>.Instance.swipeLeftAllowed)
                return false;

            return _isDirectionLeft;
        }
        set
        {
            _isDirectionLeft = value;
        }
    }

    public override bool IsUseAbility
    {
        get
        {
            return MobileInputManager.AbilityButton;
        }
    }

    public override bool IsUseUltimativeAbility
    {
        get
        {
            return MobileInputManager.DefenceButton;
        }
    }

    public override bool isSprint
    {
        get
        {
            return MobileInputManager.SprintButton;
        }
    }

    private Vector2 firstPressPos;
    private Vector2 secondPressPos;
    private Vector2 currentSwipe;

    private float minSwipeLength = 100f;

    private float activationDistance = 0.2f;

    public Swipe swipeDirection;

    private bool isJumped;

    void Start()
    {
        StartCoroutine(LateFixedUpdate());
    }

    void Update()
    {
        DetectSwipe ();
    }

    private IEnumerator LateFixedUpdate()
    {
        while(true)
        {    
            yield return new WaitForFixedUpdate();
            // Clears the backing fields directly, so the reset ignores tutorial gating, and it
            // runs only once the drag has ended.
            if(swipeDirection == Swipe.None)
            {

                isJumped=false;
                _isTackle=false;
                _isDirectionRight=false;
                _isDirectionLeft=false;
            }
        }
    }

    public void DetectSwipe ()
    {
        // Unlike SwipeInput, this method does not check for UI under the pointer or the touch
        // count, so any primary press starts a swipe.
        if (Input.GetKeyDown (KeyCode.Mouse0))
        {
            firstPressPos = new Vector2 (Input.mousePosition.x, Input.mousePosition.y);
        }
        
        if (Input.GetKeyUp (KeyCode.Mouse0))
            swipeDirection = Swipe.None;

        if (Input.GetKey (KeyCode.Mouse0))
        {
            // Only the first direction of a drag is taken; later movement is ignored until release
            // clears swipeDirection.
            if (swipeDirection == Swipe.None)
            {
                currentSwipe = new Vector3 (Input.mousePosition.x - firstPressPos.x, Input.mousePosition.y - firstPressPos.y);

                // The drag must reach a fifth of the screen height: at 720 pixels high that is
                // 144, so (150, 40) is a right swipe and (-30, 100) is still too short.
                if (currentSwipe.magnitude >= Screen.height * activationDistance)
                {
                    //DECIDE IF ITS A HORIZONTAL OR VERTICAL SWIPE
                    if (Mathf.Abs (currentSwipe.x) > Mathf.Abs (currentSwipe.y))
                    {
                        //SWIPING RIGHT
                        if (currentSwipe.x > 0)
                        {
                            swipeDirection = Swipe.Right;
                            _isDirectionRight = true;
                        } else 
                        {  
                            //SWIPING LEFT
                            swipeDirection = Swipe.Left;
                            _isDirectionLeft = true;
                        }
                    } else 
                    {
                        //SWIPING UP    
                        if (currentSwipe.y > 0)
                        {
                            swipeDirection = Swipe.Up;
                            isJumped = true;
                        } else 
                        {
                            //SWIPING DOWN    
                            swipeDirection = Swipe.Down;
                            _isTackle = true;
                        }
                    }
                }
            }

        } else 
        {
            // With no button held, the direction resets each frame, which lets the coroutine clear
            // the flags at the next physics step.
            swipeDirection = Swipe.None;
        }
    }
}
