/*
 * Tests of the ability system, run through the engine loop. Each test enters the map with a second
 * client, Bob, whose view stands ten units to the right of the local player. It then fires
 * abilities locally, by charging the handler and pressing P (or O for the mana shield), or has Bob
 * send AbilityStart, ViewData and AbilityStop operations that make remote copies. Afterwards it
 * checks the scene, the local character and the events Bob's client received. Enter must run first
 * in every test, because it sets all five fields below.
 */
using System.Collections.Generic;
using System.Linq;
using NetworkBase;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class AbilityTests : GameTest
{
    NetworkView me, bobView;
    GameServer.Peer bob;
    /// <summary>
    /// Nullable so that a test can tell "no collision reported" and "no missile received" apart
    /// from any real value; xUnit makes a new instance per test, so both start null.
    /// </summary>
    AbilityView.AbilityCollisionType? collided;
    AbilityType? received;

    // The map with the ability prefabs, and Bob beside the local player, ten units to the right.
    void Enter()
    {
        EnterMap();
        AbilityPrefabs.Register();
        me = Singleton<NetworkingBase>.Instance.me;
        bob = Other("Bob");
        // Bob's view is looked up by his peer id in the handler's players table, which the join in
        // Other fills.
        bobView = Camera.main.GetComponent<NetworkOperaionsHandler>().players[bob.id];
        bobView.transform.position = new Vector3(10, 0, 0);
        // Both handlers overwrite the field with the latest report, so a test sees only the last
        // collision or received missile type.
        View(me).onMyAbilityCollided += (type, collision) => collided = collision;
        Char(me).abilityHandler.onMissileRecieved += type => received = type;
        Engine.Frame();
    }

    /// <summary>
    /// Five configs for ability types 1 to 5, each with its own Sprite instance so Assert.Same can
    /// tell them apart; SpentAbilityGivesWayToOneStillHeld expects icons[0] to be the Rocket's
    /// icon.
    /// </summary>
    readonly AbilityIconConfig[] icons = Enumerable.Range(1, 5).Select(t => new AbilityIconConfig { abilityType = (AbilityType)t, abilityIcon = new Sprite() }).ToArray();

    // The next-ability icon over the local player, one sprite a type.
    Image NextIcon()
    {
        var next = Scenes.Child<Image>(Scenes.Child<Transform>(me, "Canvas"), "NextAbility");
        // The private "config" field is set by name, after the component is added, so the view
        // knows a sprite for each of the five types.
        Scenes.Set(next.gameObject.AddComponent<NextAbilityView>(), "config", icons);
        return next;
    }

    /// <summary>
    /// The first AbilityView found in the player's hierarchy; each player is expected to have at
    /// least one.
    /// </summary>
    static AbilityView View(NetworkView player) => player.GetComponentsInChildren<AbilityView>()[0];

    /// <summary>
    /// Returns null when no live object of that type exists, which tests use to check that an
    /// ability was never made or was destroyed.
    /// </summary>
    static T Find<T>() where T : Object => Object.FindObjectOfType<T>();

    /// <summary>
    /// One-entry dictionary in the byte-keyed shape that operation and event parameters use.
    /// </summary>
    static Dictionary<byte, object> D(byte key, object value) => new Dictionary<byte, object> { { key, value } };

    static Character Char(Component player) => player.GetComponent<Character>();

    /// <summary>
    /// The key is held through 0.04 s of engine time and then released with one more frame, so a
    /// single call counts as one press.
    /// </summary>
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
        Char(me).abilityHandler.Charge(type);
        Press(KeyCode.P);
        // May return null if the press fired nothing of that type.
        return Find<T>();
    }

    /// <summary>
    /// Bob's received events in arrival order, filtered by event code; each value is that event's
    /// parameter dictionary.
    /// </summary>
    IEnumerable<Dictionary<byte, object>> BobGot(EventCode code) => bob.events.Where(e => e.Key == (byte)code).Select(e => e.Value);

    // The data of the last event of that code that Bob's client got.
    Dictionary<byte, object> BobGotLast(EventCode code) => (Dictionary<byte, object>)BobGot(code).LastOrDefault()?[(byte)ParameterCode.data];

    // Bob's client, owner of a missile, sends an ability operation through the server.
    void BobSends(OperationCode code, AbilityType type, byte id, object data)
    {
        // The ability type travels as a byte, and the listener id tells which missile of that
        // owner the operation is for; one frame lets the local client handle it.
        bob.Send(code, new Dictionary<byte, object> { { (byte)ParameterCode.abilityType, (byte)type }, { (byte)ParameterCode.listenerId, id }, { (byte)ParameterCode.data, data } });
        Engine.Frame();
    }

    /// <summary>
    /// Missile data as sent on the network: key 0 is the position (x, 1, 0) as a float array, key 1
    /// a turn of that many degrees about y. For example At(5) puts a copy at (5, 1, 0).
    /// </summary>
    static Dictionary<byte, object> At(float x, float turn = 0) => new Dictionary<byte, object> { { 0, new Vector3(x, 1, 0).ToArray() }, { 1, Quaternion.Euler(0, turn, 0).ToArray() } };

    // A shield that Bob's client announced.
    AbilityShield BobShield()
    {
        // Listener 9 with no data; the extra frame lets the shield appear under Bob's view before
        // it is looked up.
        BobSends(OperationCode.AbilityStart, AbilityType.Shield, 9, D(9, null));
        Engine.Frame();
        return bobView.GetComponentsInChildren<AbilityShield>()[0];
    }

    static Transform Thing(string tag, Vector3 position)
    {
        // Named and tagged with the same string, and given a BoxCollider so that Enters can pass
        // its collider.
        var thing = new GameObject(tag, typeof(BoxCollider)).transform;
        thing.tag = tag;
        thing.position = position;
        return thing;
    }

    static void Enters(Component trigger, Component other)
    {
        // Imitates a physics trigger contact; the other component's object must carry a Collider.
        trigger.gameObject.SendMessage("OnTriggerEnter", other.GetComponent<Collider>());
    }

    /// <summary>
    /// A knock-out lasts while its end time is still ahead of the engine clock.
    /// </summary>
    bool KnockedOut(NetworkView player) => Char(player).knockedOutUntil > Time.time;

    bool Boosted() => Char(me).boostedUntil > Time.time;

    [Fact]
    public void PickUpChargesTheLocalPlayerAndRerolls()
    {
        Enter();
        var spawn = AbilityPrefabs.SpawnPoints(new Vector3(3, 0, 0));
        var point = spawn.GetComponentsInChildren<AbilitySpawnPoint>()[0];
        // A point without a sprite, as Start allows.
        spawn.gameObject.SetActive(false);
        Object.Destroy(point.GetComponent<SpriteRenderer>());
        Engine.Frame();
        spawn.gameObject.SetActive(true);
        var icon = point.transform.Find("Icon").gameObject;
        var next = NextIcon();
        Engine.Frame();

        // Bob touching the point charges nothing locally but still hides its icon until
        // respawnTime has passed.
        Enters(point, bobView);
        Assert.Equal(0, View(me).GetCurrentAbilitiesCount);
        Assert.False(icon.activeSelf);
        Engine.Run(point.respawnTime + 0.1f);
        Assert.True(icon.activeSelf);

        // A special bot's touch plays the sound but leaves the collider enabled, so the point
        // stays available.
        Char(me).isSpecialBot = true;
        Enters(point, me);
        Assert.True(point.transform.Find("Sound").GetComponent<SoundController>().isPlaying);
        Assert.True(point.GetComponent<BoxCollider>().enabled);
        Char(me).isSpecialBot = false;
        View(me).Clear();
        Engine.Run(2.1f);

        // The local player's touch disables the collider, makes a launcher of a real type, and
        // shows that type's name and icon.
        Enters(point, me);
        Assert.False(point.GetComponent<BoxCollider>().enabled);
        var type = me.GetComponentsInChildren<AbilityLauncher>()[0].abilityType;
        Assert.NotEqual(AbilityType.None, type);
        Assert.Equal(type.ToString(), Find<TextMesh>().text);
        Assert.Same(icons.Single(i => i.abilityType == type).abilityIcon, next.sprite);

        // After a respawn the next pick-up rolls again; the test expects a different type from the
        // first.
        Engine.Run(point.respawnTime + 0.1f);
        Enters(point, me);
        Assert.NotEqual(type.ToString(), Find<TextMesh>().text);
    }

    [Fact]
    public void ChargingMakesALauncherThenAddsAmmo()
    {
        Enter();
        var view = View(me);
        // Two rocket charges make one launcher holding two uses.
        view.ChargeLauncher(AbilityType.Rocket);
        view.ChargeLauncher(AbilityType.Rocket);
        Assert.Equal(2, view.GetCurrentAbilitiesCount);
        // While a rocket launcher is held, a bomb charge through the handler adds nothing to the
        // count.
        Char(me).abilityHandler.Charge(AbilityType.Bomb);
        Assert.Equal(2, view.GetCurrentAbilitiesCount);

        // With model 1 current, the asserted launchers come from the DragonLauncher and
        // BlinkLauncher prefabs; the count goes from 2 to 5, one bomb plus two blink orbs.
        me.GetComponentsInChildren<ModelView>()[0].currentId = 1;
        view.ChargeLauncher(AbilityType.Bomb);
        view.ChargeLauncher(AbilityType.BlinkOrb);
        Assert.Equal(new[] { "Launcher(Clone)", "DragonLauncher(Clone)", "BlinkLauncher(Clone)" }, me.GetComponentsInChildren<AbilityLauncher>().Select(l => l.name));
        Assert.Equal(5, view.GetCurrentAbilitiesCount);

        Fire<Missile>(AbilityType.Rocket);
        // Clear removes the launchers and also the missile already in flight.
        view.Clear();
        Engine.Frame();
        Assert.Empty(me.GetComponentsInChildren<AbilityLauncher>());
        Assert.Null(Find<Missile>());
    }

    [Fact]
    public void SpentAbilityGivesWayToOneStillHeld()
    {
        Enter();
        var next = NextIcon();
        Char(me).abilityHandler.Charge(AbilityType.Rocket);
        // The rocket charged first is left waiting: the bomb is fired and the next icon shows the
        // rocket.
        var bomb = Fire<Bomb>(AbilityType.Bomb);
        Assert.Same(icons[0].abilityIcon, next.sprite);

        // A second press leaves the live bomb in place and no abilities counted.
        Press(KeyCode.P);
        Assert.True(bomb);
        Assert.Equal(0, View(me).GetCurrentAbilitiesCount);
    }

    [Fact]
    public void RemoteCopyFollowsItsDataAndStop()
    {
        Enter();
        BobSends(OperationCode.AbilityStart, AbilityType.Rocket, 7, D(7, At(5)));
        var copy = Find<Missile>();
        // A second start with listener 8 makes a separate copy; the first copy keeps id 7, starts
        // at At(5) and has its model hidden.
        BobSends(OperationCode.AbilityStart, AbilityType.Rocket, 8, D(8, At(5)));
        Assert.Equal(7, copy.ListenerID);
        Assert.Equal(new Vector3(5, 1, 0), copy.transform.position);
        Assert.False(copy.transform.Find(GameTags.MODEL).gameObject.activeSelf);

        var index = (byte)System.Array.IndexOf(bobView.listeners, View(bobView));
        // View data nests as data → index of Bob's AbilityView in his listeners → ability type →
        // listener id → At data, here moving copy 7 toward x 6 and showing its model.
        bob.Send(OperationCode.ViewData, D((byte)ParameterCode.data, D(index, D((byte)AbilityType.Rocket, D(7, At(6))))));
        Engine.Frame();
        Assert.InRange(copy.transform.position.x, 6, 7);
        Assert.True(copy.transform.Find(GameTags.MODEL).gameObject.activeSelf);

        // PARAM_1 holds the id of the player hit; -1 destroys copy 7 without knocking anyone out,
        // while the local id on copy 8 knocks out the local player and reports a Rocket.
        BobSends(OperationCode.AbilityStop, AbilityType.Rocket, 7, D(NetParam.PARAM_1, -1));
        Assert.False(copy);
        Assert.False(KnockedOut(me));
        Assert.Equal(8, Find<Missile>().ListenerID);
        BobSends(OperationCode.AbilityStop, AbilityType.Rocket, 8, D(NetParam.PARAM_1, me.id));
        Assert.True(KnockedOut(me));
        Assert.Equal(AbilityType.Rocket, received);

        // A copy that starts facing left stays mirrored once its rotation is checked again.
        BobSends(OperationCode.AbilityStart, AbilityType.Rocket, 9, D(9, At(5, 180)));
        Engine.Run(0.2f);
        // Turned 180°, the copy's model has a negative x scale after 0.2 s.
        Assert.True(Find<Missile>().transform.Find(GameTags.MODEL).localScale.x < 0);
    }

    [Fact]
    public void RocketFiredFacingLeftFliesLeft()
    {
        Enter();
        me.transform.rotation = Quaternion.Euler(0, 180, 0);
        var rocket = Fire<Missile>(AbilityType.Rocket);
        float x = rocket.transform.position.x;

        Engine.Run(1);

        Assert.True(x < 0);
        // Fired facing left, the rocket spawns at negative x and covers 20 units in the first
        // second, checked to one decimal.
        Assert.Equal(x - 20, rocket.transform.position.x, 1);
    }

    [Fact]
    public void RocketIsAnnouncedFliesAndExpires()
    {
        Enter();
        var rocket = Fire<Missile>(AbilityType.Rocket);
        float x = rocket.transform.position.x;
        // Bob gets exactly one start, carrying the type and the rocket's listener id as bytes.
        var start = BobGot(EventCode.AbilityStart).Single();
        Assert.Equal((byte)AbilityType.Rocket, start[(byte)ParameterCode.abilityType]);
        Assert.Equal((byte)rocket.ListenerID, start[(byte)ParameterCode.listenerId]);
        var view = (Dictionary<byte, object>)BobGot(EventCode.ViewData).Last()[(byte)ParameterCode.data];
        // Same nesting as the view data in RemoteCopyFollowsItsDataAndStop, read from the latest
        // ViewData Bob received.
        var missiles = (Dictionary<byte, object>)((Dictionary<byte, object>)view[(byte)System.Array.IndexOf(me.listeners, View(me))])[(byte)AbilityType.Rocket];
        // The sent position may lag the rocket's current x by up to half a unit.
        Assert.InRange(((Dictionary<byte, object>)missiles[(byte)rocket.ListenerID])[0].ToVector3().x, x - 0.5f, x);

        Engine.Run(1);
        Assert.Equal(x + 20, rocket.transform.position.x, 1);
        // After 3.1 s in all the rocket is gone, its stop reports -1 (no player hit) and its
        // launcher is removed.
        Engine.Run(2.1f);
        Assert.False(rocket);
        Assert.Equal(-1, BobGotLast(EventCode.AbilityStop)[NetParam.PARAM_1]);
        Assert.Empty(me.GetComponentsInChildren<AbilityLauncher>());
    }

    [Theory]
    [InlineData("me", true, "Character")]
    [InlineData("bob", true, "Character")]
    [InlineData("bobShield", true, "Empty")]
    [InlineData("myShield", false, null)]
    [InlineData(GameTags.TRANSPARENT, false, null)]
    [InlineData("obstacle", true, "Obstacle")]
    public void RocketHit(string target, bool ends, string collision)
    {
        Enter();
        // The two player targets use the real components; the shield and tag cases are filled in
        // below.
        Component other = target == "me" ? me : target == "bob" ? bobView : null;
        if (target == "bobShield")
        {
            other = BobShield();
        }
        if (target == "myShield")
        {
            Press(KeyCode.O);
            other = Find<AbilityShield>();
        }
        if (other == null)
        {
            // The transparent and obstacle cases get a tagged box one unit out, carrying an
            // Obstacle component.
            other = Thing(target, Vector3.one);
            other.gameObject.AddComponent<Obstacle>();
        }
        var rocket = Fire<Missile>(AbilityType.Rocket);
        Enters(rocket, other);
        Engine.Frame();

        Assert.Equal(!ends, (bool)rocket);
        Assert.Equal(collision, collided == null ? null : collided.ToString());
        // The stop event carries the hit player's id, -1 for a shield or obstacle, and is absent
        // (null) when the rocket passes through.
        Assert.Equal(ends ? (object)(target == "me" ? me.id : target == "bob" ? bob.id : -1) : null, BobGotLast(EventCode.AbilityStop)?[NetParam.PARAM_1]);
        // Only a rocket that hits the local player gives it an explosion velocity of 10 on x.
        Assert.Equal(target == "me" ? 10 : 0, Char(me).explosionVelocity.x);
        Assert.Equal(target == "me", KnockedOut(me));
        // Hitting Bob boosts the local player.
        Assert.Equal(target == "bob", Boosted());
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void BombThrowUsesLauncherVelocity(bool ignore)
    {
        Enter();
        Singleton<SettingsManager>.Instance.abilitySettings.bomb.ignoreCharacterVelocity = ignore;
        Char(me).abilityHandler.Charge(AbilityType.Bomb);
        Input.SetKey(KeyCode.P, true);
        // The key stays held over four frames while the player moves 0.1 to the right each frame.
        for (int i = 0; i < 4; i++)
        {
            me.transform.position += new Vector3(0.1f, 0, 0);
            Engine.Frame();
        }
        // Expected velocity is 1 when character velocity is ignored and 6 when it is added;
        // precision 0 compares both after rounding to whole units.
        Assert.Equal(ignore ? 1 : 6, Find<Bomb>().GetComponent<Rigidbody>().velocity.x, 0);
    }

    [Theory]
    [InlineData("me")]
    [InlineData("bob")]
    [InlineData("bot")]
    [InlineData("bobShield")]
    public void BombHitsOnlyAfterItsActivationDelay(string target)
    {
        Enter();
        Char(bobView).isSpecialBot = target == "bot";
        var other = target == "bobShield" ? BobShield() : target == "me" ? me : (Component)bobView;
        var bomb = Fire<Bomb>(AbilityType.Bomb);
        // A contact right after the throw is ignored: the bomb stays and no stop is sent.
        Enters(bomb, other);
        Engine.Frame();
        Assert.True(bomb);
        Assert.Null(BobGotLast(EventCode.AbilityStop));

        // After 0.5 s the same contact ends the bomb; the stop names the local id, -1 for the
        // shield, or Bob's id for Bob and for the bot.
        Engine.Run(0.5f);
        Enters(bomb, other);
        Engine.Frame();
        Assert.False(bomb);
        Assert.Equal(target == "me" ? me.id : target == "bobShield" ? -1 : bob.id, BobGotLast(EventCode.AbilityStop)[NetParam.PARAM_1]);
        Assert.Equal(target == "me", KnockedOut(me));
        Assert.Equal(target == "me" ? AbilityType.Bomb : (AbilityType?)null, received);
        // Hitting Bob, bot or not, boosts the local player, but only the bot case knocks Bob's
        // character out locally.
        Assert.Equal(target == "bob" || target == "bot", Boosted());
        Assert.Equal(target == "bot", KnockedOut(bobView));
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void BombSticksOrRicochets(bool sticky)
    {
        Enter();
        Singleton<SettingsManager>.Instance.abilitySettings.bomb.sticky = sticky;
        var bomb = Fire<Bomb>(AbilityType.Bomb);
        Engine.Run(0.6f);
        // A wall one unit to the right of the bomb, touched 0.6 s after the throw.
        Enters(bomb, Thing("Wall", bomb.transform.position + Vector3.right));
        // The test expects the bomb to turn kinematic and a Sound/Richochet child to exist when
        // sticky is on, and neither when it is off.
        Assert.Equal(sticky, bomb.GetComponent<Rigidbody>().isKinematic);
        Assert.Equal(sticky, bomb.transform.Find("Sound/Richochet") != null);
    }

    [Fact]
    public void BlinkOrbFiresThenTeleports()
    {
        Enter();
        Char(me).abilityHandler.Charge(AbilityType.BlinkOrb);
        // The blink charge gives two uses; each round fires an orb, then teleports to it with a
        // second press after 0.5 s.
        for (int ammo = 1; ammo >= 0; ammo--)
        {
            Press(KeyCode.P);
            var orb = Find<BlinkOrb>();
            Engine.Run(0.5f);
            Press(KeyCode.P);
            Assert.False(orb);
            // The orb has flown between 7 and 10 units; the position is reset so the next round
            // starts again from zero.
            Assert.InRange(me.transform.position.x, 7, 10);
            Assert.Equal(ammo, View(me).GetCurrentAbilitiesCount);
            me.transform.position = Vector3.zero;
        }
        Assert.Empty(me.GetComponentsInChildren<AbilityLauncher>());
    }

    [Fact]
    public void BlinkLauncherLeavesWhenBothOrbsTeleportOnImpact()
    {
        Enter();
        Char(me).abilityHandler.Charge(AbilityType.BlinkOrb);
        for (int orb = 0; orb < 2; orb++)
        {
            Press(KeyCode.P);
            // Each orb hits Bob right after firing, which spends it without a second press.
            Enters(Find<BlinkOrb>(), bobView);
            Engine.Frame();
        }
        Assert.Empty(me.GetComponentsInChildren<AbilityLauncher>());
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void BlinkOrbOnImpact(bool onPlayer)
    {
        Enter();
        var orb = Fire<BlinkOrb>(AbilityType.BlinkOrb);
        // Bob's view, or a wall one unit to the right.
        Enters(orb, onPlayer ? bobView.transform : Thing("Wall", Vector3.right));
        Engine.Frame();
        Assert.Equal(onPlayer, Boosted());
        Assert.Equal(onPlayer, me.transform.position.x > 0);
        Assert.Equal(!onPlayer, (bool)orb);
        // On a wall the orb neither teleports nor boosts; it lingers with its collider off and its
        // model hidden for between 2.5 and 3.5 s.
        if (!onPlayer)
        {
            Assert.False(orb.GetComponent<SphereCollider>().enabled);
            Assert.False(orb.transform.Find(GameTags.MODEL).gameObject.activeSelf);
            Engine.Run(2.5f);
            Assert.True(orb);
            Engine.Run(1);
            Assert.False(orb);
        }
    }

    [Theory]
    [InlineData("")]
    [InlineData("shield")]
    [InlineData("bot")]
    [InlineData("miss")]
    public void LightningStrikesFirstOtherPlayer(string guard)
    {
        Enter();
        if (guard == "shield")
        {
            BobShield();
        }
        Char(bobView).isSpecialBot = guard == "bot";
        // The "miss" case turns off Bob's collider; Bob also gets the trigger the strike looks
        // for.
        bobView.GetComponent<Collider>().enabled = guard != "miss";
        bobView.gameObject.AddComponent<SpecialCollisionTrigger>();
        var strike = Fire<AbilityLighting>(AbilityType.Lightning);
        Engine.Run(0.2f);
        // After 0.2 s the strike has picked Bob and sits two units above him, at (10, 2, 0), and
        // it has not stopped yet.
        Assert.Equal(bob.id, BobGotLast(EventCode.AbilityAction)[NetParam.PARAM_1]);
        Assert.Equal(new Vector3(10, 2, 0), strike.transform.position);
        Assert.Null(BobGotLast(EventCode.AbilityStop));

        Engine.Run(1);
        // The action type in the stop depends on the guard: HitShield for Bob's shield, Miss
        // without his collider, Attack otherwise; except for a miss, a child of that name is
        // shown.
        string action = guard == "shield" ? "HitShield" : guard == "miss" ? "Miss" : "Attack";
        Assert.Equal(action, BobGotLast(EventCode.AbilityStop)[NetParam.ACTION_EVENT_TYPE].ToString());
        Assert.True(guard == "miss" || strike.transform.Find(action).gameObject.activeSelf);
        Assert.Equal(guard == "bot", KnockedOut(bobView));
        Assert.False(KnockedOut(me));
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void RemoteLightningHitsOnlyItsTarget(bool targetsMe)
    {
        Enter();
        BobSends(OperationCode.AbilityStart, AbilityType.Lightning, 5, D(5, At(0)));
        // Target 99 is an id that no player in the room has.
        var strike = D(NetParam.PARAM_1, targetsMe ? me.id : 99);
        strike[NetParam.ACTION_EVENT_TYPE] = 0;
        BobSends(OperationCode.AbilityAction, AbilityType.Lightning, 5, strike);
        // The camera's storm effect is shown only when the action targets the local player.
        Assert.Equal(targetsMe, Camera.main.transform.Find("CameraEffects/storm_cam_FX").gameObject.activeSelf);
        strike[NetParam.ACTION_EVENT_TYPE] = 1;
        BobSends(OperationCode.AbilityStop, AbilityType.Lightning, 5, strike);
        Assert.Equal(targetsMe, KnockedOut(me));
        Engine.Run(1.1f);
        Assert.Null(Find<AbilityLighting>());
    }

    [Fact]
    public void UltimateSpendsManaOnAShield()
    {
        Enter();
        var character = Char(me);
        Press(KeyCode.O);
        var shield = Find<AbilityShield>();
        // Two mana are left after the shield; it starts at the player's position and is announced
        // to Bob as a Shield start.
        Assert.Equal(2, character.currentMana);
        Assert.Equal(me.transform.position, shield.transform.position);
        Assert.Equal((byte)AbilityType.Shield, BobGot(EventCode.AbilityStart).Single()[(byte)ParameterCode.abilityType]);

        // After 3.1 s the shield is gone, its stop has been sent and no launcher remains.
        Engine.Run(3.1f);
        Assert.False(shield);
        Assert.NotNull(BobGotLast(EventCode.AbilityStop));
        Assert.Empty(me.GetComponentsInChildren<AbilityLauncher>());

        // With no mana, pressing O makes no shield.
        character.currentMana = 0;
        Press(KeyCode.O);
        Assert.Null(Find<AbilityShield>());
    }
}
