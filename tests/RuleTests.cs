/*
 * Checks single rules of the game's code against the in-process engine, building scenes by hand
 * rather than through a player's commands. xUnit makes a new instance of the class for each test,
 * so the constructor resets the engine, the woken-object list, the GameMode and SoundManager
 * singletons and the PlayerPrefs file before every test. Objects are built inactive, filled in
 * through Program's Add and Set helpers with field names and values, and then activated. Probe,
 * put on each prefab, records every clone as it first wakes, so Probe.Woken shows which objects a
 * pool, spawner or controller made and whether it reused them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Core;
using UnityEngine;
using Xunit;
using static Program;

/// <summary>
/// The rules the jobs rest on, in process: each test starts the engine anew, forgets the game's
/// singletons and gives PlayerPrefs a file of its own. Tests in one class never run at the same time.
/// </summary>
public class RuleTests
{
    /// <summary>
    /// The field is private and static, so it is read by reflection, which lets the constructor
    /// clear the singleton between tests.
    /// </summary>
    private static readonly FieldInfo SoundManagerInstance = typeof(SoundManager).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static);

    private enum TestKey
    {
        Raised,
        NeverRaised
    }

    public RuleTests()
    {
        Engine.Reset();
        Probe.Woken.Clear();
        GameMode.instance = null;
        SoundManagerInstance.SetValue(null, null);
        // Setting the path clears the values held in memory and loads this new, empty file, so
        // nothing stored by an earlier test carries over.
        PlayerPrefs.path = Path.Combine(Directory.CreateTempSubdirectory().FullName, "prefs.txt");
    }

    [Fact]
    public void EventBus_LastValueOnlyForSubscribersThatAskForIt()
    {
        // TestKey is private to this class, so no other code shares this closed generic type's
        // static Instance.
        var bus = GameEventsSystem<TestKey, int>.Instance;
        bus.Raise(TestKey.Raised, 7);
        var received = new List<string>();
        // Only a subscriber that passes true gets the last value raised, 7, right away. The plain
        // one waits for the next raise, and the key that was never raised delivers nothing.
        bus.Subscribe(TestKey.Raised, value => received.Add("asked " + value), true);
        bus.Subscribe(TestKey.Raised, value => received.Add("plain " + value));
        bus.Subscribe(TestKey.NeverRaised, value => received.Add("never " + value), true);
        Assert.Equal(new[] { "asked 7" }, received);

        bus.Raise(TestKey.Raised, 8);
        Assert.Equal(new[] { "asked 7", "asked 8", "plain 8" }, received);
    }

    [Fact]
    public void Repository_KeepsValuesAcrossAFreshLoad_MissingKeysReadZero()
    {
        GameDataRepository<GameDataKeys>.SaveInt(GameDataKeys.Coin, 12);
        GameDataRepository<GameModeEvent>.SaveBool(GameModeEvent.IsPolicySigned, true);
        GameDataRepository<ScheduledEvent>.SaveFloat(ScheduledEvent.LastTimeLoaded, 1.5f);
        // Reassigning the same path clears the values in memory and rereads the file, so the reads
        // below see what was written to disk.
        PlayerPrefs.path = PlayerPrefs.path;

        Assert.Equal(12, GameDataRepository<GameDataKeys>.GetInt(GameDataKeys.Coin));
        Assert.True(GameDataRepository<GameModeEvent>.GetBool(GameModeEvent.IsPolicySigned));
        Assert.Equal(1.5f, GameDataRepository<ScheduledEvent>.GetFloat(ScheduledEvent.LastTimeLoaded));
        // HighScore and FirstLaunch were never saved, so they read as 0 and false.
        Assert.Equal(0, GameDataRepository<GameDataKeys>.GetInt(GameDataKeys.HighScore));
        Assert.False(GameDataRepository<GameModeEvent>.GetBool(GameModeEvent.FirstLaunch));
    }

    [Fact]
    public void Pool_HandsBackAFreedObject_ElseMakesAnotherActiveOne()
    {
        var prefab = Prefab("Prefab");
        var pool = new Pool(prefab);
        // Nothing has been freed yet, so the second Obtain must make a new, active clone.
        var first = pool.Obtain();
        var second = pool.Obtain();
        Assert.NotSame(first, second);
        Assert.True(second.activeSelf);

        pool.Free(first);
        Assert.False(first.activeSelf);
        Assert.Same(first, pool.Obtain());
        Assert.True(first.activeSelf);
    }

    [Fact]
    public void Scheduler_PassesOnceADayHasGoneSinceTheStoredTime()
    {
        // With no stored time, the event counts as due.
        Assert.True(EventScheduler<ScheduledEvent>.DidPassedOneDayFromLastTimeTriggered(ScheduledEvent.LastTimeLoaded));

        EventScheduler<ScheduledEvent>.SaveEventTimeUsed(ScheduledEvent.LastTimeLoaded);
        Assert.False(EventScheduler<ScheduledEvent>.DidPassedOneDayFromLastTimeTriggered(ScheduledEvent.LastTimeLoaded));

        var now = GameDataRepository<ScheduledEvent>.GetFloat(ScheduledEvent.LastTimeLoaded);
        // 86400 seconds is one day. Taking off 600 more puts the stored time ten minutes past a
        // full day ago.
        GameDataRepository<ScheduledEvent>.SaveFloat(ScheduledEvent.LastTimeLoaded, now - 86400 - 600);
        Assert.True(EventScheduler<ScheduledEvent>.DidPassedOneDayFromLastTimeTriggered(ScheduledEvent.LastTimeLoaded));
    }

    [Fact]
    public void Gifts_EmptyListGivesNoGift()
    {
        // A fresh component with no gifts configured.
        var gifts = new GameObject().AddComponent<GiftsManager>();
        Assert.False(gifts.TryGetRandomGift(out var gift));
        Assert.Null(gift);
    }

    [Fact]
    public void Bonus_CollectedOnlyWhenCloseEnoughOnX()
    {
        var coinCollected = ScriptableObject.CreateInstance<GameEvent>();
        var collected = 0;
        coinCollected.RegisterListener(() => collected++);
        var prefab = Prefab("Coin");
        Add<FollowTransform>(prefab);
        Add<GameBonusCoin>(prefab, ("gameEvent", coinCollected), ("_meshFilter", Add<MeshFilter>(prefab)));
        var providerObject = new GameObject();
        // Kept inactive while its fields are set, because AddComponent wakes a behaviour
        // immediately only when its object is active. Activating it afterwards wakes it with its
        // configuration in place.
        providerObject.SetActive(false);
        var provider = Add<BonusProvider>(providerObject, ("bonusPrefab", prefab), ("config", new BonusControllerConfig
        {
            maxSuccessGrabDistance = 1, maxDistanceBetweenBonuses = 1, probabilityCurve = new AnimationCurve(new Keyframe(0, 2))
        }));
        providerObject.SetActive(true);
        var platform = new GameObject("Platform");

        provider.OnPlatformSpawned(platform);
        // Spawning next to the platform clones exactly one bonus.
        var bonus = Assert.Single(Probe.Woken);
        // The platform sits at the origin, so x 1.1 is 1.1 away, more than maxSuccessGrabDistance
        // 1, and the bonus stays.
        bonus.transform.position = new Vector3(1.1f, 0, 0);
        provider.OnPlatformPassed(platform, true);
        Assert.Equal(0, collected);
        Assert.True(bonus.activeSelf);

        // At x 1 the distance equals the limit of 1, which collects the bonus, raises the event
        // once and frees the bonus.
        bonus.transform.position = new Vector3(1, 0, 0);
        provider.OnPlatformPassed(platform, true);
        Assert.Equal(1, collected);
        Assert.False(bonus.activeSelf);
    }

    [Fact]
    public void Effects_RecycledAfterTheirDuration()
    {
        var prefab = Prefab("Effect");
        Add<ParticleSystem>(prefab, ("main", new ParticleSystem.MainModule { duration = 1 }));
        Add<FollowTransform>(prefab);
        var effects = Add<EffectsController>(new GameObject(), ("_effectData", new List<EffectData>
        {
            new EffectData { effectType = EffectType.CoinsCollectedParticles, prefab = prefab }
        }));
        // One step first, so the controller has run a frame before Perform is called.
        Engine.Step();
        var target = new GameObject("Target").transform;
        target.position = new Vector3(2, 0, 5);

        effects.Perform(EffectType.CoinsCollectedParticles, target, Vector3.zero);
        effects.Perform(EffectType.CoinsCollectedParticles, target, Vector3.zero);
        // At 60 frames a second, the 1-second duration ends at frame 60. After 59 frames both
        // effects are still out and follow the target to x 2. After 61 frames both have been
        // recycled.
        Engine.Frames(59);
        Assert.Equal(2, Probe.Woken.Count(effect => effect.activeSelf && effect.transform.position.x == 2));
        Engine.Frames(2);
        Assert.DoesNotContain(Probe.Woken, effect => effect.activeSelf);

        effects.Perform(EffectType.CoinsCollectedParticles, target, Vector3.zero);
        // The third effect reuses a recycled clone, so no new object wakes and the count stays 2.
        Assert.Equal(2, Probe.Woken.Count);
    }

    [Fact]
    public void SecondScene_DuplicatesAndDestroyedObjectsStopListening()
    {
        // The first GameMode and SoundManager are placed on inactive objects and never woken. The
        // duplicate object below is filled while inactive and then woken all at once, as a second
        // scene's copies would be.
        GameMode.instance = Add<GameMode>(Inactive());
        SoundManagerInstance.SetValue(null, Add<SoundManager>(Inactive()));
        var coinsChanged = ScriptableObject.CreateInstance<GameEvent>();
        var raised = 0;
        coinsChanged.RegisterListener(() => raised++);
        var store = Add<DataStore>(new GameObject(), ("_coinsCountChangedEvent", coinsChanged));
        var duplicate = Inactive();
        var music = Add<AudioSource>(duplicate);
        Add<MusicController>(duplicate, ("_audioSource", music), ("_musicData", new List<MusicData>()));
        var sound = Add<AudioSource>(duplicate);
        Add<SoundManager>(duplicate, ("uiAudioSource", sound), ("gameAudioSource", sound));
        var ads = Add<GoogleAdmobResolver>(duplicate);
        var keeper = Add<ReferenceKeeper>(duplicate);
        Add<GameMode>(duplicate);
        duplicate.SetActive(true);
        UnityEngine.Object.Destroy(store.gameObject);
        // A frame runs after the data store's object is destroyed, so only the duplicates and the
        // destroyed store remain as possible listeners.
        Engine.Step();

        // None of the duplicate's components may take over. The keeper, ads, music and sound stay
        // unregistered, and the destroyed store ignores the CoinAdded raised below.
        Assert.NotSame(keeper, GameMode.ReferenceKeeper);
        Assert.False(ads.IsReadyVideo());
        GameEventsSystem<SettingEvent, bool>.Instance.Raise(SettingEvent.IsMusicEnabledValueChanged, false);
        GameEventsSystem<SettingEvent, bool>.Instance.Raise(SettingEvent.IsSoundEnabledValueChanged, false);
        GameEventsSystem<GameDataKeys, int>.Instance.Raise(GameDataKeys.CoinAdded, 5);
        Assert.False(music.mute);
        Assert.False(sound.mute);
        Assert.Equal(0, raised);
    }

    [Fact]
    public void Prepare_NoGiftToGive_ShowsTheMenu()
    {
        var program = Activator.CreateInstance(typeof(Program), true);
        var ui = (UIController)typeof(Program).GetField("_ui", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(program);
        // An empty gift list means no gift can be drawn.
        Set(GameMode.instance.GetComponent<GiftsManager>(), "gifts", new List<GiftData>());
        // The menu is hidden first, so seeing it active afterwards proves that accepting the
        // policy showed it.
        ui.MenuGroup.SetActive(false);

        ui.AcceptPolicyScreen();
        Assert.True(ui.MenuGroup.activeSelf);
        Assert.False(ui.GiftScreen.activeSelf);
    }

    [Fact]
    public void Spawner_RowEmptiedInOneFrame_StartsAgainAtItsBase()
    {
        var spawner = Inactive();
        Add<Spawner>(spawner, ("prefab", Prefab("Piece")), ("speed", new Vector3(60, 0, 0)), ("reusePosition", new Vector3(10, 0, 0)),
            ("axisToCheck", new[] { true, false, false }));
        spawner.SetActive(true);
        Engine.Frames(8);

        // A single clone means the emptied row reused its one piece instead of making another.
        var piece = Assert.Single(Probe.Woken);
        Assert.True(piece.activeSelf);
        Assert.Equal(2, piece.transform.position.x);
    }

    [Fact]
    public void Steer_DragMovesOnlyAlongX()
    {
        var input = Add<InputController>(new GameObject(), ("touchesTargetCamera", Add<Camera>(new GameObject())));
        var position = new Vector3(0, 2, 5);
        // x 540 is the middle of the 1080-pixel-wide screen. The first call takes the touch as the
        // start of a drag.
        Input.SetTouch(540, TouchPhase.Began);
        input.GetNewPosition(position);
        Input.SetTouch(1060, TouchPhase.Moved);

        var moved = input.GetNewPosition(position);
        // Moving to 1060 pushes x to the right, while y 2 and z 5 pass through unchanged.
        Assert.True(moved.x > 0);
        Assert.Equal(2, moved.y);
        Assert.Equal(5, moved.z);
    }

    private static GameObject Inactive()
    {
        // Components added to an inactive object are not awakened by AddComponent, so their fields
        // can be set before SetActive(true) wakes them.
        var gameObject = new GameObject();
        gameObject.SetActive(false);
        return gameObject;
    }

    /// <summary>
    /// An inactive prefab whose clones report themselves when they first wake.
    /// </summary>
    private static GameObject Prefab(string name)
    {
        var prefab = new GameObject(name);
        prefab.SetActive(false);
        prefab.AddComponent<Probe>();
        return prefab;
    }

    private class Probe : MonoBehaviour
    {
        public static readonly List<GameObject> Woken = new List<GameObject>();

        private void Awake()
        {
            Woken.Add(gameObject);
        }
    }
}
