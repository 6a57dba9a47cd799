using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The host's part for the map scene's HUD, called after Scenes.Map(): the views under IngameUI with
/// their texts and images, the on-screen joystick and buttons with the event system, the tutorial with
/// its analytics, the avatar sprites the inspector gives the settings, and the next-ability icon over
/// the players spawned from then on.
/// </summary>
public static class HudScene
{
    public static void Build()
    {
        var ui = Singleton<IngameUIManager>.Instance;
        Singleton<SettingsManager>.Instance.characterSettings.avatarsList.AddRange(new[] { Sprite("TV"), Sprite("Dragon") });
        Scenes.Add<EventSystem>("EventSystem");
        Scenes.Add<MobileInputManager>("MobileInputManager");
        Scenes.Add<TutorialManager>("Tutorial").gameObject.AddComponent<TutorialAnalyticsBehavior>();

        var board = Scenes.Child<LeaderBoardView>(ui, "LeaderBoard");
        Scenes.Set(board, "leaderBoardText", Scenes.Child<Text>(board, "Standings"));
        Scenes.Set(board, "connectedPlayersText", Scenes.Child<Text>(board, "Connected"));
        Scenes.Set(board, "playersIcons", Scenes.Child<RectTransform>(board, "Icons"));
        var icon = Engine.Prefab("PlayerIcon");
        icon.AddComponent<Image>();
        var userName = Engine.Prefab("UserName");
        userName.transform.SetParent(icon.transform, false);
        userName.AddComponent<Text>();
        Scenes.Set(board, "playerIconPrefab", icon);

        var lives = Scenes.Child<LifeChargesView>(ui, "LifeCharges");
        lives.gameObject.AddComponent<HorizontalLayoutGroup>().spacing = 10;
        Scenes.Set(lives, "LifeCharges", lives.gameObject.AddComponent<RectTransform>());
        var heart = Engine.Prefab("Heart");
        heart.AddComponent<Image>();
        var size = heart.AddComponent<LayoutElement>();
        size.minWidth = size.minHeight = 40;
        Scenes.Set(lives, "heartImageSample", heart);

        var mana = Scenes.Child<ManaChargeView>(ui, "ManaCharges");
        Scenes.Set(mana, "manaChargeText", Scenes.Child<Text>(mana, "Text"));

        var stamina = Scenes.Child<StaminaPanelView>(ui, "StaminaPanel");
        stamina.gameObject.AddComponent<Image>();
        Scenes.Set(stamina, "progressBarImage", Scenes.Child<Image>(stamina, "Bar"));
        Scenes.Set(stamina, "interpolationValue", 0.5f);

        foreach (var ahead in new[] { true, false })
        {
            var marker = Scenes.Child<OpponentsMarkerView>(ui, ahead ? "OpponentsAhead" : "OpponentsBehind");
            Scenes.Set(marker, "text", Scenes.Child<Text>(marker, "Text"));
            Scenes.Set(marker, ahead ? "showBefore" : "showBehind", true);
        }

        var countdown = Scenes.Child<FinalCountdownView>(ui, "FinalCountdown");
        countdown.countdownSecondsText = Scenes.Child<Text>(countdown, "Text");
        countdown.gameObject.SetActive(false);
        ui.finalCountDown = countdown.gameObject;

        var waiting = Scenes.Child<WaitForGameView>(ui, "WaitingForPlayers");
        Scenes.Set(waiting, "rotationImage", Scenes.Child<RectTransform>(waiting, "Spinner"));
        Scenes.Set(waiting, "timeoutText", Scenes.Child<Text>(waiting, "Timeout"));
        ui.waitForGameView = waiting;

        // The mobile UI, shown by the mobile inputs: the joystick and the ability, defence and sprint buttons.
        ui.mobileUI = Scenes.Child<Transform>(ui, "MobileUI").gameObject;
        ui.mobileUI.SetActive(false);
        foreach (var button in new[] { ButtonsEnum.AbilityButton, ButtonsEnum.DefenceButton, ButtonsEnum.SprintButton })
        {
            Scenes.Child<MobileInputButton>(ui.mobileUI.transform, button.ToString()).button = button;
        }

        // The pad's pivot is its lower-left corner, as Joystick's mapping expects: 300 px wide at (100, 100).
        var joystick = Scenes.Child<Joystick>(ui.mobileUI.transform, "Joystick");
        ui.joystick = joystick.gameObject;
        var pad = Scenes.Child<Image>(joystick, "Background");
        pad.rectTransform.sizeDelta = new Vector2(300, 300);
        pad.rectTransform.pivot = Vector2.zero;
        pad.rectTransform.anchoredPosition = new Vector2(100, 100);
        Scenes.Set(joystick, "bgImage", pad);
        Scenes.Set(joystick, "joysticImg", Scenes.Child<Image>(pad, "Handle"));
        foreach (var field in new[] { "upClickImage", "DownClickImage", "LeftClickImage", "RightClickImage" })
        {
            var highlight = Scenes.Child<Image>(joystick, field).gameObject;
            highlight.SetActive(false);
            Scenes.Set(joystick, field, highlight);
        }

        var canvas = Engine.Prefab("Canvas");
        canvas.transform.SetParent(Camera.main.GetComponent<NetworkOperaionsHandler>().playerPrefab.transform, false);
        var next = Engine.Prefab("NextAbility");
        next.transform.SetParent(canvas.transform, false);
        next.AddComponent<Image>();
        var view = next.AddComponent<NextAbilityView>();
        var icons = new AbilityIconConfig[Enum.GetValues(typeof(AbilityType)).Length];
        for (int i = 0; i < icons.Length; i++)
        {
            icons[i] = new AbilityIconConfig { abilityType = (AbilityType)i, abilityIcon = Sprite(((AbilityType)i).ToString()) };
        }
        Scenes.Set(view, "config", icons);
        Scenes.Set(view, "interpolationValue", 1f);
    }

    static Sprite Sprite(string name)
    {
        return new Sprite { name = name };
    }
}
