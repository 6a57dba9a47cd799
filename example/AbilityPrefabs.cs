using UnityEngine;

/// <summary>
/// The host's part for abilities: the launcher and missile prefabs in SettingsManager.resources,
/// the "ChargeText" resource, the camera's storm effect and the map's ability spawn points, built
/// as the game's prefabs and scenes hold them. Called once a map is loaded.
/// </summary>
public static class AbilityPrefabs
{
    public static void Register()
    {
        var missiles = new[] { Rocket(), Bomb(), BlinkOrb(), Lightning(), Shield() };
        var resources = Singleton<SettingsManager>.Instance.resources;
        resources.defaultLauncher = Launcher<AbilityLauncher>("Launcher", missiles);
        resources.launcherPrefab.Add(new LauncherItem { skinId = 1, launcher = Launcher<AbilityLauncher>("DragonLauncher", missiles) });
        resources.blinkLauncher = Launcher<BlinkOrbLauncher>("BlinkLauncher", missiles);
        resources.ultimateLauncher = Launcher<UltimativeAbilityLauncher>("UltimateLauncher", missiles);

        var text = Engine.Prefab("ChargeText");
        Part(text, "Text").AddComponent<TextMesh>();
        Resources.Register("ChargeText", text);

        var effects = Scenes.Child<Transform>(Camera.main, "CameraEffects");
        Scenes.Child<Transform>(effects, "storm_cam_FX").gameObject.SetActive(false);
    }

    /// <summary>
    /// An AbilitySpawnManager with a spawn point [trigger, sprite, "Sound", "Icon"] at each position.
    /// </summary>
    public static AbilitySpawnManager SpawnPoints(params Vector3[] positions)
    {
        return Scenes.Add<AbilitySpawnManager>("AbilitySpawnManager", manager =>
        {
            foreach (var position in positions)
            {
                var point = Scenes.Child<AbilitySpawnPoint>(manager, "SpawnPoint");
                point.transform.position = position;
                point.gameObject.AddComponent<BoxCollider>().isTrigger = true;
                point.gameObject.AddComponent<SpriteRenderer>();
                Scenes.Child<SoundController>(point, "Sound");
                Scenes.Child<Transform>(point, "Icon");
            }
        });
    }

    static T Launcher<T>(string name, AbilityBehaviour[] missiles) where T : AbilityLauncher
    {
        var launcher = Engine.Prefab(name).AddComponent<T>();
        launcher.missilePrefabs = missiles;
        return launcher;
    }

    static T Missile<T>(string name, AbilityType type) where T : AbilityBehaviour
    {
        var missile = Engine.Prefab(name).AddComponent<T>();
        missile.abilityType = type;
        missile.gameObject.AddComponent<TransformView>();
        return missile;
    }

    static GameObject Part(Object parent, string name, bool active = true)
    {
        var part = Engine.Prefab(name);
        part.transform.SetParent((parent as GameObject ?? ((Component)parent).gameObject).transform, false);
        part.SetActive(active);
        return part;
    }

    static Transform Explosion(Missile missile)
    {
        var effect = Part(missile, "Explosion", false);
        effect.AddComponent<ParticleSystem>();
        return missile.explosionEffect = effect.transform;
    }

    static AbilityBehaviour Rocket()
    {
        var rocket = Missile<Missile>("Rocket", AbilityType.Rocket);
        rocket.gameObject.AddComponent<SphereCollider>().isTrigger = true;
        Part(rocket, GameTags.MODEL);
        Part(rocket, GameTags.TRAIL).AddComponent<ParticleSystem>();
        Explosion(rocket);
        return rocket;
    }

    static AbilityBehaviour Bomb()
    {
        var bomb = Missile<Bomb>("Bomb", AbilityType.Bomb);
        bomb.gameObject.AddComponent<SphereCollider>().isTrigger = true;
        bomb.gameObject.AddComponent<Rigidbody>();
        Part(bomb, GameTags.MODEL);
        Part(bomb, "Physics").AddComponent<SphereCollider>();
        var sound = Part(bomb, GameTags.SOUND);
        Part(sound, "Hit").AddComponent<SoundController>();
        Part(sound, "Richochet").AddComponent<SoundController>();
        Explosion(bomb);
        return bomb;
    }

    static AbilityBehaviour BlinkOrb()
    {
        var orb = Missile<BlinkOrb>("BlinkOrb", AbilityType.BlinkOrb);
        orb.gameObject.AddComponent<SphereCollider>().isTrigger = true;
        Part(orb, GameTags.MODEL);
        Explosion(orb);
        return orb;
    }

    static AbilityBehaviour Lightning()
    {
        var lightning = Missile<AbilityLighting>("Lightning", AbilityType.Lightning);
        foreach (var effect in new[] { GameTags.START, "Attack", "HitShield" })
        {
            Part(lightning, effect, false);
        }
        return lightning;
    }

    /// <summary>
    /// On the player layer, so that the lightning's ray meets it before the player.
    /// </summary>
    static AbilityBehaviour Shield()
    {
        var shield = Engine.Prefab("Shield").AddComponent<AbilityShield>();
        shield.abilityType = AbilityType.Shield;
        shield.tag = GameTags.SHIELD;
        shield.gameObject.layer = LayerMask.NameToLayer(GameTags.PLAYER);
        var collider = shield.gameObject.AddComponent<SphereCollider>();
        collider.isTrigger = true;
        collider.radius = 1.5f;
        return shield;
    }
}
