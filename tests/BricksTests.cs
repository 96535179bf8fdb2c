// Jobs 37-46: level-design bricks, puzzles and traps, in the first scene's room or alone.
using System;
using System.Collections.Generic;
using System.Linq;
using com.brirorex.spear;
using FMODUnity;
using nAudio;
using UnityEngine;
using UnityEngine.Events;
using Xunit;
using static Inspector;
using Action = RewiredConsts.Action;

/// <summary>
/// Exercises the level-design bricks (switches, faders, cogs, flowers, collectibles, timed,
/// rotating and piano blocks, marbles and drums) by building their objects in code, wiring their
/// fields and UnityEvents, advancing simulated time and asserting on transforms, colors, logged
/// event order and the sound instances recorded by StudioHost. Most tests start with Build, or with
/// Play, which also starts the game. Both store the scene in the shared field S, so Brick, Trigger,
/// Emitter, Named, TimedBlock, Key and Drum only work after one of them has run. Fader tests make
/// their objects standalone and do not touch S. Time-based checks rest on the durations each test
/// sets, so a changed duration needs its waits and ranges moved with it.
/// </summary>
public class BricksTests : GameTest
{
    /// <summary>
    /// Null until Build runs. Every helper that reads S.Room, S.Sound, S.Chords or S.Player depends
    /// on it.
    /// </summary>
    FirstScene S;

    /// <summary>
    /// Each call builds a new scene and replaces S, so calling it twice in a test drops every
    /// reference to the first scene.
    /// </summary>
    void Build() => S = FirstScene.Build();

    /// <summary>The first scene with the game started: the intro's end closes the menu and starts the game.</summary>
    void Play()
    {
        Build();
        // The waits bracket the menu close and game start. The intro gets 3.5 s before the screen
        // is closed, and the game gets 1.5 s after StartGame before the test body acts.
        Seconds(3.5f);
        S.UIManager.CloseScreen(true);
        S.GameManager.StartGame();
        Seconds(1.5f);
    }

    /// <summary>
    /// Every brick is parented under the room's level-design container and placed at (x, y). The
    /// listed component types are added to it, and it is not activated here, so callers decide when
    /// OnEnable-style behaviour starts.
    /// </summary>
    GameObject Brick(string name, float x, float y, params Type[] types) =>
        Make(name, S.Room.ContainerLDBricks, types).At(x, y);

    GameObject Trigger(string name, float x, float y, params Type[] types)
    {
        // Prepend puts BoxCollider2D ahead of the caller's types, so components added after it can
        // already find the collider.
        GameObject go = Brick(name, x, y, types.Prepend(typeof(BoxCollider2D)).ToArray());
        // As a trigger the collider raises trigger callbacks on overlap instead of blocking
        // bodies, which the Interactable, Collectible and PianoBlock tests depend on.
        go.GetComponent<BoxCollider2D>().isTrigger = true;
        return go;
    }

    SoundObjectEmitter Emitter(string sound, Transform parent, params string[] parameters)
    {
        // The emitter object is named after the sound, so several emitters under one parent stay
        // distinguishable by name.
        SoundObjectEmitter emitter = Make<SoundObjectEmitter>(sound, parent);
        // The parameter names are handed to S.Sound, so later checks can read those parameters
        // from the FMOD instance.
        emitter.soundObject = S.Sound(sound, parameters);
        // Activated at once, unlike bricks, so the emitter is ready before the owning brick is
        // enabled.
        emitter.gameObject.SetActive(true);
        return emitter;
    }

    /// <summary>A sound the audio manager finds by name, as the bank lists it at start.</summary>
    void Named(string name) => S.AudioManager.m_soundObjects[0].Sounds[name] = S.Sound(name);

    /// <summary>
    /// Takes the most recent instance with that event path. Enumerable.Last throws when nothing
    /// matches, so an assertion on a sound that never started fails with an exception rather than a
    /// false value.
    /// </summary>
    static StudioHost.InstanceInfo Fmod(string sound) => StudioHost.Instances.Last(i => i.Path == "event:/" + sound);

    /// <summary>
    /// One-shots are checked separately from instances, because a sound fired this way never
    /// appears in the instance list used by Fmod.
    /// </summary>
    static bool OneShot(string sound) => StudioHost.OneShots.Any(o => o.path == "event:/" + sound);

    /// <summary>
    /// Each call makes n distinct Sprite objects named Sprite0, Sprite1 and so on. The tests
    /// compare them with Assert.Same, so only the reference identifies a frame.
    /// </summary>
    static Sprite[] Sprites(int n) => Enumerable.Range(0, n).Select(i => new Sprite { name = "Sprite" + i }).ToArray();

    /// <summary>
    /// A fresh curve from (0, 0) to (1, 1) on each access, so a fader's output equals its elapsed
    /// fraction. For example, half of a 1 s run gives ratio 0.5.
    /// </summary>
    static AnimationCurve Linear => AnimationCurve.Linear(0f, 0f, 1f, 1f);

    /// <summary>
    /// DeltaAngle compares modulo 360, so an expected -240 matches an eulerAngles.z of 120. The
    /// precision of 1 rounds both sides to one decimal place.
    /// </summary>
    static void Angle(float z, Transform t) => Assert.Equal(0f, Mathf.DeltaAngle(t.eulerAngles.z, z), 1);

    /// <summary>Records, in order, the names of these UnityEvent fields of the owner as they fire.</summary>
    static List<string> Log(object owner, params string[] events)
    {
        // The list only grows. Each fired event appends its field name, which lets a test assert
        // both count and order.
        var log = new List<string>();
        // foreach gives each iteration its own e, so every listener records its own event name.
        foreach (string e in events) owner.Get<UnityEvent>(e).AddListener(() => log.Add(e));
        return log;
    }

    /// <summary>The player stabs right, and the spear has the frames to reach its 2 units.</summary>
    void Stab()
    {
        // The attack press is delivered inside a physics step.
        PressInPhysicsStep(Action.Attack);
        // Three more steps give the spear its frames to reach its 2 units before the test goes on.
        Engine.Step(3);
    }

    ActivationString Switch(float delay, params (GameObject target, E_Callback action)[] blocks)
    {
        // The switch sits at (0, 1). The tests that use it expect the trigger to fire on
        // activation without moving the player.
        GameObject button = Trigger("Switch", 0f, 1f, typeof(Interactable), typeof(ActivationString));
        // Each (target, action) pair becomes a LinkedBlock. The Select is passed as a lazy
        // sequence, and ActivationString receives the delay and S.Room as its room.
        return button.GetComponent<ActivationString>().Set("m_delayTimer", delay).Set("roomContainer", S.Room)
            .Set("m_blocksToActivate", blocks.Select(b => new LinkedBlock { m_Target = b.target.transform, m_ActionToPerform = b.action }));
    }

    [Fact]
    public void Job37_PlayerAtSwitchTurnsLinkedBlocksOnForTheDelayWithBlinkSound()
    {
        Play();
        BehaviourBricks door = Brick("Door", 5f, 1f, typeof(BehaviourBricks)).Active().GetComponent<BehaviourBricks>();
        // Disabled up front so that the Activate action has a visible effect and its reversal can
        // be seen when the delay ends.
        door.enabled = false;
        // Never activated, so Appear is the only thing that can make it active.
        GameObject lamp = Brick("Lamp", 6f, 1f);
        ActivationString activation = Switch(1f, (door.gameObject, E_Callback.Activate), (lamp, E_Callback.Appear));
        activation.Set("BlinkSound", Emitter("Blink", activation.transform));
        List<string> log = Log(activation, "OnActivationEvent");
        // A persistent listener links trigger entry to OnActivation.
        activation.GetComponent<Interactable>().OnTriggerEnterCallback.AddPersistentListener(activation.OnActivation);
        activation.gameObject.SetActive(true);
        // Three steps let the physics pass register the trigger entry.
        Engine.Step(3);
        Assert.True(door.enabled && lamp.activeSelf && Fmod("Blink").IsPlaying);
        // 1.1 s is just past the 1 s delay. By then both blocks must be reverted and the blink
        // sound stopped, with OnActivationEvent logged exactly once.
        Seconds(1.1f);
        Assert.False(door.enabled || lamp.activeSelf || Fmod("Blink").IsPlaying);
        Assert.Equal(new[] { "OnActivationEvent" }, log);
        NoErrors();
    }

    [Fact]
    public void Job37_InteractionButtonFiresOnceAndRoomEnterResetsTheString()
    {
        Play();
        GameObject lamp = Brick("Lamp", 6f, 1f);
        // The delay is -1 here. The lamp is checked straight after the presses and again after the
        // room reset, never after a timed wait.
        ActivationString activation = Switch(-1f, (lamp, E_Callback.Appear));
        // With InteractOptions.Several set, the test still expects OnInteractCallback only once
        // for two presses.
        Interactable interactable = activation.GetComponent<Interactable>().Set("E_TriggerEnterOptions", InteractOptions.Several);
        interactable.m_InteractionButton = Action.Interaction;
        // Only the interaction callback, not trigger entry, drives OnActivation in this setup, so
        // the lamp must stay off until the button is pressed.
        interactable.Get<UnityEvent>("OnInteractCallback").AddPersistentListener(activation.OnActivation);
        List<string> log = Log(interactable, "OnTriggerEnterCallback", "OnInteractCallback");
        activation.Get<UnityEvent>("OnReset").AddListener(() => log.Add("OnReset"));
        activation.gameObject.SetActive(true);
        Engine.Step(3);
        Assert.False(lamp.activeSelf);
        PressInPhysicsStep(Action.Interaction);
        PressInPhysicsStep(Action.Interaction);
        Assert.True(lamp.activeSelf);
        // Entering the room resets the string. The lamp must go back off, the interactable must be
        // enabled, and OnReset must be logged after the trigger and interaction entries.
        S.Room.SetRoom(true);
        Assert.False(lamp.activeSelf || !interactable.enabled);
        Assert.Equal(new[] { "OnTriggerEnterCallback", "OnInteractCallback", "OnReset" }, log);
        NoErrors();
    }

    [Fact]
    public void Job38_PositionFaderMovesAlongItsCurveAndDrivesSettersByRatio()
    {
        Rigidbody2D body = Make<Rigidbody2D>("Body");
        // The platform starts at x 1 and fades toward an end x of 3. Alpha, scale and the player
        // translater all hang off the same ratio event.
        GameObject go = Make("Platform", null, typeof(PositionFader), typeof(SpriteRenderer), typeof(AlphaSetter), typeof(ScaleSetter), typeof(PlayerTranslater)).At(1f, 0f);
        PositionFader fader = go.GetComponent<PositionFader>().Set("m_endPosition", new Vector3(3f, 0f, 0f)).Set("m_curve", Linear);
        var translater = go.GetComponent<PlayerTranslater>().Set("m_Target", Make("Target", null).At(10f, 0f).transform).Set("m_Rigidbody", body);
        // Records the body's position as the translater's start, so the ratio then moves it from
        // there toward the target at x 10.
        translater.SetPlayerStartPosition(body.gameObject);
        var ratio = fader.Get<PositionFader.FloatEvent>("OnRatioEvolve");
        ratio.AddPersistentListener(go.GetComponent<AlphaSetter>().Set("m_SpriteRenderer", go.GetComponent<SpriteRenderer>()).SetAlpha);
        ratio.AddPersistentListener(go.GetComponent<ScaleSetter>().SetHomoteticScale);
        ratio.AddPersistentListener(translater.SetPlayerPosition);
        List<string> log = Log(fader, "OnStartMovement", "OnEndMovement");
        go.SetActive(true);
        // At 0.5 s the ratio is about 0.5. The platform sits at 1 + 0.5 × (3 − 1) = 2, alpha and
        // scale are about 0.5, red stays 1, and the body is about halfway to x 10, which the 4.5
        // to 5.5 range expects.
        Seconds(0.5f);
        Assert.InRange(go.transform.localPosition.x, 1.9f, 2.1f);
        Assert.InRange(go.GetComponent<SpriteRenderer>().color.a, 0.45f, 0.55f);
        Assert.Equal(1f, go.GetComponent<SpriteRenderer>().color.r);
        Assert.InRange(go.transform.localScale.x, 0.45f, 0.55f);
        Assert.InRange(body.position.x, 4.5f, 5.5f);
        // After 1.1 s in total the fade has ended. The platform sits exactly at its end position,
        // the fader disables itself, and start and end movement have each fired once.
        Seconds(0.6f);
        Assert.Equal(3f, go.transform.localPosition.x, 3);
        Assert.False(fader.enabled);
        Assert.Equal(new[] { "OnStartMovement", "OnEndMovement" }, log);
        // ResetFader puts the platform back at its starting x of 1.
        fader.ResetFader();
        Assert.Equal(1f, go.transform.localPosition.x, 3);
    }

    [Fact]
    public void Job38_SpringFaderGoesForwardWaitsAndComesBackInALoop()
    {
        GameObject go = Make("Valve", null, typeof(SpringPositionFader));
        var log = new List<int>();
        // Four EndActions, one per phase. Each listener logs its phase's index, so the log shows
        // the phase order.
        var phases = Enumerable.Range(0, 4).Select(i => new EndAction { m_event = new UnityEvent() }).ToList();
        phases.ForEach(p => p.m_event.AddListener(() => log.Add(phases.IndexOf(p))));
        // Every phase lasts 0.2 s and the play mode is Several, so the fader keeps looping instead
        // of stopping after one cycle.
        go.GetComponent<SpringPositionFader>().Set("m_events", phases).Set("m_endPosition", new Vector3(0f, 2f, 0f)).Set("m_curve", Linear)
            .Set("m_durationForward", 0.2f).Set("m_durationWaitAfterForward", 0.2f).Set("m_durationReverse", 0.2f)
            .Set("m_durationWaitAfterReverse", 0.2f).Set("m_playMode", SpringPositionFader.PlayMode.Several);
        go.SetActive(true);
        // 0.3 s is past the 0.2 s forward run, so the valve holds at y 2 during the wait that
        // follows.
        Seconds(0.3f);
        Assert.Equal(2f, go.transform.localPosition.y, 2);
        Seconds(0.6f);
        Assert.Equal(0f, go.transform.localPosition.y, 2);
        // By 1.0 s the four phases have each fired in order, and the first has fired again as the
        // loop restarts.
        Seconds(0.1f);
        Assert.Equal(new[] { 0, 1, 2, 3, 0 }, log);
    }

    [Fact]
    public void Job38_SpringFadersHoldStillThroughTheirDelayAndResetToTheirStart()
    {
        GameObject valve = Make("Valve", null, typeof(SpringPositionFader));
        // Only the valve has the 0.4 s delayer, so it must not move while the bell is already
        // fading.
        valve.GetComponent<SpringPositionFader>().Set("m_endPosition", new Vector3(0f, 2f, 0f)).Set("m_curve", Linear)
            .Set("m_durationDelayer", 0.4f).Set("m_durationForward", 0.2f);
        GameObject bell = Make("Bell", null, typeof(SpringScaleFader));
        SpringScaleFader scale = bell.GetComponent<SpringScaleFader>().Set("m_endScale", new Vector3(2f, 2f, 2f)).Set("m_curve", Linear)
            .Set("m_durationForward", 0.2f).Set("m_durationWaitAfterForward", 0.2f).Set("m_durationReverse", 0.2f);
        valve.SetActive(true);
        bell.SetActive(true);
        // At 0.3 s the valve is still inside its 0.4 s delay and has not left y 0.
        Seconds(0.3f);
        Assert.Equal(0f, valve.transform.localPosition.y, 3);
        // At 0.5 s the bell is halfway through its reverse (forward 0 to 0.2, wait to 0.4, reverse
        // to 0.6), so scale is near 2 − 0.5 × 1 = 1.5, inside the 1.2 to 1.9 range.
        Seconds(0.2f);
        Assert.InRange(bell.transform.localScale.x, 1.2f, 1.9f);
        // The reset returns the bell exactly to scale one.
        scale.ResetFader();
        Assert.Equal(Vector3.one, bell.transform.localScale);
        // The fader has to be enabled again after the reset before the forward run can reach scale
        // 2 within 0.3 s.
        scale.enabled = true;
        Seconds(0.3f);
        Assert.Equal(2f, bell.transform.localScale.x, 2);
    }

    [Fact]
    public void Job38_FloatFaderFlatValueAndResetStopTheFadeAndReachTheListeners()
    {
        // Fades toward 10 over 1 s, so halfway through the current value is expected between 3 and
        // 7.
        FloatFader fader = Make<FloatFader>("Fader").Set("fadeDuration", 1f).Set("targetValue", 10f);
        var values = new List<float>();
        fader.onCurrentValueChange.AddListener(values.Add);
        fader.gameObject.SetActive(true);
        fader.TargetValue(10f);
        Seconds(0.5f);
        Assert.InRange(fader.CurrentValue, 3f, 7f);
        // A flat value is pushed to listeners at once and stops the fade. 0.2 s later the value is
        // still 2, not climbing back toward 10.
        fader.SetFlatValue(2f);
        Assert.Equal(2f, values[values.Count - 1]);
        Seconds(0.2f);
        Assert.Equal(2f, fader.CurrentValue);
        fader.TargetValue(8f);
        Seconds(0.5f);
        // ResetStartValue, called mid-fade toward 8, brings the value back to the flat value of 2
        // and leaves the fader disabled.
        fader.ResetStartValue();
        Seconds(0.2f);
        Assert.Equal(2f, fader.CurrentValue);
        Assert.False(fader.enabled);
    }

    [Fact]
    public void Job39_CogsTurnEitherWayAndLightsBlinkWithASoundEachLoop()
    {
        Build();
        // At speed 0.5 and starting from 30°, the cog reaches 120° after 0.5 s, which is 180° per
        // second counterclockwise.
        RotatingCogs cog = Make<RotatingCogs>("Cog").Set("m_speed", 0.5f);
        cog.transform.rotation = Quaternion.Euler(0f, 0f, 30f);
        GameObject lamp = Brick("Lamp", 3f, 1f, typeof(SpriteRenderer), typeof(MultiSoundObjectEmitter), typeof(LightBlink));
        var sounds = lamp.GetComponent<MultiSoundObjectEmitter>();
        sounds.emitters = new List<SoundObjectEmitter> { Emitter("Hum", lamp.transform), Emitter("Blink", lamp.transform) };
        // The curve peaks at 1 at its midpoint, so with speed 1 the light is near full alpha at
        // 0.5 s.
        lamp.GetComponent<LightBlink>().Set("m_curve", new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.5f, 1f), new Keyframe(1f, 0f)))
            .Set("m_speedLightBlink", 1f).Set("m_light", lamp.GetComponent<SpriteRenderer>()).Set("multiSoundObjectEmitter", sounds);
        cog.gameObject.SetActive(true);
        lamp.SetActive(true);
        Seconds(0.5f);
        Angle(120f, cog.transform);
        Assert.InRange(lamp.GetComponent<SpriteRenderer>().color.a, 0.9f, 1f);
        // HORAIRE reverses the turn. Over 2 s at 180° per second the angle goes from 120 to 120 −
        // 360 = −240.
        cog.UpdateSens((int)Direction.HORAIRE);
        Seconds(2f);
        Angle(-240f, cog.transform);
        // At speed 2, a single step turns the cog 6° further clockwise, to −246.
        cog.UpdateSpeed(2f);
        Engine.Step();
        Angle(-246f, cog.transform);
        // The Blink sound has started three times by now, once per light loop.
        Assert.Equal(3, Fmod("Blink").StartCount);
        // The cog goes back to its 30° start and disables itself. The light is disabled so its
        // blink sound is no longer playing.
        cog.ResetFader();
        lamp.GetComponent<LightBlink>().enabled = false;
        Assert.Equal(30f, cog.transform.eulerAngles.z, 2);
        Assert.False(cog.enabled || Fmod("Blink").IsPlaying);
        NoErrors();
    }

    [Fact]
    public void Job40_FlowersStepThroughTheirSpritesAndResetsSendThemBack()
    {
        Build();
        Sprite[] sprites = Sprites(3);
        GameObject puzzle = Brick("Flowers", 5f, 1f, typeof(ResetFlower));
        // Only Flower is given sprites and a SoundEvent. Bud is a second reader under the same
        // puzzle with no sprites set.
        GameObject flower = Make("Flower", puzzle.transform, typeof(SpriteRenderer), typeof(SpriteSheetReader), typeof(SoundEvent)).Active();
        Make("Bud", puzzle.transform, typeof(SpriteRenderer), typeof(SpriteSheetReader)).Active();
        // At 0.2 s per frame, 0.25 s shows frame 1. Another second shows frame 2, the last of
        // three, which it holds rather than wrapping.
        flower.GetComponent<SpriteSheetReader>().Set("m_sprites", sprites).Set("m_intervalTimeSwitchSprite", 0.2f);
        SpriteRenderer renderer = flower.GetComponent<SpriteRenderer>();
        puzzle.SetActive(true);
        Assert.Same(sprites[0], renderer.sprite);
        Seconds(0.25f);
        Assert.Same(sprites[1], renderer.sprite);
        Seconds(1f);
        Assert.Same(sprites[2], renderer.sprite);
        // The puzzle's reset sends the flower to its first frame and disables its SoundEvent.
        puzzle.GetComponent<ResetFlower>().ResetGrammoFlower();
        Assert.Same(sprites[0], renderer.sprite);
        Assert.False(flower.GetComponent<SoundEvent>().enabled);
        // Toggling the flower restarts it, so the level resetter below has a running sequence to
        // send back.
        flower.SetActive(false);
        flower.SetActive(true);
        Seconds(0.5f);
        // The LevelResetter comes from the built scene. Half a second after its reset, the flower
        // is expected back on frame 0.
        UnityEngine.Object.FindObjectOfType<LevelResetter>().ResetElement();
        Seconds(0.5f);
        Assert.Same(sprites[0], renderer.sprite);
        NoErrors();
    }

    [Fact]
    public void Job40_FlowerSoundTakesOpeningTimeAndDistanceByLayer()
    {
        Build();
        string[] layers = { "Background", "Midground_2", "Foreground" };
        for (int i = 0; i < layers.Length; i++)
        {
            GameObject flower = Brick("Flower" + i, 4f + i, 1f, typeof(SpriteRenderer), typeof(SpriteSheetReader));
            flower.GetComponent<SpriteRenderer>().sortingLayerName = layers[i];
            // Six frames at 0.1 s give an opening time of (6 − 1) × 0.1 = 0.5 s, which the voice
            // reports as Opening_time.
            flower.GetComponent<SpriteSheetReader>().Set("m_sprites", Sprites(6)).Set("m_intervalTimeSwitchSprite", 0.1f);
            SoundObjectEmitter voice = Make("Voice", flower.transform, typeof(SoundObjectEmitter), typeof(FlowerEmiterParameter)).GetComponent<SoundObjectEmitter>();
            voice.soundObject = S.Sound("Flower" + i, "Opening_time", "Flower_distance");
            voice.gameObject.SetActive(true);
            flower.SetActive(true);
            voice.Play();
            Assert.Equal(0.5f, Fmod("Flower" + i).Parameters["Opening_time"], 3);
            // The distance parameter follows the sorting layer: Background gives 1, Midground_2
            // gives 2 and Foreground gives 3, matching i + 1.
            Assert.Equal(i + 1f, Fmod("Flower" + i).Parameters["Flower_distance"]);
        }
        NoErrors();
    }

    [Fact]
    public void Job41_PlayerPicksUpACollectibleOnceWithItsChordSoundWhileAllCycleSprites()
    {
        Build();
        // Chord parameter 2 selects the pickup sound whose name ends in 2, registered by name just
        // below.
        S.Chords.SetParameter(2f);
        Named("Collectible_musical_pickup_2");
        Sprite[] sprites = Sprites(3);
        SoundObject comboSound = S.Sound("ComboChord");
        comboSound.Load();
        // The combo holds the three sprites and the chord sound, and drives the global Combo
        // parameter, whose maximum is 10.
        CollectibleCombo combo = Make<CollectibleCombo>("CollectibleCombo").Set("collectiblesSprite", sprites).Set("collectibles", new[] { comboSound });
        combo.soundGlobalParameter = Asset<SoundGlobalParameter>().Set("m_parameterName", "Combo").Set("m_maxValue", 10f);
        combo.gameObject.SetActive(true);
        GameObject gem = Trigger("Gem", 0f, 1f, typeof(SpriteRenderer), typeof(Collectible));
        Collectible collectible = gem.GetComponent<Collectible>().Set("m_destroyTime", 0.5f).Set("chords", S.Chords)
            .Set("m_spriteRenderer", gem.GetComponent<SpriteRenderer>()).Set("roomContainer", S.Room);
        List<string> log = Log(collectible, "OnCollect");
        // In this test the kinematic rock is what enters the gem's trigger once it is activated at
        // the gem's spot.
        GameObject rock = Make("Rock", null, typeof(Rigidbody2D), typeof(BoxCollider2D)).At(0f, 1f);
        rock.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
        // Cloned while the gem is still inactive, so the copies at x 3 and 6 stay inactive until
        // the loop below turns them on one at a time.
        GameObject[] more = { UnityEngine.Object.Instantiate(gem, new Vector3(3f, 1f), Quaternion.identity), UnityEngine.Object.Instantiate(gem, new Vector3(6f, 1f), Quaternion.identity) };
        gem.SetActive(true);
        Engine.Step();
        // The room is set before the rock arrives, and the gem gets S.Room as its room.
        S.Room.SetRoom(true);
        rock.SetActive(true);
        Seconds(0.3f);
        // One pickup must log OnCollect once, set the counter to 1, give the combo timer between
        // 2.5 and 3 s, and play the pickup one-shot exactly once. The asserts pair counter 1 with
        // sprites[1].
        Assert.Equal(new[] { "OnCollect" }, log);
        Assert.Equal(1f, CollectibleCombo.Instance.m_globalCounter);
        Assert.InRange(CollectibleCombo.Instance.Time, 2.5f, 3f);
        Assert.Single(StudioHost.OneShots, o => o.path == "event:/Collectible_musical_pickup_2");
        Assert.Same(sprites[1], gem.GetComponent<SpriteRenderer>().sprite);
        Seconds(0.3f);
        // 0.6 s is past the 0.5 s destroy time. Unity's overloaded == reports the destroyed gem as
        // null.
        Assert.True(gem == null);
        // The chord is started by hand so that its stop can be checked when the combo runs out.
        comboSound.Play(null);
        foreach (GameObject g in more)
        {
            g.SetActive(true);
            // Moving the rock onto each clone, with two steps per clone, collects it and raises
            // the combo to 3.
            rock.transform.position = g.transform.position;
            Engine.Step(2);
        }
        Assert.Equal((3f, 3f), (combo.Combo, StudioHost.GlobalParameter("Combo")));
        // After 3 s without a pickup, both the combo and the global parameter fall back to 0 and
        // the chord stops.
        Seconds(3f);
        Assert.Equal((0f, 0f), (combo.Combo, StudioHost.GlobalParameter("Combo")));
        Assert.False(Fmod("ComboChord").IsPlaying);
        NoErrors();
    }

    GameObject TimedBlock(float x, float y, params Type[] types)
    {
        // The caller's types must include TimedBlock (or a subclass), or the GetComponent below
        // returns null.
        GameObject block = Brick("Timed", x, y, types.Prepend(typeof(BoxCollider2D)).ToArray());
        // Disappearance comes at 1 s, with the 0.5 s preview before it, and reappearance 1 s after
        // that. The shaking sound carries Duration and Progress, and the opening sound carries
        // Progress.
        block.GetComponent<TimedBlock>().Set("m_visual", Make("Visual", block.transform).Active().transform)
            .Set("m_boxCollider2D", block.GetComponent<BoxCollider2D>()).Set("roomContainer", S.Room)
            .Set("m_timeBeforeDisapearance", 1f).Set("m_timePreviewDestroy", 0.5f).Set("m_timeBeforeReapearance", 1f)
            .Set("timed_Block_Shaking_Emitter", Emitter("Shaking", block.transform, "Duration", "Progress"))
            .Set("timed_Block_Openning_Emitter", Emitter("Opening", block.transform, "Progress"))
            .Set("timed_Block_ending_Emitter", Emitter("Ending", block.transform));
        // On the ground layer the block behaves as floor for the player.
        block.layer = FirstScene.GroundLayer;
        return block;
    }

    [Fact]
    public void Job42_BlockUnderThePlayerShakesCrumblesAndComesBack()
    {
        Build();
        GameObject block = TimedBlock(0f, -0.5f, typeof(TimedBlock));
        Transform visual = block.transform.Find("Visual");
        block.SetActive(true);
        // At 0.7 s the block is inside its 0.5 s preview. Shaking plays with Duration equal to the
        // preview time, and the visual is offset from its rest position.
        Seconds(0.7f);
        Assert.True(Fmod("Shaking").IsPlaying);
        Assert.Equal(0.5f, Fmod("Shaking").Parameters["Duration"]);
        Assert.NotEqual(Vector3.zero, visual.localPosition);
        // At 1.1 s the block has gone: the collider is off, shaking has stopped, opening plays and
        // the visual is centred again.
        Seconds(0.4f);
        Assert.False(block.GetComponent<BoxCollider2D>().enabled || Fmod("Shaking").IsPlaying);
        Assert.True(Fmod("Opening").IsPlaying);
        Assert.Equal(Vector3.zero, visual.localPosition);
        // About 1 s later the block is back. The collider is on again, the ending sound has fired
        // as a one-shot, and opening has stopped.
        Seconds(1f);
        Assert.True(block.GetComponent<BoxCollider2D>().enabled && OneShot("Ending"));
        Assert.False(Fmod("Opening").IsPlaying);
        NoErrors();
    }

    [Fact]
    public void Job42_PlayerStuckOnASoftBlockIsDroppedWhenItCrumbles()
    {
        Play();
        // At (1.5, 1) the soft block is within the stab's 2-unit reach to the player's right.
        GameObject block = TimedBlock(1.5f, 1f, typeof(StickOnStab), typeof(TimedBlockSoft));
        block.SetActive(true);
        Engine.Step();
        Stab();
        Animator animator = S.Player.Get<Animator>("m_animator");
        Assert.True(block.GetComponent<StickOnStab>().m_PlayerSticked);
        // At 0.7 s the block has not crumbled yet, so the player is still sticking to it.
        Seconds(0.7f);
        Assert.True(animator.GetBool("sticked"));
        // Once the block has crumbled at 1 s, its collider is off and the player's sticked flag is
        // cleared.
        Seconds(0.3f);
        Assert.False(block.GetComponent<BoxCollider2D>().enabled || animator.GetBool("sticked"));
        NoErrors();
    }

    [Fact]
    public void Job43_RotatingBlockWarnsThenTurnsByItsPatternSide()
    {
        GameObject block = Make("Rotating", null, typeof(RotatingBlock));
        Transform Part(string name, params Type[] types) => Make(name, block.transform, types).Active().transform;
        SpriteRenderer light = Part("Light", typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
        Transform triangles = Part("Triangles"), visual = Part("Visual");
        GameObject spike = Make("Spike", triangles, typeof(Stabbable), typeof(TriangleBlock)).Active();
        // RIGHT places the spike so that it starts at 90° local z when the block is enabled.
        spike.GetComponent<TriangleBlock>().TrianglePosition = TrianglePosition.RIGHT;
        // Each pattern waits 1 s, turns yellow at 0.5 s and orange at 0.8 s, and then rotates for
        // 0.5 s, so one pattern lasts 1.5 s.
        Pattern Turn(E_SideToTurn side) => new Pattern { m_DelayWait = 1f, m_DelayBeforeYellow = 0.5f, m_DelayBeforeOrange = 0.8f, m_DelayRotation = 0.5f, m_SideToTurn = side };
        RotatingBlock rotating = block.GetComponent<RotatingBlock>().Set("m_lightIndicator", light).Set("m_trianglesBlock", triangles)
            .Set("m_visualContainer", visual).Set("m_patterns", new[] { Turn(E_SideToTurn.Right), Turn(E_SideToTurn.Left), Turn(E_SideToTurn.Left) });
        // The five cog fields, m_cogsA to m_cogsE, each get their own active child.
        foreach (char c in "ABCDE") rotating.Set("m_cogs" + c, Part(c.ToString()));
        List<string> log = Log(rotating, "OnYellowColor", "OnOrangeColor", "OnModeTurn");
        block.SetActive(true);
        Assert.Equal(90f, spike.transform.localEulerAngles.z, 2);
        // 0.6 s is past the 0.5 s yellow point.
        Seconds(0.6f);
        Assert.Equal(Color.yellow, light.color);
        // At 1.1 s the orange stage is on, checked here as Color.red, and the spike cannot be
        // stabbed while the block is about to turn.
        Seconds(0.5f);
        Assert.Equal(Color.red, light.color);
        Assert.False(spike.GetComponent<Stabbable>().enabled);
        // At 1.6 s the Right pattern has turned both block and visual to 90°. The spike can be
        // stabbed again, and each of the three events has fired once in order.
        Seconds(0.5f);
        Angle(90f, block.transform);
        Angle(90f, visual);
        Assert.True(spike.GetComponent<Stabbable>().enabled);
        Assert.Equal(new[] { "OnYellowColor", "OnOrangeColor", "OnModeTurn" }, log);
        // Each Left pattern takes 90° off, 1.5 s apart: 90 goes to 0, then 0 goes to −90.
        Seconds(1.5f);
        Angle(0f, block.transform);
        Seconds(1.5f);
        Angle(-90f, block.transform);
    }

    PianoBlock Key(string name, float x, int note)
    {
        // Keys stand at y 1 on a trigger, so an overlap at the key's x enters it.
        GameObject key = Trigger(name, x, 1f, typeof(Interactable), typeof(PianoBlock));
        GameObject visual = Make("Visual", key.transform, typeof(SpriteRenderer), typeof(Stabbable)).Active();
        // The visual child serves as both the stabbable and its collider reference. The glow
        // material is a new instance, so each key has its own glow material.
        return key.GetComponent<PianoBlock>().Set("m_body", visual.transform).Set("m_visual", visual.GetComponent<SpriteRenderer>())
            .Set("m_stabbable", visual.GetComponent<Stabbable>()).Set("m_colliderStabbable", visual.GetComponent<Stabbable>())
            .Set("m_triggerCollider2D", key.GetComponent<BoxCollider2D>()).Set("m_interactable", key.GetComponent<Interactable>())
            .Set("m_shaderGlow", new Material(Shader.Find("Glow"))).Set("note", note);
    }

    static MarbleBall Marble(Transform parent, float x, float y)
    {
        // The root holds MarbleBall, with a 2D child and a 3D child. Only the 2D child is
        // activated here, and the 3D one is left off.
        GameObject root = Make("MarbleBall", parent, typeof(MarbleBall)).At(x, y);
        GameObject ball2D = Make("Ball2D", root.transform, typeof(Rigidbody2D), typeof(CircleCollider2D), typeof(MarbleBall2D)).Active();
        GameObject ball3D = Make("Ball3D", root.transform, typeof(Rigidbody), typeof(MarbleBall3D));
        // The MarbleBall tag is what Interactable matches in the piano test, through m_tagPlayer.
        ball2D.tag = "MarbleBall";
        ball2D.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
        ball2D.GetComponent<CircleCollider2D>().isTrigger = true;
        SoundObjectEmitter impact = Make<SoundObjectEmitter>("Impact", ball2D.transform);
        impact.soundObject = Asset<SoundObject>("Marble/Impact").Set("m_path", "event:/Marble/Impact");
        // The impact sound exposes a Surface parameter with a maximum of 10, which the kill test
        // later reads as 3.
        impact.soundObject.m_parameters.Add(new Params { m_isActivated = true, m_parameterName = "Surface", m_maxValue = 10f });
        impact.gameObject.SetActive(true);
        // The parent and both children reference one another. MarbleBall2D and MarbleBall3D each
        // get the root as m_marbleBallParent.
        MarbleBall marble = root.GetComponent<MarbleBall>().Set("ball2D", ball2D).Set("ball3D", ball3D);
        ball2D.GetComponent<MarbleBall2D>().Set("m_collider2D", ball2D.GetComponent<CircleCollider2D>()).Set("m_marbleBallParent", marble)
            .Set("soundObjectEmitter", impact).Set("rb2D", ball2D.GetComponent<Rigidbody2D>());
        ball3D.GetComponent<MarbleBall3D>().Set("rb", ball3D.GetComponent<Rigidbody>()).Set("m_marbleBallParent", marble);
        return marble;
    }

    /// <summary>Bounds are extents around the room, as MarbleBall and MainCamera read them.</summary>
    static Room MarbleRoom() =>
        Make<Room>("MarbleRoom").Set("_minBound", new Vector2(20f, 5f)).Set("_maxBound", new Vector2(20f, 10f)).gameObject.Active().GetComponent<Room>();

    [Fact]
    public void Job44_MarbleOnAPianoKeyPlaysItsNoteThroughTheSoundPool()
    {
        Build();
        GameObject pool = Make("PianoKeySoundInstance", null, typeof(PianoKeySoundInstance));
        // Two emitters form the pool. The note test expects exactly one of them to be playing
        // after one hit.
        pool.GetComponent<PianoKeySoundInstance>().Set("m_marbleNoteEmitters",
            new[] { Emitter("Piano/Marble0", pool.transform, "Key", "Piano_Note"), Emitter("Piano/Marble1", pool.transform, "Key", "Piano_Note") });
        pool.SetActive(true);
        PianoBlock key = Key("Key", 5f, 7);
        // With the tag set to MarbleBall, the marble rather than the player counts for this key,
        // and entry with a collider plays the marble sound.
        key.GetComponent<Interactable>().Set("m_tagPlayer", "MarbleBall").Set("E_TriggerEnterOptions", InteractOptions.Several)
            .OnTriggerEnterCallbackCollider.AddPersistentListener(key.InvoKePlayMarbleSound);
        key.gameObject.SetActive(true);
        key.InvoKePlayPlayerSound();
        MarbleBall marble = Marble(S.Room.ContainerLDBricks, 5f, 3f);
        marble.gameObject.SetActive(true);
        marble.MarbleBall2D.noteDuration = 0.5f;
        marble.Init(MarbleRoom());
        // Starting at y 3 and moving down at speed 10, the marble covers the 2 units to the key at
        // y 1 in 0.2 s.
        marble.MarbleBall2D.Init(Vector3.down, 10f);
        Seconds(0.2f);
        StudioHost.InstanceInfo note = StudioHost.Instances.Single(i => i.Path.StartsWith("event:/Piano/Marble") && i.IsPlaying);
        // The note plays at the key's position with the key's note 7, and Key set to 1.
        Assert.Equal(new Vector3(5f, 1f, 0f), note.Position);
        Assert.Equal(7f, note.Parameters["Piano_Note"]);
        Assert.Equal(1f, note.Parameters["Key"]);
        // After the marble's 0.5 s note duration, Key drops back to 0.
        Seconds(0.5f);
        Assert.Equal(0f, note.Parameters["Key"]);
        NoErrors();
    }

    [Fact]
    public void Job44_PuzzleLightsKeysInOrderThenRaisesThemAllAndItsHammerStillLifts()
    {
        Play();
        // Keys stand at x 4, 6 and 8, with notes 0, 1 and 2.
        PianoBlock[] keys = Enumerable.Range(0, 3).Select(i => Key("Key" + i, 4f + 2f * i, i)).ToArray();
        Hammer hammer = Brick("Hammer", 4f, 5f, typeof(Hammer)).Active().GetComponent<Hammer>();
        // Only keys[0] drives the hammer: entry starts its animation and exit ends it.
        keys[0].OnTriggerEnter.AddPersistentListener(() => hammer.SetModeStartAnim(keys[0]));
        keys[0].OnTriggerExit.AddPersistentListener(hammer.SetModeEndAnim);
        foreach (PianoBlock key in keys) key.gameObject.SetActive(true);
        PuzzlePianoRoom puzzle = Make<PuzzlePianoRoom>("Puzzle", S.Room.ContainerLDBricks)
            .Set("m_listPianoBlocks", keys).Set("m_patternPiano", new[] { keys[1], keys[0] });
        List<string> log = Log(puzzle, "OnComplete");
        puzzle.gameObject.SetActive(true);
        Engine.Step(2);
        puzzle.Init();
        // A key counts as lit when its renderer holds that key's own glow material instance.
        bool Glows(int i) => keys[i].Get<SpriteRenderer>("m_visual").material == keys[i].Get<Material>("m_shaderGlow");
        // Init lights only the first key of the pattern.
        Assert.True(Glows(1) && !Glows(0) && !Glows(2));
        S.Player.transform.position = keys[1].transform.position;
        Seconds(0.3f);
        // Standing on the first pattern key lights the next one, keys[0], while keys[2] stays
        // dark.
        Assert.True(Glows(0) && !Glows(2));
        S.Player.transform.position = keys[0].transform.position;
        Seconds(0.5f);
        // Completing the pattern logs OnComplete once and lights all three keys. The hammer,
        // started by keys[0], stands at 65°.
        Assert.Equal(new[] { "OnComplete" }, log);
        Assert.True(Glows(0) && Glows(1) && Glows(2));
        Angle(65f, hammer.transform);
        // Leaving keys[0] runs the hammer's end animation back to 0°.
        S.Player.transform.position = new Vector3(1f, 1f);
        Seconds(0.3f);
        Angle(0f, hammer.transform);
        NoErrors();
    }

    [Fact]
    public void Job44_KeyLeftForTheLastOneOfThePuzzleRisesWithTheOthers()
    {
        Play();
        PianoBlock[] keys = Enumerable.Range(0, 3).Select(i => Key("Key" + i, 4f + 2f * i, i)).ToArray();
        foreach (PianoBlock key in keys) key.gameObject.SetActive(true);
        PuzzlePianoRoom puzzle = Make<PuzzlePianoRoom>("Puzzle", S.Room.ContainerLDBricks)
            .Set("m_listPianoBlocks", keys).Set("m_patternPiano", new[] { keys[0], keys[1] });
        puzzle.gameObject.SetActive(true);
        Engine.Step(2);
        puzzle.Init();
        S.Player.transform.position = keys[0].transform.position;
        Seconds(0.3f);
        S.Player.transform.position = keys[1].transform.position;
        Seconds(0.5f);
        Assert.All(keys, k => Assert.Same(k.Get<Material>("m_shaderGlow"), k.Get<SpriteRenderer>("m_visual").material));
        NoErrors();
    }

    [Fact]
    public void Job45_LauncherPreviewsThenShootsAMarbleIntoASocket()
    {
        // The AudioManager is made standalone, because this test builds no scene.
        Make<AudioManager>("AudioManager").gameObject.SetActive(true);
        GameObject prefab = Marble(Engine.PrefabRoot, 0f, 0f).gameObject;
        prefab.SetActive(true);
        // The pooled marble prefab lives under the prefab root, with two elements.
        var pool = new[] { new PoolElementData().Set("_prefab", prefab).Set("_nbElement", 2) };
        Make<PoolManager>("PoolManager").Set("m_listPrefabPool", Asset<PrefabPoolData>("Pool").Set("_prefabPool", pool)).gameObject.SetActive(true);
        Room room = MarbleRoom();
        GameObject launcher = Make("Launcher", room.transform, typeof(MarbleLauncher)).At(0f, 5f);
        // The preview slides toward an end point 1 unit below the launcher at y 5, which is world
        // y 4. Slide and wait take 0.5 s each, shots come 0.5 s apart, and the ball speed is 10.
        MarbleLauncher marbles = launcher.GetComponent<MarbleLauncher>().Set("m_spawnPoint", Make("Spawn", launcher.transform).Active().transform)
            .Set("m_endPointLaunchPreview", Make("Preview", launcher.transform).At(0f, -1f).Active().transform).Set("m_speedBall", 10f)
            .Set("m_rateBetweenShot", 0.5f).Set("m_launchPreviewSlideDuration", 0.5f).Set("m_launchPreviewWaitDuration", 0.5f)
            .Set("roomContainer", room);
        GameObject socket = Make("Socket", room.transform, typeof(BoxCollider2D), typeof(MarbleSocket)).Active();
        socket.tag = "Socket";
        socket.GetComponent<BoxCollider2D>().isTrigger = true;
        List<string> log = Log(marbles, "OnPreview", "OnLaunch");
        socket.GetComponent<MarbleSocket>().Get<UnityEvent>("OnTrrigerWithBall").AddListener(() => log.Add("socket"));
        launcher.SetActive(true);
        Engine.Step();
        // SetModeWait starts the launcher's cycle.
        marbles.SetModeWait();
        // At 1.05 s the pooled ball has slid to the preview point at y 4, and only OnPreview has
        // fired.
        Seconds(1.05f);
        GameObject ball = UnityEngine.Object.FindObjectOfType<MarbleBall>().gameObject;
        Assert.Equal(4f, ball.transform.position.y, 1);
        Assert.Equal(new[] { "OnPreview" }, log);
        // 0.8 s later the ball has been launched and has entered the socket's trigger, and the
        // ball is inactive.
        Seconds(0.8f);
        Assert.Equal(new[] { "OnPreview", "OnLaunch", "socket" }, log);
        Assert.False(ball.activeSelf);
        NoErrors();
    }

    [Fact]
    public void Job45_MarbleKillsThePlayerThenFallsAsA3DBallAndLeavesTheRoom()
    {
        Play();
        MarbleBall marble = Marble(S.Room.ContainerLDBricks, 3f, 1f);
        marble.gameObject.SetActive(true);
        marble.Init(MarbleRoom());
        // Sent left at speed 10 from x 3 toward the player.
        marble.MarbleBall2D.Init(Vector3.left, 10f);
        Seconds(0.3f);
        // The hit puts the game in a cinematic and sets IsDead, and the impact sound reports
        // Surface 3.
        Assert.True(S.GameManager.isInCinematic && S.Player.Get<Animator>("m_animator").GetBool("IsDead"));
        Assert.Equal(3f, Fmod("Marble/Impact").Parameters["Surface"]);
        Transform ball3D = marble.Get<GameObject>("ball3D").transform;
        // The 3D ball's y is recorded so that the next check can require it to have dropped.
        float y = ball3D.position.y;
        Seconds(0.2f);
        Assert.True(ball3D.gameObject.activeSelf && ball3D.position.y < y);
        // After 2 more seconds the test expects the whole marble to be inactive.
        Seconds(2f);
        Assert.False(marble.gameObject.activeSelf);
        NoErrors();
    }

    BumperDrum Drum(float angleZ, E_GDTest mode)
    {
        // At (1.5, 1) the drum is within the player's 2-unit stab to the right.
        GameObject drum = Brick("Drum", 1.5f, 1f, typeof(BoxCollider2D), typeof(BumperDrum));
        drum.layer = FirstScene.GroundLayer;
        // The z rotation decides which side counts as the drum's face. The two tests use 90° and
        // −90°.
        drum.transform.rotation = Quaternion.Euler(0f, 0f, angleZ);
        Transform center = Make("Center", drum.transform).Active().transform;
        // The centre sits at world (0.3, 1), so a pulled player is expected to end up just short
        // of x 0.3.
        center.position = new Vector3(0.3f, 1f);
        return drum.GetComponent<BumperDrum>().Set("m_PlayerSettings", S.Player.m_Settings).Set("m_strenghtImpulsion", 20f)
            .Set("m_center", center).Set("m_membraneIdle", Make("Membrane", drum.transform).Active()).Set("chords", S.Chords).Set("e_GDTest", mode)
            .Set("m_rippleEffectData", Asset<RippleEffectData>("Ripple")).Set("m_vibrationData", Asset<VibrationData>("Vibration"));
    }

    [Fact]
    public void Job46_StabbedDrumPullsThePlayerToItsCentreAndLaunchesIt()
    {
        Play();
        Named("Drum_hit_1");
        // Chord parameter 1 selects the drum hit that ends in 1, registered just above.
        S.Chords.SetParameter(1f);
        BumperDrum drum = Drum(90f, E_GDTest.RepositionPlayer);
        drum.OnStabbedEvent.AddPersistentListener(drum.PlaydrumSound);
        List<string> log = Log(drum, "OnStabbedEvent");
        GameObject membrane = drum.transform.Find("Membrane").gameObject;
        drum.gameObject.SetActive(true);
        Engine.Step();
        Stab();
        Seconds(0.3f);
        // At 0.3 s the player is being pulled toward the centre, at x 0.1 to 0.29, and the stab
        // event has not fired yet.
        Assert.InRange(S.Player.transform.position.x, 0.1f, 0.29f);
        Assert.Empty(log);
        // By 0.55 s the event has fired once, the drum hit has played as a one-shot, and the idle
        // membrane is hidden.
        Seconds(0.25f);
        Assert.Equal(new[] { "OnStabbedEvent" }, log);
        Assert.True(OneShot("Drum_hit_1"));
        Assert.False(membrane.activeSelf);
        // The 20-strength impulse then throws the player left, past x −2, and the membrane is
        // shown again.
        Seconds(0.5f);
        Assert.True(S.Player.transform.position.x < -2f && membrane.activeSelf);
        NoErrors();
    }

    [Fact]
    public void Job46_DrumIgnoresAStabFromTheWrongSideButItsHitboxLaunchesAtOnce()
    {
        Play();
        // At −90° the drum faces the other way, and DontRepositionPlayer skips the pull.
        BumperDrum drum = Drum(-90f, E_GDTest.DontRepositionPlayer);
        List<string> log = Log(drum, "OnStabbedEvent");
        drum.gameObject.SetActive(true);
        Engine.Step();
        Stab();
        // A stab from the wrong side logs nothing even after 0.5 s.
        Seconds(0.5f);
        Assert.Empty(log);
        // ActivateDrum raises OnStabbedEvent at once, without waiting, and within 0.3 s the player
        // has been launched past x −2.
        drum.ActivateDrum();
        Assert.Equal(new[] { "OnStabbedEvent" }, log);
        Seconds(0.3f);
        Assert.True(S.Player.transform.position.x < -2f);
        NoErrors();
    }
}
