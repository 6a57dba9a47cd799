using System.Collections.Generic;
using System.Linq;
using NetworkBase;
using UnityEngine;
using Xunit;

public class AbilityTests : GameTest
{
    NetworkView me, bobView;
    GameServer.Peer bob;
    AbilityView.AbilityCollisionType? collided;
    AbilityType? received;

    // The map with the ability prefabs, and Bob beside the local player, ten units to the right.
    void Enter()
    {
        EnterMap();
        AbilityPrefabs.Register();
        me = Singleton<NetworkingBase>.Instance.me;
        bob = Other("Bob");
        bobView = Camera.main.GetComponent<NetworkOperaionsHandler>().players[bob.id];
        bobView.transform.position = new Vector3(10, 0, 0);
        View(me).onMyAbilityCollided += (type, collision) => collided = collision;
        me.GetComponent<Character>().abilityHandler.onMissileRecieved += type => received = type;
        Engine.Frame();
    }

    static AbilityView View(NetworkView player)
    {
        return player.GetComponentsInChildren<AbilityView>()[0];
    }

    static T Find<T>(NetworkView owner) where T : AbilityBehaviour
    {
        return Object.FindObjectOfType<T>() ?? owner.GetComponentsInChildren<T>().FirstOrDefault();
    }

    static void Press(KeyCode key)
    {
        Input.SetKey(key, true);
        Engine.Run(0.04f);
        Input.SetKey(key, false);
        Engine.Frame();
    }

    // Charges the local player as a pick-up does and presses the ability key.
    T Fire<T>(AbilityType type) where T : AbilityBehaviour
    {
        me.GetComponent<Character>().abilityHandler.Charge(type);
        Press(KeyCode.P);
        return Find<T>(me);
    }

    List<Dictionary<byte, object>> BobGot(EventCode code)
    {
        return bob.events.Where(e => e.Key == (byte)code).Select(e => e.Value).ToList();
    }

    // The parameters of the last ability event of that code that Bob's client got.
    Dictionary<byte, object> BobGotLast(EventCode code)
    {
        var all = BobGot(code);
        return all.Count == 0 ? null : (Dictionary<byte, object>)all.Last()[(byte)ParameterCode.data];
    }

    // Bob's client, owner of a missile, sends an ability operation through the server.
    void BobSends(OperationCode code, AbilityType type, byte id, object data)
    {
        bob.Send(code, new Dictionary<byte, object> { { (byte)ParameterCode.abilityType, (byte)type }, { (byte)ParameterCode.listenerId, id }, { (byte)ParameterCode.data, data } });
        Engine.Frame();
    }

    static Dictionary<byte, object> At(float x)
    {
        return new Dictionary<byte, object> { { 0, new Vector3(x, 1, 0).ToArray() }, { 1, Quaternion.identity.ToArray() } };
    }

    // A shield that Bob's client announced, around Bob's player here.
    AbilityShield BobShield()
    {
        BobSends(OperationCode.AbilityStart, AbilityType.Shield, 9, new Dictionary<byte, object> { { 9, null } });
        Engine.Frame();
        return bobView.GetComponentsInChildren<AbilityShield>()[0];
    }

    static void Enters(Component trigger, Component other)
    {
        trigger.gameObject.SendMessage("OnTriggerEnter", other.GetComponent<Collider>());
    }

    bool KnockedOut(NetworkView player)
    {
        return player.GetComponent<Character>().knockedOutUntil > Time.time;
    }

    bool Boosted()
    {
        return me.GetComponent<Character>().boostedUntil > Time.time;
    }

    [Fact]
    public void PickUpChargesTheLocalPlayerShowsTheNextAbilityAndRerollsThePoint()
    {
        Enter();
        var point = AbilityPrefabs.SpawnPoints(new Vector3(3, 0, 0)).GetComponentsInChildren<AbilitySpawnPoint>()[0];
        var icons = new[] { AbilityType.Rocket, AbilityType.BlinkOrb, AbilityType.Bomb, AbilityType.Lightning, AbilityType.Shield }.Select(t => new AbilityIconConfig { abilityType = t, abilityIcon = new Sprite() }).ToArray();
        var next = Scenes.Child<UnityEngine.UI.Image>(Scenes.Child<Transform>(me, "Canvas"), "NextAbility").gameObject.AddComponent<NextAbilityView>();
        Scenes.Set(next, "config", icons);
        Engine.Frame();

        Enters(point, bobView);
        Assert.Equal(0, View(me).GetCurrentAbilitiesCount);
        Assert.False(point.transform.Find("Icon").gameObject.activeSelf);
        Engine.Run(point.respawnTime + 0.1f);
        Assert.True(point.transform.Find("Icon").gameObject.activeSelf);

        me.GetComponent<Character>().isSpecialBot = true;
        Enters(point, me);
        Assert.True(point.transform.Find("Sound").GetComponent<SoundController>().isPlaying);
        Assert.True(point.GetComponent<BoxCollider>().enabled);
        me.GetComponent<Character>().isSpecialBot = false;
        View(me).Clear();
        Engine.Run(2.1f);

        Enters(point, me);
        Assert.False(point.GetComponent<BoxCollider>().enabled);
        var type = me.GetComponentsInChildren<AbilityLauncher>()[0].abilityType;
        Assert.NotEqual(AbilityType.None, type);
        Assert.Equal(type.ToString(), Object.FindObjectOfType<TextMesh>().text);
        Assert.Same(icons.Single(i => i.abilityType == type).abilityIcon, next.GetComponent<UnityEngine.UI.Image>().sprite);

        Engine.Run(point.respawnTime + 0.1f);
        Enters(point, me);
        Assert.NotEqual(type.ToString(), Object.FindObjectOfType<TextMesh>().text);
    }

    [Fact]
    public void ChargingMakesTheLauncherOnceThenAddsAmmoUpToTheMaximum()
    {
        Enter();
        var view = View(me);
        view.ChargeLauncher(AbilityType.Rocket);
        view.ChargeLauncher(AbilityType.Rocket);
        Assert.Equal(2, view.GetCurrentAbilitiesCount);
        me.GetComponent<Character>().abilityHandler.Charge(AbilityType.Bomb);
        Assert.Equal(2, view.GetCurrentAbilitiesCount);

        me.GetComponentsInChildren<ModelView>()[0].currentId = 1;
        view.ChargeLauncher(AbilityType.Bomb);
        view.ChargeLauncher(AbilityType.BlinkOrb);
        Assert.Equal(new[] { "Launcher(Clone)", "DragonLauncher(Clone)", "BlinkLauncher(Clone)" }, me.GetComponentsInChildren<AbilityLauncher>().Select(l => l.name));
        Assert.Equal(5, view.GetCurrentAbilitiesCount);

        Fire<Missile>(AbilityType.Rocket);
        view.Clear();
        Engine.Frame();
        Assert.Empty(me.GetComponentsInChildren<AbilityLauncher>());
        Assert.Null(Object.FindObjectOfType<Missile>());
        Assert.Equal(0, view.GetCurrentAbilitiesCount);
    }

    [Fact]
    public void OwnersMissileIsAnnouncedAndItsDataSentUnderItsId()
    {
        Enter();
        var rocket = Fire<Missile>(AbilityType.Rocket);
        var start = BobGot(EventCode.AbilityStart).Single();
        Assert.Equal((byte)AbilityType.Rocket, start[(byte)ParameterCode.abilityType]);
        Assert.Equal((byte)rocket.ListenerID, start[(byte)ParameterCode.listenerId]);

        var view = (Dictionary<byte, object>)BobGot(EventCode.ViewData).Last()[(byte)ParameterCode.data];
        var abilities = (Dictionary<byte, object>)view[(byte)System.Array.IndexOf(me.listeners, View(me))];
        var missiles = (Dictionary<byte, object>)abilities[(byte)AbilityType.Rocket];
        Assert.InRange(((Dictionary<byte, object>)missiles[(byte)rocket.ListenerID])[0].ToVector3().x, rocket.transform.position.x - 0.5f, rocket.transform.position.x);
    }

    [Fact]
    public void RemoteStartMakesACopyThatFollowsItsDataAndEndsWithItsStop()
    {
        Enter();
        BobSends(OperationCode.AbilityStart, AbilityType.Rocket, 7, new Dictionary<byte, object> { { 7, At(5) } });
        var copy = Object.FindObjectOfType<Missile>();
        BobSends(OperationCode.AbilityStart, AbilityType.Rocket, 8, new Dictionary<byte, object> { { 8, At(5) } });
        Assert.Equal(7, copy.ListenerID);
        Assert.Equal(new Vector3(5, 1, 0), copy.transform.position);
        Assert.False(copy.transform.Find(GameTags.MODEL).gameObject.activeSelf);

        var index = (byte)System.Array.IndexOf(bobView.listeners, View(bobView));
        bob.Send(OperationCode.ViewData, new Dictionary<byte, object> { { (byte)ParameterCode.data, new Dictionary<byte, object> { { index, new Dictionary<byte, object> { { (byte)AbilityType.Rocket, new Dictionary<byte, object> { { 7, At(6) } } } } } } } });
        Engine.Frame();
        Assert.InRange(copy.transform.position.x, 6, 7);
        Assert.True(copy.transform.Find(GameTags.MODEL).gameObject.activeSelf);

        BobSends(OperationCode.AbilityStop, AbilityType.Rocket, 7, new Dictionary<byte, object> { { NetParam.PARAM_1, -1 } });
        Assert.False(copy);
        Assert.False(KnockedOut(me));
        Assert.Equal(8, Object.FindObjectOfType<Missile>().ListenerID);
        BobSends(OperationCode.AbilityStop, AbilityType.Rocket, 8, new Dictionary<byte, object> { { NetParam.PARAM_1, me.id } });
        Assert.True(KnockedOut(me));
        Assert.Equal(AbilityType.Rocket, received);
    }
}
