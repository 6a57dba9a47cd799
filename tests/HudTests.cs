/*
 * HUD and input tests. Each one enters the map, builds the HUD with HudScene.Build and drives
 * input through keys, a mouse button used as a touch, mobile button actions, joystick pointer
 * events or on-screen buttons. It then reads the input flags, the tutorial state, analytics lines
 * and UI texts found under the IngameUIManager. Settings that the scene reads while loading must
 * be changed inside the beforeMap callback, before Scenes.Map runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NetworkBase;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class HudTests : GameTest
{
    // The map with the local player, then its HUD.
    static void EnterHud(Action beforeMap = null)
    {
        EnterMap(beforeMap);
        // The HUD is built only after the map and its local player exist, then given one frame.
        HudScene.Build();
        Engine.Frame();
    }

    // The map's HUD on a phone with that input, and the input that it reads.
    static InputBehaviour EnterPhone(InputSettings.InputType type)
    {
        EnterHud(() =>
        {
            Application.isMobilePlatform = true;
            Settings.mobileInputType = type;
        });
        return InputController.current;
    }

    // The solo tutorial room ("Run Tutor" for one player) with its HUD, up to the race start.
    static void EnterTutorial()
    {
        EnterMap(() =>
        {
            var room = Singleton<SettingsManager>.Instance.roomSettings;
            room.mapName = "Run Tutor";
            room.maxPlayers = 1;
        });
        HudScene.Build();
        // The HUD is built before waiting, and the wait lasts until the race starts, up to the
        // default 10 s.
        RunUntil(() => Singleton<GameManager>.Instance.gameState == GameManager.GameState.ActiveGame);
        Engine.Frame();
    }

    static Transform Find(string path)
    {
        // Paths are relative to the HUD root, for example "LeaderBoard/Standings".
        return Singleton<IngameUIManager>.Instance.transform.Find(path);
    }

    static string Text(string path)
    {
        return Find(path).GetComponent<Text>().text;
    }

    static Character Me
    {
        get { return Singleton<NetworkingBase>.Instance.me.GetComponent<Character>(); }
    }

    static InputSettings Settings
    {
        get { return Singleton<SettingsManager>.Instance.inputSettings; }
    }

    // Presses at (500, 500), drags by (dx, dy) and returns what the input reports while held.
    static string Drag(InputBehaviour input, float dx, float dy)
    {
        // Mouse button 0 stands for a finger: one frame records the press, a second frame the
        // moved position.
        Input.mousePosition = new Vector3(500, 500);
        Input.SetKey(KeyCode.Mouse0, true);
        Engine.Frame();
        Input.mousePosition = new Vector3(500 + dx, 500 + dy);
        Engine.Frame();
        return Flags(input);
    }

    static string Flags(InputBehaviour i)
    {
        // Letters in the fixed order J, T, R, L; jump with right gives "JR", no flags "".
        return (i.isJump ? "J" : "") + (i.isTackle ? "T" : "") + (i.isDirectionRight ? "R" : "") + (i.isDirectionLeft ? "L" : "");
    }

    // Lifts the finger and lets the next fixed step clear the flags.
    static void Release()
    {
        Input.SetKey(KeyCode.Mouse0, false);
        Engine.Run(0.04f);
    }

    // Up, down, right and left: a fifth of the 1080 px screen height.
    static readonly Vector2[] Swipes = { new Vector2(0, 216), new Vector2(0, -216), new Vector2(216, 0), new Vector2(-216, 0) };

    static void Distance(GameServer.Peer peer, int distance)
    {
        peer.Send(OperationCode.ViewData, new Dictionary<byte, object> { { (byte)ParameterCode.data, new Dictionary<byte, object> { { 16, distance } } } });
    }

    static PointerEventData At(float x, float y)
    {
        // A pointer event at a screen position, for the joystick and the on-screen buttons.
        return new PointerEventData(EventSystem.current) { position = new Vector2(x, y) };
    }

    [Fact]
    public void KeyboardKeysSetFlagsAndOneShotsClearAfterTheFixedStep()
    {
        EnterHud();
        var input = InputController.current;
        Assert.IsType<KeyboardInput>(input);
        Assert.Same(Singleton<NetworkingBase>.Instance.me.gameObject, input.gameObject);

        // W jump, S tackle, P ability, O ultimate and D right, all pressed in the same frame.
        foreach (var key in new[] { KeyCode.W, KeyCode.S, KeyCode.P, KeyCode.O, KeyCode.D })
        {
            Input.SetKey(key, true);
        }
        Engine.Frame();
        Assert.True(input.isJump && input.isTackle && input.IsUseAbility && input.IsUseUltimativeAbility && input.isDirectionRight);
        // The four one-shot flags last one frame; the held direction stays.
        Engine.Frame();
        Assert.False(input.isJump || input.isTackle || input.IsUseAbility || input.IsUseUltimativeAbility);
        Assert.True(input.isDirectionRight);

        Input.SetKey(KeyCode.D, false);
        // A replaces D, so only left is reported; releasing it clears every flag.
        Input.SetKey(KeyCode.A, true);
        Engine.Frame();
        Assert.Equal("L", Flags(input));
        Input.SetKey(KeyCode.A, false);
        Engine.Frame();
        Assert.Equal("", Flags(input));
    }

    [Fact]
    public void MobileButtonsUpDownAbilityDefenceLastOneFixedStepDirectionsAndSprintStay()
    {
        EnterHud(() =>
        {
            Application.isMobilePlatform = true;
            Settings.mobileInputType = InputSettings.InputType.Joystick;
            // The mobile platform wins: the Joystick mobile type gives MobileInput, and the Swipe
            // setting for standalone is not used.
            Settings.standaloneInputType = InputSettings.InputType.Swipe;
        });
        var input = InputController.current;
        Assert.IsType<MobileInput>(input);

        foreach (ButtonsEnum button in Enum.GetValues(typeof(ButtonsEnum)))
        {
            // Every button in the enum is pressed at once.
            MobileInputManager.OnButtonDownAction(button);
        }
        Assert.True(input.isJump && input.isTackle && input.IsUseAbility && input.IsUseUltimativeAbility && input.isSprint);
        Engine.Frame();
        Assert.False(input.isJump || input.isTackle || input.IsUseAbility || input.IsUseUltimativeAbility);
        Assert.True(input.isDirectionRight && input.isDirectionLeft && input.isSprint);

        foreach (var button in new[] { ButtonsEnum.RightButton, ButtonsEnum.LeftButton, ButtonsEnum.SprintButton })
        {
            // Directions and sprint clear only on button up, without waiting for a frame.
            MobileInputManager.OnButtonUpAction(button);
        }
        Assert.False(input.isDirectionRight || input.isDirectionLeft || input.isSprint);
    }

    [Fact]
    public void OnScreenButtonsUseTheAbilityAndTheUltimateAndHoldSprint()
    {
        var input = EnterPhone(InputSettings.InputType.Joystick);
        AbilityPrefabs.Register();
        // Charged so that the ability button has something to fire; the ultimate button makes the
        // shield.
        Me.abilityHandler.Charge(AbilityType.Rocket);
        var buttons = Find("MobileUI").GetComponentsInChildren<MobileInputButton>();
        foreach (var button in buttons)
        {
            // Each button is pressed, the frame fires both abilities, and sprint stays on until
            // the pointer is lifted.
            button.OnPointerDown(At(0, 0));
        }
        Engine.Frame();
        Assert.NotNull(UnityEngine.Object.FindObjectOfType<Missile>());
        Assert.NotNull(UnityEngine.Object.FindObjectOfType<AbilityShield>());
        Assert.True(input.isSprint);
        foreach (var button in buttons)
        {
            button.OnPointerUp(At(0, 0));
        }
        Assert.False(input.isSprint);
    }

    [Fact]
    public void JoystickPressesTheDominantDirectionPastTheDeadZoneAndSendsUpOnce()
    {
        EnterPhone(InputSettings.InputType.Joystick);
        var joystick = UnityEngine.Object.FindObjectOfType<Joystick>();
        // Whether the highlight image with that name under the joystick is shown.
        Func<string, bool> lit = name => Find("MobileUI/Joystick/" + name).gameObject.activeSelf;

        // The pad spans (100, 100) to (400, 400): 10 px right of its centre is inside the dead zone.
        joystick.OnPointerDown(At(260, 250));
        Engine.Frame();
        Assert.False(MobileInputManager.RightButton || lit("RightClickImage"));

        // A drag far to the right moves the handle only to (100, 0, 0), a 100 px limit, and
        // presses right.
        joystick.OnDrag(At(1000, 250));
        Engine.Frame();
        Assert.Equal(new Vector3(100, 0, 0), Find("MobileUI/Joystick/Background/Handle").localPosition);
        Assert.True(MobileInputManager.RightButton && lit("RightClickImage"));

        // Straight up from the centre: up takes over from right, lasts one frame, then clears.
        joystick.OnDrag(At(250, 400));
        Engine.Frame();
        Assert.True(MobileInputManager.UpButton && lit("upClickImage"));
        Assert.False(MobileInputManager.RightButton || lit("RightClickImage"));
        Engine.Frame();
        Assert.False(MobileInputManager.UpButton);

        joystick.OnDrag(At(250, 100));
        Engine.Frame();
        Assert.True(MobileInputManager.DownButton && lit("DownClickImage"));
        joystick.OnDrag(At(100, 250));
        Engine.Frame();
        Assert.True(MobileInputManager.LeftButton && lit("LeftClickImage"));

        // Lifting clears the held direction and its highlights and recentres the handle.
        joystick.OnPointerUp(At(100, 250));
        Assert.False(MobileInputManager.LeftButton || lit("LeftClickImage") || lit("DownClickImage"));
        Assert.Equal(Vector3.zero, Find("MobileUI/Joystick/Background/Handle").localPosition);
    }

    [Fact]
    public void SwipeTakesOneDirectionPerPressPastAFifthOfTheScreenHeight()
    {
        var input = EnterPhone(InputSettings.InputType.Swipe);
        Assert.IsType<SwipeInput>(input);
        Assert.True(Find("MobileUI").gameObject.activeSelf && !Find("MobileUI/Joystick").gameObject.activeSelf);

        // 214 px is just under the 216 px threshold, so nothing is reported.
        Assert.Equal("", Drag(input, 0, 214));
        Release();
        Assert.Equal("J", Drag(input, 0, 216));
        // Moving further while held gives no second direction; jump lasts until the frame after
        // the finger lifts.
        Input.mousePosition = new Vector3(900, 500);
        Engine.Frame();
        Assert.Equal("J", Flags(input));
        Input.SetKey(KeyCode.Mouse0, false);
        Engine.Frame();
        Assert.Equal("J", Flags(input));
        Engine.Frame();
        Assert.Equal("", Flags(input));

        // With both axes moved, the axis that passes 216 px decides: (100, -216) gives tackle and
        // (216, 100) gives right.
        Assert.Equal("T", Drag(input, 100, -216));
        Release();
        Assert.Equal("R", Drag(input, 216, 100));
        Release();
        Assert.Equal("L", Drag(input, -216, -100));
        Release();

        // On a device with a gyroscope a second finger cancels the swipe.
        SystemInfo.supportsGyroscope = true;
        // Two touches on a device with a gyroscope: a full 216 px swipe reports nothing.
        Input.touchCount = 2;
        Assert.Equal("", Drag(input, 0, 216));
    }

    [Fact]
    public void TutorialSwipesReportOnlyWhileTheirTutorialFlagIsSet()
    {
        EnterHud(() => Settings.standaloneInputType = InputSettings.InputType.TutorialSwipe);
        var input = InputController.current;
        Assert.IsType<TutorialSwipeInput>(input);
        var tutor = Singleton<TutorialManager>.Instance;

        // The up button still sets jump directly, whatever the tutorial flags.
        MobileInputManager.OnButtonDownAction(ButtonsEnum.UpButton);
        Assert.True(input.isJump);
        Engine.Frame();

        // Each swipe shows nothing while its flag is off, and shows while still held once it is on.
        var allow = new Action[] { () => tutor.swipeUpAllowed = true, () => tutor.swipeDownAllowed = true, () => tutor.swipeRightAllowed = true, () => tutor.swipeLeftAllowed = true };
        // Swipe i matches letter i of "JTRL" and allow[i]; the letter is read right after its flag
        // is set, while the finger is still down.
        for (int i = 0; i < 4; i++)
        {
            Assert.Equal("", Drag(input, Swipes[i].x, Swipes[i].y));
            allow[i]();
            Assert.Equal("JTRL".Substring(i, 1), Flags(input));
            Release();
        }
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void TutorialAllowsTheSwipesStepByStepFromTheRaceStartUnlessDone(bool done)
    {
        PlayerInfoKeeper.tutorial = done;
        EnterTutorial();
        var tutor = Singleton<TutorialManager>.Instance;
        var log = DevToDev.Analytics.hostLog;
        // A finished tutorial keeps the keyboard input, allows no swipe and logs nothing.
        if (done)
        {
            Assert.IsType<KeyboardInput>(InputController.current);
            Assert.False(tutor.swipeUpAllowed);
            Assert.Empty(log);
            return;
        }

        var input = InputController.current;
        Assert.IsType<TutorialSwipeInput>(input);
        // Starting the tutorial logs step -1 and the start event, and allows only the up swipe.
        Assert.Equal(new[] { "DevToDev Tutorial {step=-1}", "DevToDev CustomEvent OnTutorStarted" }, log);
        Assert.True(tutor.swipeUpAllowed);
        Assert.False(tutor.swipeDownAllowed || tutor.swipeRightAllowed || tutor.swipeLeftAllowed);

        // A down swipe before the up step passes no step: the log stays at two lines.
        Drag(input, 0, -216);
        Release();
        Assert.Equal(2, log.Count);
        // The four swipes in order, up, down, right, left, each pass one step; the tutorial counts
        // as done only after the last.
        foreach (var swipe in Swipes)
        {
            Assert.False(PlayerInfoKeeper.tutorial);
            Drag(input, swipe.x, swipe.y);
            Release();
        }
        Assert.True(tutor.swipeDownAllowed && tutor.swipeRightAllowed && tutor.swipeLeftAllowed);
        Assert.True(PlayerInfoKeeper.tutorial);
        Assert.IsType<KeyboardInput>(InputController.current);
        // Each step logs its name and then its step number 1 to 4; the end logs step -2 and the
        // end event.
        Assert.Equal(new[]
        {
            "CustomEvent OnTutorStepPassed {StepName=SwipeUp}", "Tutorial {step=1}",
            "CustomEvent OnTutorStepPassed {StepName=SwipeDown}", "Tutorial {step=2}",
            "CustomEvent OnTutorStepPassed {StepName=SwipeRight}", "Tutorial {step=3}",
            "CustomEvent OnTutorStepPassed {StepName=SwipeLeft}", "Tutorial {step=4}",
            "Tutorial {step=-2}", "CustomEvent OnTutorEnded"
        }, log.Skip(2).Select(line => line.Substring("DevToDev ".Length)));
    }

    [Fact]
    public void LeaderboardAndMarkersFollowThePlayersWhoJoinMoveAndLeave()
    {
        // The HUD starts two frames before the users handler is there.
        EnterMap();
        var game = Singleton<GameManager>.Instance;
        var users = game.usersHandler;
        // Cleared for the first 0.04 s, so the HUD has to cope with having no users handler and
        // pick it up once it is back.
        game.usersHandler = null;
        HudScene.Build();
        Engine.Run(0.04f);
        game.usersHandler = users;
        Engine.Frame();
        var bob = Other("Bob");
        var cid = Other("Cid");
        Me.currentDistance = 20;
        Distance(bob, 30);
        Distance(cid, 10);
        // Distances are 30 for Bob, 20 for the local player and 10 for Cid, so the standings read
        // Bob, Player, Cid.
        Engine.Run(0.04f);

        var icons = Find("LeaderBoard/Icons");
        // Only the other players get icons, in the order they joined.
        Assert.Equal(new[] { "Bob", "Cid" }, icons.Cast<Transform>().Select(icon => icon.Find("UserName").GetComponent<Text>().text));
        Assert.Equal("Dragon", icons.GetChild(0).GetComponent<Image>().sprite.name);
        Assert.Equal("#1 Bob - 0\n#2 Player - 0\n#3 Cid - 0\n", Text("LeaderBoard/Standings"));
        Assert.Equal("3 / 1", Text("LeaderBoard/Connected"));
        Assert.Equal("Bob ", Text("OpponentsAhead/Text"));
        Assert.Equal("Cid ", Text("OpponentsBehind/Text"));

        PlayerInfoKeeper.tutorial = true;
        // The local player and Cid are tied at 40; the test expects no one ahead and only Bob
        // behind, while the count reads "3 / 4".
        Me.currentDistance = 40;
        Distance(cid, 40);
        Engine.Run(0.04f);
        Assert.Equal("3 / 4", Text("LeaderBoard/Connected"));
        Assert.Equal("No players", Text("OpponentsAhead/Text"));
        Assert.Equal("Bob ", Text("OpponentsBehind/Text"));

        // When Cid leaves, his icon goes and the count drops to "2 / 4".
        cid.Send(OperationCode.LeaveRoom, new Dictionary<byte, object>());
        Engine.Run(0.04f);
        Assert.Equal(new[] { "Bob" }, icons.Cast<Transform>().Select(icon => icon.Find("UserName").GetComponent<Text>().text));
        Assert.Equal("2 / 4", Text("LeaderBoard/Connected"));
    }

    [Fact]
    public void LifeHeartsFollowTheLifeCountScaledWithTheUi()
    {
        EnterMap();
        // The HUD root is scaled to half before the HUD is built.
        Singleton<IngameUIManager>.Instance.transform.localScale = Vector3.one * 0.5f;
        HudScene.Build();
        Engine.Frame();
        var view = UnityEngine.Object.FindObjectOfType<LifeChargesView>();
        Assert.Equal(3, view.transform.childCount);
        // With the HUD at half scale the row starts with three hearts, spacing 20 and a minimum
        // heart height of 20.
        Assert.Equal(20, view.GetComponent<HorizontalLayoutGroup>().spacing);
        Assert.Equal(20, view.transform.GetChild(0).GetComponent<LayoutElement>().minHeight);

        var last = view.transform.GetChild(2).gameObject;
        // Going down to one life keeps the last heart object; four lives give four hearts and zero
        // removes them all.
        view.SetLifes(1);
        Engine.Frame();
        Assert.Equal(new[] { last }, view.transform.Cast<Transform>().Select(heart => heart.gameObject));
        view.SetLifes(4);
        Engine.Frame();
        Assert.Equal(4, view.transform.childCount);
        view.SetLifes(0);
        Engine.Frame();
        Assert.Equal(0, view.transform.childCount);
    }

    [Fact]
    public void ManaTextAndStaminaBarFollowTheLocalCharacter()
    {
        // Restoring stamina is off, so the set values stay.
        EnterHud(() => Singleton<SettingsManager>.Instance.characterSettings.restoreStaminaPerSecond = 0);
        Me.currentMana = 2;
        Engine.Frame();
        Assert.Equal("2", Text("ManaCharges/Text"));
        Me.currentMana = 0;
        Engine.Frame();
        Assert.Equal("0", Text("ManaCharges/Text"));

        var bar = Find("StaminaPanel/Bar").GetComponent<Image>();
        var background = Find("StaminaPanel").GetComponent<Image>();
        Me.currentStamina = 50;
        // The bar moves toward the stamina share over time: 0.5 after 0.4 s at 50, but only 0.75
        // one frame after stamina jumps to 100.
        Engine.Run(0.4f);
        Assert.Equal(0.5f, bar.fillAmount, 3);
        Assert.True(bar.enabled && background.enabled);
        Me.currentStamina = 100;
        Engine.Frame();
        Assert.Equal(0.75f, bar.fillAmount, 3);
        // At 9 stamina the bar and its background are hidden; at 10 both show again.
        Me.currentStamina = 9;
        Engine.Frame();
        Assert.False(bar.enabled || background.enabled);
        Me.currentStamina = 10;
        Engine.Frame();
        Assert.True(bar.enabled && background.enabled);
    }

    [Fact]
    public void NextAbilityIconShowsTheConfiguredSpriteOverItsCharacter()
    {
        EnterHud();
        var bob = Camera.main.GetComponent<NetworkOperaionsHandler>().players[Other("Bob").id];
        var view = bob.GetComponentsInChildren<NextAbilityView>()[0];
        Engine.Frame();
        view.SetNextAbility(AbilityType.Bomb);
        // An unknown type leaves the Bomb sprite in place.
        view.SetNextAbility((AbilityType)99);
        Assert.Equal("Bomb", view.GetComponent<Image>().sprite.name);

        bob.transform.position = new Vector3(2, 1, 0);
        Engine.Frame();
        // The icon sits at the screen point three units above its character: (2, 1) becomes (2,
        // 4).
        Assert.True((Camera.main.WorldToScreenPoint(new Vector3(2, 4, 0)) - view.transform.position).magnitude < 0.01f);
    }

    [Fact]
    public void FinalCountdownShowsSecondsAndHundredthsDownToZero()
    {
        EnterHud();
        Find("FinalCountdown").gameObject.SetActive(true);
        Engine.Frame();
        // Shown as seconds:hundredths, starting from 10:00.
        Assert.Equal("10:00", Text("FinalCountdown/Text"));
        Engine.Run(0.94f);
        // After 0.94 s it reads 09:06, or 09:05 depending on frame timing, and it stops at 00:00.
        Assert.Matches("^09:0[56]$", Text("FinalCountdown/Text"));
        Engine.Run(10);
        Assert.Equal("00:00", Text("FinalCountdown/Text"));
    }

    [Fact]
    public void StartCountdownCountsOnceASecondToGo()
    {
        EnterHud(() => Singleton<SettingsManager>.Instance.roomSettings.maxPlayers = 2);
        Singleton<SettingsManager>.Instance.roomSettings.preGameTimeoutSeconds = 2;
        // Bob fills the two-player room, which starts the two-second timeout.
        Other("Bob");
        Assert.Equal("2", Text("WaitingForPlayers/Timeout"));
        Engine.Run(1);
        Assert.Equal("1", Text("WaitingForPlayers/Timeout"));
        Engine.Run(1);
        // Shows 2, then 1 one second later, and GO! when it runs out.
        Assert.Equal("GO!", Text("WaitingForPlayers/Timeout"));
    }

    [Theory]
    [InlineData(true, "GO!")]
    [InlineData(false, "0")]
    public void WaitingWindowShowsTheStartTimeoutAndSpins(bool enabled, string atZero)
    {
        EnterHud();
        Singleton<SettingsManager>.Instance.roomSettings.isStartGameTimeoutEnabled = enabled;
        var view = UnityEngine.Object.FindObjectOfType<WaitForGameView>();
        view.StartPreGameTimeout();
        // The timeout label is shown only when the start timeout is enabled.
        Assert.Equal(enabled, Find("WaitingForPlayers/Timeout").gameObject.activeSelf);
        view.SetTimeoutText(3);
        Assert.Equal("3", Text("WaitingForPlayers/Timeout"));
        view.SetTimeoutText(0);
        // Zero reads GO! when the timeout is enabled, and "0" when it is not.
        Assert.Equal(atZero, Text("WaitingForPlayers/Timeout"));

        var spinner = Find("WaitingForPlayers/Spinner");
        spinner.rotation = Quaternion.identity;
        Engine.Run(0.18f);
        // After 0.18 s from no rotation, the spinner's right axis points straight down.
        Assert.True((new Vector3(0, -1, 0) - spinner.right).magnitude < 0.001f);
    }
}
