/*
 * Turns mouse or single-touch drags into jump, tackle and left/right flags, while ability,
 * ultimate and sprint come from MobileInputManager's buttons. DetectSwipe runs every frame and
 * measures the drag from the press point; once the drag reaches a fifth of the screen height, it
 * locks swipeDirection and sets one flag. After each physics step the coroutine clears the swipe
 * flags, but only when swipeDirection is None, so a direction stays set while the finger remains
 * down after the swipe.
 */
using UnityEngine;
using System.Collections;

public class SwipeInput : InputBehaviour
{
    public override bool isJump
    {
        get
        {
            // A jump comes from either the on-screen up button or an upward swipe.
            return MobileInputManager.UpButton || isJumped;
        }
    }

    public override bool isTackle { get; set; }

    public override bool isDirectionRight { get; set; }

    public override bool isDirectionLeft { get; set; }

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

    public void DetectSwipe ()
    {
        // Presses over UI elements are ignored, so taps on buttons are not read as swipes.
        if (UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject ())
            return;

        if (Input.GetKeyDown (KeyCode.Mouse0))
        {
            firstPressPos = new Vector2 (Input.mousePosition.x, Input.mousePosition.y);
        }
        
        if (Input.GetKeyUp (KeyCode.Mouse0))
            swipeDirection = Swipe.None;

        if (Input.GetKey (KeyCode.Mouse0))
        {
            
            // Where the device reports a gyroscope, the drag counts only with exactly one touch;
            // other devices skip the touch check.
            if (!SystemInfo.supportsGyroscope || Input.touchCount == 1) 
            {
                // Once a direction is set it stays until release, so one drag yields one swipe.
                if (swipeDirection == Swipe.None)
                {
                    currentSwipe = new Vector3 (Input.mousePosition.x - firstPressPos.x, Input.mousePosition.y - firstPressPos.y);

                    // On a 1080-pixel-high screen the drag must reach 216 pixels: a drag of (250,
                    // 100) is a right swipe, and one of (100, -240) is a down swipe.
                    if (currentSwipe.magnitude >= Screen.height * activationDistance)
                    {
                        //DECIDE IF ITS A HORIZONTAL OR VERTICAL SWIPE
                        if (Mathf.Abs (currentSwipe.x) > Mathf.Abs (currentSwipe.y))
                        {
                            //SWIPING RIGHT
                            if (currentSwipe.x > 0)
                            {
                                swipeDirection = Swipe.Right;
                                isDirectionRight = true;
                            } else 
                            {  
                                //SWIPING LEFT
                                swipeDirection = Swipe.Left;
                                isDirectionLeft = true;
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
                                isTackle = true;
                            }
                        }
                    }
                }
            } else
            {
                swipeDirection = Swipe.None;
            }
        } else 
        {
            swipeDirection = Swipe.None;
        }
    }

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
            // Flags are kept while a swipe is held and cleared at the first physics step after
            // release.
            if(swipeDirection == Swipe.None)
            {
                isJumped = false;
                isTackle = false;
                isDirectionRight = false;
                isDirectionLeft = false;
            }
        }
    }
}
