using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The race part of a map scene, built after Scenes.Map(): checkpoints along x, two segments, the
/// finish places and boxes, the in-game UI panels, the level objects, and the player's level
/// handlers on the player prefab.
/// </summary>
public static class RaceScene
{
    public static readonly float[] CheckPoints = { 10, 20, 30 };

    public static void Build()
    {
        Scenes.Add<CheckPointHandler>("CheckPoints", handler =>
        {
            foreach (var x in CheckPoints)
            {
                Trigger<CheckPointController>(handler, "CheckPoint", new Vector3(x, 0, 0));
            }
        });
        Scenes.Add<SegmentHandler>("Segments", segments =>
        {
            Scenes.Child<Transform>(segments, "Segment0");
            Scenes.Child<Transform>(segments, "Segment1").position = new Vector3(CheckPoints[1] - 1, 0, 0);
        });
        Scenes.Add<ObstacleHandler>("Obstacles", obstacles => Trigger<Obstacle>(obstacles, "Spikes", new Vector3(15, 0, 0)));
        Scenes.Add<SpecialEventHandler>("SpecialEvent");

        Scenes.Add<FinishPlacer>("Finish", placer =>
        {
            var places = new GameObject[4];
            var boxes = new GameObject[4];
            for (int i = 0; i < places.Length; i++)
            {
                places[i] = Scenes.Child<Transform>(placer, "Place" + (i + 1)).gameObject;
                places[i].transform.position = new Vector3(40 + i, 5 - i, 0);
                boxes[i] = Scenes.Child<Transform>(placer, "Box" + (i + 1)).gameObject;
                boxes[i].SetActive(false);
            }
            Scenes.Set(placer, "places", places);
            Scenes.Set(placer, "boxes", boxes);
            Scenes.Set(placer, "models", new List<Transform>());
        });

        var ui = Singleton<IngameUIManager>.Instance;
        ui.waitingForPlayersWindow = Scenes.Child<Transform>(ui, "WaitingForPlayers").gameObject;
        ui.finishPanel = Panel(ui, "FinishPanel");
        ui.spectatorPanel = Panel(ui, "Spectator");
        ui.lapText = Scenes.Child<Text>(ui, "Lap");

        var area = Trigger<ForceArea>(null, "ForceArea", new Vector3(25, 2, 0));
        Scenes.Child<SoundController>(area, "Sound");
        var platform = Trigger<JumpPlatform>(null, "JumpPlatform", new Vector3(5, 0, 0));
        Scenes.Child<Transform>(platform, "EndPoint").localPosition = new Vector3(4, 6, 3);

        var player = Camera.main.GetComponent<NetworkOperaionsHandler>().playerPrefab.gameObject;
        player.AddComponent<ForceAreaHandler>();
        player.AddComponent<JumpPlatformHandler>();
        player.AddComponent<CollisionDetectionHandler>();
    }

    static GameObject Panel(Component parent, string name)
    {
        var panel = Scenes.Child<Transform>(parent, name).gameObject;
        panel.SetActive(false);
        return panel;
    }

    // A trigger box with the component T, under parent (or at the root) at a world position.
    static T Trigger<T>(Component parent, string name, Vector3 position) where T : Component
    {
        var go = new GameObject(name);
        if (parent != null)
        {
            go.transform.SetParent(parent.transform, false);
        }
        go.transform.position = position;
        go.AddComponent<BoxCollider>().isTrigger = true;
        return go.AddComponent<T>();
    }
}
