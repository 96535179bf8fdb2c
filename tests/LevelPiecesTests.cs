// Jobs 47-59: the level pieces in the first scene's room (organ, zipline, elevator, thruster,
// pendulums, valves, doors, fake block, falling bells, NPCs, signs), then the support code.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using com.brirorex.spear;
using FMODUnity;
using nAudio;
using UnityEngine;
using UnityEngine.Events;
using Xunit;
using static Inspector;
using Action = RewiredConsts.Action;
using Files = Switch.IOFile.Files;

/// <summary>
/// Builds level pieces by hand in the room of the scene that FirstScene.Build makes. It drives them
/// with simulated frames and input, then checks positions, animator states, FMOD event state and
/// rumble. Each test ends with NoErrors, so a logged exception or error fails it even when every
/// other assertion passes.
/// </summary>
public class LevelPiecesTests : GameTest
{
    /// <summary>
    /// Set only by Scene, so a test must call Scene before it uses S or any helper that reads it
    /// (Bricks, PlayerAt, Teleport, Sound, Pool, Npc). The file and grid tests at the end never
    /// call it.
    /// </summary>
    FirstScene S;

    /// <summary>
    /// Seconds(4f) runs ceil(4 × 60) = 240 frames, so the scene settles with its menu screen open.
    /// With play set, it closes that screen, starts the game and runs ceil(1.5 × 60) = 90 more
    /// frames. Tests passing true get a controllable player; the others stay in the menu, which the
    /// sound tests rely on.
    /// </summary>
    void Scene(bool play = false)
    {
        S = FirstScene.Build();
        Seconds(4f);
        if (!play) return;
        S.UIManager.CloseScreen();
        S.GameManager.StartGame();
        Seconds(1.5f);
    }

    Transform Bricks => S.Room.ContainerLDBricks;
    Vector3 PlayerAt => S.Player.transform.position;
    static AnimationCurve Linear => AnimationCurve.Linear(0f, 0f, 1f, 1f);
    /// <summary>
    /// The level read back for vibration channel 0; the tests only check that it is above zero.
    /// </summary>
    static float Rumble => FirstScene.Input.VibrationLevel(0);
    /// <summary>
    /// Half-second vibration asset. Spring gives a 0.3 s shake whose curve is the straight 0-to-1
    /// line from Linear.
    /// </summary>
    static VibrationData Vibration() => Asset<VibrationData>().Set("_duration", 0.5f);
    static SpringShakeData Spring() => Asset<SpringShakeData>().Set("_duration", 0.3f).Set("_springCurve", Linear);

    /// <summary>
    /// The piece is made under the room's bricks container at (x, y); each test activates it only
    /// after configuring it.
    /// </summary>
    GameObject Piece(string name, float x, float y, params System.Type[] types) => Make(name, Bricks, types).At(x, y);
    /// <summary>
    /// A marker transform at (x, y) under the parent, activated at once; used for start, end,
    /// anchor and patrol points.
    /// </summary>
    static Transform Point(Transform parent, float x, float y) => Make("Point", parent).At(x, y).Active().transform;
    /// <summary>
    /// Moves the player through its character controller rather than by writing its transform.
    /// </summary>
    void Teleport(float x, float y) => S.Player.m_characterController2D.Teleport(new Vector2(x, y));
    /// <summary>
    /// Teleports to height 1 and runs two frames. Only one frame in six lacks a physics step, so
    /// two consecutive frames always include one, and the player's trigger enter and exit at the
    /// new spot have run before the test checks.
    /// </summary>
    void Walk(float x) { Teleport(x, 1f); Engine.Step(2); }

    /// <summary>
    /// Fetches the BoxCollider2D twice to set its size and trigger flag, then returns the same
    /// object for chaining. Solid platforms and the crate pass trigger false.
    /// </summary>
    static GameObject Box(GameObject go, float w, float h, bool trigger = true)
    {
        go.GetComponent<BoxCollider2D>().size = new Vector2(w, h);
        go.GetComponent<BoxCollider2D>().isTrigger = trigger;
        return go;
    }

    // A sound of the scene's bank, loaded as the AudioManager loads its banks at start.
    SoundObject Sound(string name, params string[] parameters)
    {
        SoundObject sound = S.Sound(name, parameters);
        // Loading here lets an emitter built from this sound start playing on the frame it is
        // activated.
        sound.Load();
        return sound;
    }

    /// <summary>
    /// Shortcut for the plain emitter type.
    /// </summary>
    SoundObjectEmitter Emitter(Transform parent, string sound, params string[] parameters) => Emitter<SoundObjectEmitter>(parent, sound, parameters);

    /// <summary>
    /// Creates the emitter as a child named after its event path and gives it a loaded sound with
    /// the listed parameter names. The emitter is activated only after soundObject is assigned, so
    /// code it runs on activation already finds the sound.
    /// </summary>
    T Emitter<T>(Transform parent, string sound, params string[] parameters) where T : SoundObjectEmitter
    {
        T e = Make<T>(sound, parent);
        e.soundObject = Sound(sound, parameters);
        e.gameObject.SetActive(true);
        return e;
    }

    /// <summary>
    /// The newest FMOD instance for the path. For example, "LD/Organ" becomes "event:/LD/Organ".
    /// Taking Last keeps an older instance of the same event from being read; it throws if no
    /// instance was created.
    /// </summary>
    static StudioHost.InstanceInfo Fmod(string sound) => StudioHost.Instances.Last(i => i.Path == "event:/" + sound);
    /// <summary>
    /// Asks the host's playing list by path, so the answer does not depend on which instance is
    /// playing.
    /// </summary>
    static bool Playing(string sound) => StudioHost.Playing.Contains("event:/" + sound);

    // The scene's pool with these prefabs added to its PrefabPoolData, as the game's asset lists them.
    void Pool(GameObject prefab)
    {
        // Appends the prefab to the scene's existing pool data with four elements, keeping the
        // prefabs already listed.
        PrefabPoolData data = S.PoolManager.Get<PrefabPoolData>("m_listPrefabPool");
        data.PrefabPool.Add(new PoolElementData().Set("_prefab", prefab).Set("_nbElement", 4));
        // DestroyImmediate removes the old manager inside this call, before the replacement is
        // made and activated. Object.Destroy would leave both alive until the frame ends.
        Object.DestroyImmediate(S.PoolManager.gameObject);
        S.PoolManager = Make<PoolManager>("PoolManager").Set("m_listPrefabPool", data);
        S.PoolManager.gameObject.SetActive(true);
    }

    OrganBarrel Organ(SavedOrganBarrel save)
    {
        // The wagon prefab is a 2 × 3 trigger box carrying a Wagon.
        GameObject wagon = Box(Prefab("Wagon", typeof(BoxCollider2D), typeof(Wagon)), 2f, 3f);
        GameObject go = Piece("Organ", 0f, 1f, typeof(LineRenderer), typeof(OrganBarrel));
        // Start (-2, 0) and end (8, 0) are local to the organ at (0, 1), so wagons run from world
        // (-2, 1) to (8, 1), a 10-unit line. The only pattern sends two wagons one second apart,
        // then waits three seconds. The save passed in is reused by the restore test.
        OrganBarrel organ = go.GetComponent<OrganBarrel>().Set("m_startPoint", Point(go.transform, -2f, 0f)).Set("m_endPoint", Point(go.transform, 8f, 0f))
            .Set("m_lineRenderer", go.GetComponent<LineRenderer>()).Set("m_prefabWagon", wagon.transform).Set("organBarrelData", save)
            .Set("m_patterns", new[] { new PatternBarrelOrgan { numberOfWagons = 2, timeBetweenWagons = 1f, timeBeforeNextPattern = 3f } });
        organ.soundObjectEmitter = Emitter(go.transform, "LD/Organ");
        go.SetActive(true);
        return organ;
    }

    /// <summary>
    /// World positions of the organ's current wagons, in child order.
    /// </summary>
    static Vector3[] Wagons(OrganBarrel organ) => organ.GetComponentsInChildren<Wagon>().Select(w => w.transform.position).ToArray();

    [Fact]
    public void Job47_OrganWagonsRunFromStartToEndCarryingThePlayer()
    {
        Scene();
        OrganBarrel organ = Organ(Asset<SavedOrganBarrel>());
        // The sound component shares the organ's emitter and is given the same start and end
        // points as the wagons.
        BarelOrganSound sound = organ.gameObject.AddComponent<BarelOrganSound>();
        sound.soundObjectEmitter = organ.soundObjectEmitter;
        sound.startPoint = organ.Get<Transform>("m_startPoint");
        sound.endPoint = organ.Get<Transform>("m_endPoint");
        // One frame after setup, exactly one wagon is expected, standing at the start point.
        Engine.Step();
        Assert.Equal(new Vector3(-2f, 1f), Wagons(organ).Single());
        // At 1.2 s the second wagon has spawned at the 1 s mark. The player, carried by a wagon,
        // is expected midway along the 10-unit run.
        Seconds(1.2f);
        Assert.Equal(2, Wagons(organ).Length);
        Assert.InRange(PlayerAt.x, 4f, 6f);
        // At 2.2 s only one wagon is left, and the player has been carried all the way to x 8.
        Seconds(1f);
        Assert.Single(Wagons(organ));
        Assert.Equal(8f, PlayerAt.x, 3);
        // With the player at x 12, past the line's end, the organ sound's position is expected at
        // the end point (8, 1), not at the player.
        Teleport(12f, 1f);
        Engine.Step();
        Assert.True(Playing("LD/Organ"));
        Assert.Equal(new Vector3(8f, 1f), Fmod("LD/Organ").Position);
        NoErrors();
    }

    [Fact]
    public void Job47_PausedOrganHoldsStillUntilTheWaitEndsAndItsSavedStateIsRestored()
    {
        Scene();
        SavedOrganBarrel save = Asset<SavedOrganBarrel>();
        OrganBarrel organ = Organ(save);
        // Starting the emitter first creates an FMOD instance whose pause flag can then be read.
        organ.soundObjectEmitter.Play();
        Seconds(1.5f);
        // Pause and save are taken at 1.5 s, while wagons are on the line; saved keeps those
        // positions to compare against.
        organ.Pause();
        organ.GenerateSavedPosition();
        Vector3[] saved = Wagons(organ);
        // With a one-second wait, the wagons and the paused sound are unchanged at 0.9 s. At 1.2 s
        // the sound is no longer paused and the first wagon has moved past its saved x.
        organ.WaitXSeconds(1f);
        Seconds(0.9f);
        Assert.Equal(saved, Wagons(organ));
        Assert.True(Fmod("LD/Organ").IsPaused);
        Seconds(0.3f);
        Assert.False(Fmod("LD/Organ").IsPaused);
        Assert.True(Wagons(organ)[0].x > saved[0].x);
        // DestroyImmediate takes the first organ and its wagons away at once. The rebuilt organ
        // with the same save is then expected to start from the saved positions.
        Object.DestroyImmediate(organ.gameObject);
        Assert.Equal(saved, Wagons(Organ(save)));
        NoErrors();
    }

    [Fact]
    public void Job47_OrganWaitingBeforeAnyPauseHoldsThenRunsOnAtTheNextPause()
    {
        Scene();
        OrganBarrel organ = Organ(Asset<SavedOrganBarrel>());
        Seconds(0.5f);
        // Waiting at 0.5 s, before any Pause: 0.6 s later, past the 0.5 s wait, the wagons are
        // still held, and they stay held for another 0.5 s.
        organ.WaitXSeconds(0.5f);
        Seconds(0.6f);
        Vector3[] held = Wagons(organ);
        Seconds(0.5f);
        Assert.Equal(held, Wagons(organ));
        // The Pause that follows lets them run again. After 0.7 s there are two wagons, and the
        // furthest is past where the first was held.
        organ.Pause();
        Seconds(0.7f);
        Assert.Equal(2, Wagons(organ).Length);
        Assert.True(Wagons(organ).Max(w => w.x) > held[0].x);
        NoErrors();
    }

    Zipline Zipline()
    {
        // The sparks prefab is pooled under the name the zipline is expected to look up.
        Pool(Prefab(E_PoolObjectName.SparksZiplineVFX.ToString(), typeof(ParticleSystem)));
        GameObject go = Piece("Zipline", 0f, 0f, typeof(LineRenderer), typeof(Zipline));
        // The line runs from (0, 4) to (10, 4) with its anchor at the start. The Plane child is a
        // box collider made active at once, and the emitter exposes the On and Progress
        // parameters.
        Zipline zip = go.GetComponent<Zipline>().Set("m_startPoint", Point(go.transform, 0f, 4f)).Set("m_endPoint", Point(go.transform, 10f, 4f))
            .Set("m_anchor", Point(go.transform, 0f, 4f)).Set("m_plane", Make("Plane", go.transform, typeof(BoxCollider2D)).Active().transform)
            .Set("m_lineRenderer", go.GetComponent<LineRenderer>()).Set("m_vibrationData", Vibration())
            .Set("soundObjectEmitter", Emitter(go.transform, "LD/Zipline", "On", "Progress"));
        go.SetActive(true);
        // One frame passes after activation before the player is placed, so the zipline has had a
        // frame of its own.
        Engine.Step();
        // Just below the line at x 2. The player enters by calling OnZiplineEnter directly, not
        // through a collider.
        Teleport(2f, 3.5f);
        zip.OnZiplineEnter();
        return zip;
    }

    [Fact]
    public void Job48_ZiplineCarriesThePlayerToItsEnd()
    {
        Scene(true);
        Zipline zip = Zipline();
        // Entering is expected to lift the player onto the line at y 4, parent it to the anchor
        // and set On to 1.
        Assert.Equal(new Vector3(2f, 4f), PlayerAt);
        Assert.Same(zip.Get<Transform>("m_anchor"), S.Player.transform.parent);
        Assert.Equal(1f, Fmod("LD/Zipline").Parameters["On"]);
        // At 0.5 s Progress is expected near the middle and the rumble on. By 1.5 s the player is
        // at the far end, (10, 4).
        Seconds(0.5f);
        Assert.InRange(Fmod("LD/Zipline").Parameters["Progress"], 0.3f, 0.7f);
        Assert.True(Rumble > 0f);
        Seconds(1f);
        Assert.Equal(new Vector3(10f, 4f), PlayerAt);
        // Exiting unparents the player and sets On back to 0.
        zip.OnZiplineExit();
        Assert.Null(S.Player.transform.parent);
        Assert.Equal(0f, Fmod("LD/Zipline").Parameters["On"]);
        NoErrors();
    }

    [Fact]
    public void Job48_JumpingOffTheZiplineReleasesThePlayer()
    {
        Scene(true);
        Zipline();
        Seconds(0.3f);
        // Jump is held, not pressed, for 0.1 s (6 frames), so it is down on frames that run a
        // physics step. The player is released and rises above 4.5, half a unit over the line.
        FirstScene.Input.SetButton(Action.Jump, true);
        Seconds(0.1f);
        Assert.Null(S.Player.transform.parent);
        Assert.Equal(0f, Fmod("LD/Zipline").Parameters["On"]);
        Assert.True(PlayerAt.y > 4.5f);
        NoErrors();
    }

    // Two doors and two side walls, the exit ones second; the doors' sorting layer follows their state.
    [Fact]
    public void Job49_ElevatorLiftsThePlayerBehindClosedDoors()
    {
        Scene(true);
        GameObject go = Piece("Elevator", 20f, 0f, typeof(LineRenderer), typeof(Elevator));
        // A solid 4 × 0.5 ground-layer platform at local y 0.25, so its top is at y 0.5 at rest
        // and at 5.5 when it reaches 5.25.
        GameObject platform = Box(Make("Platform", go.transform, typeof(BoxCollider2D)).At(0f, 0.25f), 4f, 0.5f, false);
        platform.layer = FirstScene.GroundLayer;
        // Two faders on the platform, one up and one down, both disabled until the elevator starts
        // one. Only the up fader's end event calls OnEndPattern.
        PositionFader up = platform.AddComponent<PositionFader>().Set("m_endPosition", new Vector3(0f, 5.25f)).Set("m_curve", Linear);
        PositionFader down = platform.AddComponent<PositionFader>().Set("m_endPosition", new Vector3(0f, 0.25f)).Set("m_curve", Linear);
        up.enabled = down.enabled = false;
        platform.SetActive(true);
        var sides = new List<GameObject>();
        var doors = new List<Animator>();
        // Each pass adds a side wall and a door. The door's animator has Closed and Open states,
        // both reached by the OpenDoor trigger, and each state carries a behaviour that sets the
        // door's sorting layer: Floor for closed, GateAndGround for open.
        for (int i = 0; i < 2; i++)
        {
            sides.Add(Make("Side", go.transform, typeof(BoxCollider2D)).Active());
            doors.Add(Make("Door", go.transform, typeof(SpriteRenderer), typeof(Animator)).Active().GetComponent<Animator>());
            foreach (bool open in new[] { false, true })
            {
                string state = open ? "Open" : "Closed";
                doors[i].AddState(state);
                doors[i].AddTransition(null, "OpenDoor", state, open);
                doors[i].AddBehaviour(state, Asset<ElevatorDoor>().Set("m_sortingLayer", open ? ElevatorDoor.E_SortingLayerName.GateAndGround : ElevatorDoor.E_SortingLayerName.Floor));
            }
        }
        Elevator elevator = go.GetComponent<Elevator>().Set("m_startPointRope", Point(go.transform, 0f, 10f)).Set("m_endPointRope", platform.transform)
            .Set("m_lineRenderer", go.GetComponent<LineRenderer>()).Set("m_platform", platform.transform).Set("m_collisionSides", sides)
            .Set("m_doorsAnimator", doors).Set("positionFaderDownToTop", up).Set("positionFaderTopToDown", down).Set("positionUp", new Vector3(0f, 5.25f));
        up.Get<UnityEvent>("OnEndMovement").AddPersistentListener(elevator.OnEndPattern);
        go.SetActive(true);
        // The player starts 1 unit above the platform's top (0.5 + 1 = 1.5), the same gap checked
        // at the top.
        Teleport(20f, 1.5f);
        Seconds(0.2f);
        // Called before the player has entered, MoveElevator is only expected to open the entrance
        // door.
        elevator.MoveElevator();
        Engine.Step();
        Assert.Equal("Open", doors[0].CurrentState);
        // After entering, MoveElevator starts the lift. Both walls go up, a cinematic begins, and
        // the exit door takes the Floor layer. The held right input does not move the player off x
        // 20.
        elevator.OnEnterElevator();
        elevator.MoveElevator();
        FirstScene.Input.SetAxis(Action.MoveHorizontal, 1f);
        Seconds(0.2f);
        Assert.True(sides.All(side => side.activeSelf) && S.GameManager.isInCinematic);
        Assert.Equal("Floor", doors[1].GetComponent<SpriteRenderer>().sortingLayerName);
        Assert.Equal(20f, PlayerAt.x);
        // At 1.1 s the platform is at 5.25. The rope's line end is at (20, 5.25) and the player
        // stands at 5.5 + 1 = 6.5. The exit wall is off, the cinematic is over and the exit door
        // is on GateAndGround.
        Seconds(0.9f);
        Assert.Equal(new Vector3(20f, 5.25f), go.GetComponent<LineRenderer>().GetPosition(1));
        Assert.Equal(6.5f, PlayerAt.y, 3);
        Assert.False(sides[1].activeSelf || S.GameManager.isInCinematic);
        Assert.Equal("GateAndGround", doors[1].GetComponent<SpriteRenderer>().sortingLayerName);
        // Once released, the still-held right input walks the player off past x 20.
        Seconds(0.2f);
        Assert.True(PlayerAt.x > 20f);
        NoErrors();
    }

    [Fact]
    public void Job50_AirThrusterBlowsThePlayerUpWithItsSound()
    {
        Scene(true);
        // The player's blown sound is loaded here and given to the player.
        S.Player.player_Blown = Sound("Player/Blown");
        // The trigger at (4, 3), 2 by 6, covers x 3 to 5 and y 0 to 6. Its sound child has the
        // same box at the same spot.
        GameObject thruster = Box(Piece("AirThruster", 4f, 3f, typeof(BoxCollider2D), typeof(AirThruster)), 2f, 6f);
        thruster.GetComponent<AirThruster>().Set("m_propelStrength", 2f).Set("m_maxStrength", 30f);
        Box(Make("Sound", thruster.transform, typeof(BoxCollider2D), typeof(AirThrusterSound)), 2f, 6f).SetActive(true);
        thruster.SetActive(true);
        Engine.Step();
        // At (4, 1) the player is inside the column; 0.2 s later it is expected above y 3, with
        // the blown sound and the AirThrusterBlast flag on.
        Teleport(4f, 1f);
        Seconds(0.2f);
        Animator animator = S.Player.GetComponentInChildren<Animator>();
        Assert.True(PlayerAt.y > 3f && Playing("Player/Blown") && animator.GetBool("AirThrusterBlast"));
        // Walking out to x -4 is expected to clear both the sound and the flag.
        Walk(-4f);
        Assert.False(Playing("Player/Blown") || animator.GetBool("AirThrusterBlast"));
        NoErrors();
    }

    // The platform has a PlatformCatcher; the music's marker plays the hanging sound.
    [Fact]
    public void Job51_PendulumCarriesThePlayerAndPlaysItsHangingSoundOnTheMarker()
    {
        Scene(true);
        SoundObject music = Sound("Music/Level");
        // The music is listed with the audio manager's marker and is also given to the pendulum as
        // its Music.
        S.AudioManager.marker.m_soundObjectMarkers.Add(new Marker.SoundObjectMarker { m_soundObject = music });
        GameObject pendulum = Piece("Pendulum", 6f, 7f, typeof(Pendulum));
        // Local (3, -4) under the pendulum at (6, 7) puts the platform at world (9, 3). It is a
        // kinematic, solid 3 × 0.5 box with its top at 3.25, and the player is placed 1 above
        // that, at 4.25.
        GameObject platform = Make("Platform", pendulum.transform, typeof(Rigidbody2D), typeof(BoxCollider2D), typeof(PlatformCatcher)).At(3f, -4f);
        platform.layer = FirstScene.GroundLayer;
        platform.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
        Box(platform, 3f, 0.5f, false).SetActive(true);
        Emitter(pendulum.transform, "LD/Hanging", "Progress");
        pendulum.GetComponent<Pendulum>().Set("m_platform", platform.GetComponent<Rigidbody2D>()).Music = music;
        pendulum.SetActive(true);
        Teleport(9f, 4.25f);
        // After 1 s the platform has swung into x 5 to 7.5, and the player rides it 1.25 above its
        // centre (0.25 half-height + 1).
        Seconds(1f);
        Assert.InRange(platform.transform.position.x, 5f, 7.5f);
        Assert.Equal(platform.transform.position + new Vector3(0f, 1.25f), PlayerAt);
        Assert.InRange(Fmod("LD/Hanging").Parameters["Progress"], 0.3f, 0.8f);
        music.Play(null);
        // A marker with another name leaves the hanging sound silent; only BrikLDToPlay starts it.
        StudioHost.RaiseMarker(music.EventInstance, "Other", 0);
        Assert.False(Playing("LD/Hanging"));
        StudioHost.RaiseMarker(music.EventInstance, "BrikLDToPlay", 0);
        Assert.True(Playing("LD/Hanging"));
        NoErrors();
    }

    // A pendulum gone with its level no longer answers the music's marker.
    [Fact]
    public void Job51_ADestroyedPendulumNoLongerPlaysOnTheMarker()
    {
        Scene(true);
        SoundObject music = Sound("Music/Level");
        S.AudioManager.marker.m_soundObjectMarkers.Add(new Marker.SoundObjectMarker { m_soundObject = music });
        // The emitter sits under the bricks, not under the pendulum, so it outlives the pendulum
        // and its playing state can still be read.
        SoundObjectEmitter hanging = Emitter(Bricks, "LD/Hanging", "Progress");
        GameObject pendulum = Piece("Pendulum", 6f, 7f, typeof(Pendulum));
        GameObject platform = Make("Platform", pendulum.transform, typeof(Rigidbody2D)).At(3f, -4f).Active();
        pendulum.GetComponent<Pendulum>().Set("m_platform", platform.GetComponent<Rigidbody2D>()).Set("pendulumHangingEmiiter", hanging).Music = music;
        pendulum.SetActive(true);
        Engine.Step();
        // Object.Destroy takes effect at the end of the frame, so a step runs before the marker is
        // raised.
        Object.Destroy(pendulum);
        Engine.Step();
        music.Play(null);
        StudioHost.RaiseMarker(music.EventInstance, "BrikLDToPlay", 0);
        Assert.False(Playing("LD/Hanging"));
        NoErrors();
    }

    [Fact]
    public void Job51_BellAndChimeSoundsFollowTheirSwing()
    {
        Scene();
        GameObject go = Piece("Bell", 4f, 8f, typeof(Bell));
        int mid = 0, end = 0;
        // The counters tally the bell's mid-swing and end-of-swing events while it runs.
        Bell bell = go.GetComponent<Bell>().Set("m_speedPendulum", 4f).Set("m_targetAngle", 20f).Set("m_step", 5f).Set("m_currentVibration", Vibration());
        bell.Get<UnityEvent>("OnMidMovement").AddListener(() => mid++);
        bell.Get<UnityEvent>("OnEndMovement").AddListener(() => end++);
        GameObject chime = Piece("Chime", 6f, 8f, typeof(Rigidbody2D), typeof(ChimeDynamicSound));
        // With gravity off, the chime only turns under the torque.
        chime.GetComponent<Rigidbody2D>().gravityScale = 0f;
        Emitter(chime.transform, "LD/Chime", "Accel", "Sign");
        go.SetActive(true);
        chime.SetActive(true);
        Engine.Step();
        // On the frame after the torque, the chime sound is expected playing with Sign 2 and
        // positive Accel. One frame later Sign is 1.
        chime.GetComponent<Rigidbody2D>().AddTorque(2f);
        Engine.Step();
        Assert.True(Playing("LD/Chime") && Fmod("LD/Chime").Parameters["Sign"] == 2f && Fmod("LD/Chime").Parameters["Accel"] > 0f);
        Engine.Step();
        Assert.Equal(1f, Fmod("LD/Chime").Parameters["Sign"]);
        // Starting at 40°, the bell runs 150 frames (2.5 s). DeltaAngle maps the 0–360 Euler z
        // into -180 to 180, so 340° counts as 20°. The widest swing is expected between 25° and
        // 40°, with at least 3 mid events, 2 end events and some rumble.
        bell.Angle = 40f;
        float widest = 0f, rumble = 0f;
        for (int i = 0; i < 150; i++)
        {
            Engine.Step();
            widest = Mathf.Max(widest, Mathf.Abs(Mathf.DeltaAngle(0f, go.transform.eulerAngles.z)));
            rumble = Mathf.Max(rumble, Rumble);
        }
        Assert.InRange(widest, 25f, 40f);
        Assert.True(mid >= 3 && end >= 2 && rumble > 0f);
        NoErrors();
    }

    // The bell pendulum is a visual pendulum; the rope bridge chains its links with hinges.
    [Fact]
    public void Job51_BellPendulumAndRopeBridgeSwingWithTheirRopesMutedInTheMenu()
    {
        // Without play the main menu stays open, which the muting below depends on.
        Scene();
        GameObject go = Piece("BellPendulum", 2f, 8f, typeof(LineRenderer), typeof(BellPendulum));
        Transform end = Point(go.transform, 0f, -3f);
        BellPendulum bell = go.GetComponent<BellPendulum>().Set("m_lineRenderer", go.GetComponent<LineRenderer>()).Set("m_endPointRope", end)
            .Set("m_Length", 3f).Set("m_Angle", 30f);
        // Audio is on, and the pause music is listed among the bell's menu sounds.
        bell.Audio = true;
        bell.menusSoundObjects.Add(S.PauseMusic);
        bell.SpacialSoundObjectEmitter = Emitter<SpacialSoundObjectEmitter>(go.transform, "LD/BellPendulum", "Accel");
        GameObject bridge = Piece("RopeBridge", 6f, 6f, typeof(LineRenderer), typeof(RopeBridge));
        Rigidbody2D left = Make("Left", bridge.transform, typeof(Rigidbody2D)).Active().GetComponent<Rigidbody2D>();
        HingeJoint2D right = Make("Right", bridge.transform, typeof(Rigidbody2D), typeof(HingeJoint2D)).At(4f, 0f).Active().GetComponent<HingeJoint2D>();
        // Both hooks are kinematic; the right one is 4 units to the right of the left.
        left.bodyType = right.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
        // Four links are expected. The first is hinged to the left hook, the right hook is hinged
        // to the last link (index 3), and line renderer point 2 sits on link 2.
        RopeBridge rope = bridge.GetComponent<RopeBridge>().Set("m_numberLinks", 4).Set("m_hookLeft", left).Set("m_hingeJoinHookRight", right)
            .Set("m_linkPrefab", Prefab("Link", typeof(Rigidbody2D), typeof(HingeJoint2D)));
        go.SetActive(true);
        bridge.SetActive(true);
        Seconds(0.5f);
        // While the menu is open the bell swings but its sound is not playing.
        Assert.False(Playing("LD/BellPendulum"));
        Assert.NotEqual(Quaternion.identity, go.transform.rotation);
        Assert.Equal(end.position, go.GetComponent<LineRenderer>().GetPosition(1));
        Assert.Same(left, rope.m_Positions[0].GetComponent<HingeJoint2D>().connectedBody);
        Assert.Same(rope.m_Positions[3].GetComponent<Rigidbody2D>(), right.connectedBody);
        Assert.Equal(rope.m_Positions[2].position, bridge.GetComponent<LineRenderer>().GetPosition(2));
        // Closing the menu and running two frames starts the sound with positive Accel. Pressing
        // StartUI stops it and Cancel brings it back.
        S.UIManager.CloseScreen();
        Engine.Step(2);
        Assert.True(Playing("LD/BellPendulum") && Fmod("LD/BellPendulum").Parameters["Accel"] > 0f);
        Press(Action.StartUI);
        Assert.False(Playing("LD/BellPendulum"));
        Press(Action.Cancel);
        Assert.True(Playing("LD/BellPendulum"));
        NoErrors();
    }

    [Fact]
    public void Job52_TrumpetValvesRiseOneAfterAnother()
    {
        Scene();
        GameObject go = Piece("TrumpetValves", 0f, 0f, typeof(TrumpetValve));
        Transform first = Point(go.transform, 0f, 0f), second = Point(go.transform, 2f, 0f);
        // The first valve rises at speed 1 and the second at 0.5. Both stop at y 2 with a 0.5 s
        // delay between valves.
        TrumpetValve valves = go.GetComponent<TrumpetValve>().Set("m_trumpetsValvesSettings", new[]
        {
            new TrumpetValveSettings { m_trumpetValve = first.gameObject, m_speedElevation = 1f, delayBetweenTrumpets = 0.5f, posYEnd = 2f },
            new TrumpetValveSettings { m_trumpetValve = second.gameObject, m_speedElevation = 0.5f, delayBetweenTrumpets = 0.5f, posYEnd = 2f },
        });
        go.SetActive(true);
        // At 0.25 s the first valve is near 0.5 and the second has not moved. At 0.75 s and 1.25 s
        // the second is expected in the stated ranges.
        Seconds(0.25f);
        Assert.InRange(first.localPosition.y, 0.4f, 0.6f);
        Assert.Equal(0f, second.localPosition.y);
        Seconds(0.5f);
        Assert.InRange(second.localPosition.y, 0.2f, 0.3f);
        Seconds(0.5f);
        Assert.InRange(second.localPosition.y, 0.7f, 0.8f);
        // SetAtEndTrumpetValves places the valves at posYEnd, 2. ResetValves returns them to 0 and
        // disables the component.
        valves.SetAtEndTrumpetValves();
        Assert.Equal(2f, second.localPosition.y);
        valves.ResetValves();
        Assert.Equal(0f, first.localPosition.y);
        Assert.False(valves.enabled);
        NoErrors();
    }

    [Fact]
    public void Job53_DoorShakesThenSlidesClosedAndShakesTheCamera()
    {
        Scene();
        GameObject go = Piece("Door", 5f, 6f, typeof(Door));
        // The door slides from (5, 6) to (5, 2) along a straight curve. It has a 0.5 s 3D shake,
        // then a camera spring shake and a vibration.
        Door door = go.GetComponent<Door>().Set("m_endPosition", new Vector3(5f, 2f)).Set("m_curve", Linear)
            .Set("soundObjectEmitter", Emitter(go.transform, "LD/Door")).Set("m_shake3DShakeDoor", Asset<Shake3DData>().Set("_duration", 0.5f))
            .Set("m_springShakeDataCameraEndMovement", Spring()).Set("m_vibrationData", Vibration());
        go.SetActive(true);
        // With precision 0, xunit rounds both values to whole numbers. At 0.3 s y must therefore
        // lie in [5.5, 6.5), still at the top, while the sound and the 3D shake are on.
        Seconds(0.3f);
        Assert.True(Playing("LD/Door") && S.EffectManager.ShakeManager.m_shake3D.enabled);
        Assert.Equal(6f, go.transform.localPosition.y, 0);
        // At 1.7 s the door is at its end position and disabled, with the camera spring shake on
        // and rumble above zero.
        Seconds(1.4f);
        Assert.Equal(new Vector3(5f, 2f), go.transform.localPosition);
        Assert.False(door.enabled);
        Assert.True(S.EffectManager.ShakeManager.m_springShake.enabled && Rumble > 0f);
        NoErrors();
    }

    [Fact]
    public void Job53_HouseShakesThenSinksAndTiltsWithItsBuildingNumber()
    {
        Scene();
        GameObject go = Piece("House", 5f, 6f, typeof(RockDaHouse));
        RockDaHouse house = go.GetComponent<RockDaHouse>().Set("m_endPosition", new Vector3(5f, 2f)).Set("m_curve", Linear).Set("m_angle", 10f)
            .Set("soundObjectEmitter", Emitter(go.transform, "LD/House", "Building")).Set("m_springShakeDataObject", Spring())
            .Set("m_springShakeDataCameraEndMovement", Spring()).Set("m_vibrationData", Vibration())
            .Set("parameter", Asset<SoundGlobalParameter>().Set("m_parameterName", "Building").Set("m_maxValue", 5f));
        // A buildingNumber of 3, under the parameter's maximum of 5, is expected both on the
        // event's Building parameter and as the Building global parameter.
        house.buildingNumber = 3f;
        go.SetActive(true);
        Engine.Step();
        Assert.True(Playing("LD/House"));
        Assert.Equal(3f, Fmod("LD/House").Parameters["Building"]);
        Assert.Equal(3f, StudioHost.GlobalParameter("Building"));
        // After 1.5 s the house has sunk to (5, 2), is tilted 10° and is disabled.
        Seconds(1.5f);
        Assert.Equal(new Vector3(5f, 2f), go.transform.localPosition);
        Assert.Equal(10f, go.transform.eulerAngles.z, 2);
        Assert.False(house.enabled);
        NoErrors();
    }

    [Fact]
    public void Job53_CurtainMovesToItsPhaseTurningItsCogs()
    {
        Scene();
        GameObject go = Piece("Curtain", 0f, 10f, typeof(Cloth), typeof(Curtain));
        // Set before the curtain starts, and expected unchanged after the release teleport.
        go.GetComponent<Cloth>().externalAcceleration = Vector3.right;
        RotatingCogs cog = Make<RotatingCogs>("Cog", go.transform);
        cog.gameObject.SetActive(true);
        // Phase 1 ends at the point at y 4, and the release point is at y 6. The curtain starts at
        // y 10 and moves at speed 1.
        Curtain curtain = go.GetComponent<Curtain>().Set("m_cloth", go.GetComponent<Cloth>()).Set("m_endPosPhase1", Point(Bricks, 0f, 4f))
            .Set("m_endPosReleasePhase1", Point(Bricks, 0f, 6f)).Set("m_speedPhase1", 1f).Set("m_curveElevation", Linear).Set("cogs", new[] { cog });
        go.SetActive(true);
        Engine.Step();
        // The cog stays off until the raiser is started.
        Assert.False(cog.enabled);
        curtain.SetActionCurtainRaiser();
        // At 0.5 s the curtain is between y 6.5 and 7.5, and the cog is on with direction HORAIRE.
        // At 1.1 s it is at 4 and the cog is off again.
        Seconds(0.5f);
        Assert.InRange(go.transform.position.y, 6.5f, 7.5f);
        Assert.True(cog.enabled && cog.m_sens == Direction.HORAIRE);
        Seconds(0.6f);
        Assert.Equal(4f, go.transform.position.y);
        Assert.False(cog.enabled);
        // TeleportePhase1Release moves the curtain straight to the release height, 6.
        curtain.TeleportePhase1Release();
        Assert.Equal(6f, go.transform.position.y);
        Assert.Equal(Vector3.right, go.GetComponent<Cloth>().externalAcceleration);
        NoErrors();
    }

    [Fact]
    public void Job54_FakeBlockIsRevealedWhenThePlayerTouchesIt()
    {
        Scene(true);
        // A 2 × 2 trigger at (8, 1). The detector child has a 10 × 4 trigger box.
        GameObject bloc = Box(Piece("FakeBloc", 8f, 1f, typeof(BoxCollider2D), typeof(SpriteRenderer), typeof(FakeBloc)), 2f, 2f);
        GameObject zone = Box(Make("Detector", bloc.transform, typeof(BoxCollider2D), typeof(FakeBlockPlayerDetector)), 10f, 4f);
        FakeBlockPlayerDetector detector = zone.GetComponent<FakeBlockPlayerDetector>();
        detector.soundObjectEmitter = Emitter(zone.transform, "LD/FakeBloc");
        // A persistent listener plays the detector's sound when it detects the player.
        detector.Get<UnityEvent>("m_OnDetectPlayer").AddPersistentListener(() => detector.soundObjectEmitter.Play());
        int revealed = 0;
        bloc.GetComponent<FakeBloc>().Set("m_detector", detector).Set("m_duration", 0.5f).Get<UnityEvent>("OnRevealObject").AddListener(() => revealed++);
        zone.SetActive(true);
        bloc.SetActive(true);
        // Walking into the zone at x 4 starts the sound, and walking out to -5 stops it. Coming
        // back to 4 and then onto the block at 8 leaves it silent, and the block is revealed
        // exactly once.
        Walk(4f);
        Assert.True(Playing("LD/FakeBloc"));
        Walk(-5f);
        Assert.False(Playing("LD/FakeBloc"));
        Walk(4f);
        Walk(8f);
        Assert.False(Playing("LD/FakeBloc"));
        Assert.Equal(1, revealed);
        // After 0.6 s, longer than the 0.5 s duration, the block's sprite alpha is 0.
        Seconds(0.6f);
        Assert.Equal(0f, bloc.GetComponent<SpriteRenderer>().color.a);
        NoErrors();
    }

    [Fact]
    public void Job55_SpawnerDropsPooledBellsByPattern()
    {
        Scene();
        Pool(Prefab(E_PoolObjectName.FallingGrelots.ToString(), typeof(SpriteRenderer), typeof(FallingGrelots)));
        GameObject go = Piece("Spawner", 5f, 8f, typeof(SpawnerFallObject));
        // The first pattern drops two red bells on the Fog layer after 0.5 s. The second drops one
        // blue bell on the Player layer, with 1 s between patterns. Both fall at 10 units per
        // second on each axis.
        SpawnerFallObject spawner = go.GetComponent<SpawnerFallObject>().Set("m_patterns", new[]
        {
            new PatternFallObject { m_numToSpawn = 2, m_speed = Vector2.one * 10f, m_timeBeforeSpawn = 0.5f, m_sortingLayer = E_SortingLayerName.Fog, m_color = Color.red },
            new PatternFallObject { m_numToSpawn = 1, m_speed = Vector2.one * 10f, m_timeBetweenPattern = 1f, m_sortingLayer = E_SortingLayerName.Player, m_color = Color.blue },
        });
        spawner.roomContainer = S.Room;
        go.SetActive(true);
        Engine.Step();
        // SetModeSpawn is expected to spawn the first bell at once; Single throws unless exactly
        // one exists.
        spawner.SetModeSpawn();
        SpriteRenderer first = Object.FindObjectsOfType<FallingGrelots>().Single().GetComponent<SpriteRenderer>();
        Assert.True(first.color == Color.red && first.sortingLayerName == "Fog");
        // At 0.55 s the second bell exists, and the first, starting from y 8, has fallen below 3.
        Seconds(0.55f);
        Assert.Equal(2, Object.FindObjectsOfType<FallingGrelots>().Length);
        Assert.True(first.transform.position.y < 3f);
        // 1 s later the first bell is inactive, and a blue renderer on the Player layer is
        // present.
        Seconds(1f);
        Assert.False(first.gameObject.activeSelf);
        Assert.Contains(Object.FindObjectsOfType<SpriteRenderer>(), r => r.sortingLayerName == "Player" && r.color == Color.blue);
        NoErrors();
    }

    GameObject Npc(string name, float x, TypeNPC type, params System.Type[] types)
    {
        // Every NPC gets a SpriteRenderer, an Animator and an NPCAnimated at height 1, plus the
        // extra types given, with its type and animator set.
        GameObject npc = Piece(name, x, 1f, new[] { typeof(SpriteRenderer), typeof(Animator), typeof(NPCAnimated) }.Concat(types).ToArray());
        npc.GetComponent<NPCAnimated>().Set("m_typeNPC", type).Set("m_animator", npc.GetComponent<Animator>());
        return npc;
    }

    [Fact]
    public void Job56_NPCRunsToThePlayerInItsZoneAndIsResetWithTheLevel()
    {
        Scene(true);
        GameObject npc = Npc("Follower", 12f, TypeNPC.Idle, typeof(NPCFollowPlayer));
        Animator animator = npc.GetComponent<Animator>();
        // The zone, 10 wide at x 8, covers x 3 to 13. The NPC at 12 is inside it, and the player
        // is later placed at 5, also inside.
        GameObject zone = Box(Piece("Zone", 8f, 1f, typeof(BoxCollider2D), typeof(TriggreNPCFollow)), 10f, 4f);
        zone.GetComponent<TriggreNPCFollow>().Set("followers", new[] { npc.GetComponent<NPCFollowPlayer>() });
        npc.SetActive(true);
        zone.SetActive(true);
        Engine.Step();
        Assert.True(animator.GetBool("Idle"));
        // At 0.5 s the NPC is running toward the player, between x 10 and 11.5. By 3 s it has
        // stopped at x 5 to 5.5 and is idle.
        Teleport(5f, 1f);
        Seconds(0.5f);
        Assert.True(animator.GetBool("Run") && !animator.GetBool("Idle"));
        Assert.InRange(npc.transform.position.x, 10f, 11.5f);
        Seconds(2.5f);
        Assert.InRange(npc.transform.position.x, 5f, 5.5f);
        Assert.True(animator.GetBool("Idle") && !animator.GetBool("Run"));
        // The LevelResetter above the room puts the NPC back at its start, x 12.
        S.Room.GetComponentInParent<LevelResetter>().ResetElement();
        Assert.Equal(12f, npc.transform.position.x);
        NoErrors();
    }

    [Fact]
    public void Job56_NPCLooksAtThePlayerInItsZone()
    {
        Scene(true);
        // The NPC's own 10 × 4 trigger covers x 3 to 13. The player at 5 is left of it and not
        // flipped; at 11 it is right and flipped. Reset clears the flip.
        GameObject npc = Box(Npc("Looker", 8f, TypeNPC.Hello, typeof(BoxCollider2D), typeof(NPCLookAtPlayer)), 10f, 4f);
        SpriteRenderer sprite = npc.GetComponent<SpriteRenderer>();
        npc.GetComponent<NPCLookAtPlayer>().Set("m_spriteRenderer", sprite);
        npc.SetActive(true);
        Walk(5f);
        Assert.False(sprite.flipX);
        Walk(11f);
        Assert.True(sprite.flipX);
        npc.GetComponent<NPCLookAtPlayer>().Reset();
        Assert.False(sprite.flipX);
        NoErrors();
    }

    [Fact]
    public void Job56_PatrollingNPCTurnsAtItsEndsUntilTheHubWakesAndItWalksAway()
    {
        Scene();
        GameObject npc = Npc("HubNPC", 4f, TypeNPC.Walk, typeof(NPCPatrol), typeof(NPCHubAwake));
        // The NPC patrols x 2 to 6 at speed 4, starting at 4. It reaches 6 after 0.5 s and faces
        // 180° at 0.55 s. The 4-unit run back takes 1 s, so at 1.6 s it faces 0° again, between x
        // 2 and 3.
        NPCPatrol patrol = npc.GetComponent<NPCPatrol>().Set("m_startPatrol", Point(Bricks, 2f, 0f)).Set("m_endPatrol", Point(Bricks, 6f, 0f)).Set("speed", 4f);
        // NPCHubAwake disables the patrol listed in m_scriptToDesac and runs toward the point at x
        // 12.
        NPCHubAwake hub = npc.GetComponent<NPCHubAwake>().Set("m_endPoint", Point(Bricks, 12f, 1f)).Set("m_speed", 4f).Set("m_animMovement", "Run")
            .Set("m_scriptToDesac", new MonoBehaviour[] { patrol });
        SpriteRenderer sprite = npc.GetComponent<SpriteRenderer>();
        Animator animator = npc.GetComponent<Animator>();
        npc.SetActive(true);
        Seconds(0.55f);
        Assert.Equal(180f, npc.transform.eulerAngles.y, 1);
        Seconds(1.05f);
        Assert.Equal(0f, npc.transform.eulerAngles.y, 1);
        Assert.InRange(npc.transform.position.x, 2f, 3f);
        // Waking is expected to flip the sprite, set Run and disable the patrol at once. 3 s later
        // the NPC has stopped near x 11, with IdleBack set.
        hub.SetModeGoToEndPoint();
        Assert.True(sprite.flipX && animator.GetBool("Run") && !patrol.enabled);
        Seconds(3f);
        Assert.InRange(npc.transform.position.x, 11f, 11.1f);
        Assert.False(sprite.flipX || animator.GetBool("Run"));
        Assert.True(animator.GetBool("IdleBack"));
        NoErrors();
    }

    [Fact]
    public void Job56_CinematicNPCFreezesThePlayerThenRunsAndHopsObstacles()
    {
        Scene(true);
        GameObject npc = Piece("NPC", 10f, 1f, typeof(NPC));
        GameObject mark = Make("Exclamation", npc.transform);
        SpriteRenderer sprite = Make("Sprite", npc.transform, typeof(SpriteRenderer)).Active().GetComponent<SpriteRenderer>();
        // One-second cinematic delay; the exclamation mark starts inactive.
        NPC cinematic = npc.GetComponent<NPC>().Set("m_spriteRenderer", sprite).Set("m_exclamationMark", mark.transform).Set("m_delayCinematic", 1f);
        // A solid 1 × 1 crate at x 12.6 stands in the path of the NPC's run.
        Box(Piece("Crate", 12.6f, 1f, typeof(BoxCollider2D)), 1f, 1f, false).SetActive(true);
        npc.SetActive(true);
        Engine.Step();
        // Holding right, the player is kept at x 0 for 0.5 s, while the mark shows and the sprite
        // is flipped. At 1.6 s the mark is gone and the player has moved past 3. At 3.1 s the NPC
        // is past 13 at y 2, having hopped the crate.
        cinematic.SetModeCinematic();
        FirstScene.Input.SetAxis(Action.MoveHorizontal, 1f);
        Seconds(0.5f);
        Assert.True(mark.activeSelf && sprite.flipX);
        Assert.Equal(0f, PlayerAt.x, 2);
        Seconds(1.1f);
        Assert.False(mark.activeSelf);
        Assert.True(PlayerAt.x > 3f);
        Seconds(1.5f);
        Assert.Equal(2f, npc.transform.position.y);
        Assert.True(npc.transform.position.x > 13f);
        NoErrors();
    }

    [Fact]
    public void Job57_SignBlinksInItsRoomRingsItsBellAndIsMutedInTheMenu()
    {
        Scene();
        GameObject go = Piece("Sign", 3f, 1f, typeof(MultiSoundObjectEmitter), typeof(SignTuto));
        MultiSoundObjectEmitter sounds = go.GetComponent<MultiSoundObjectEmitter>();
        // Index 0 is the bell sound and index 1 the blink sound.
        sounds.emitters = new List<SoundObjectEmitter> { Emitter(go.transform, "LD/SignBell"), Emitter(go.transform, "LD/SignBlink") };
        Animator bell = Make<Animator>("Bell", go.transform);
        bell.AddState("Idle");
        // Ring lasts 1 s and then returns to Idle; the BellRing trigger enters Ring.
        bell.AddState("Ring", 1f, "Idle");
        bell.AddTransition(null, "BellRing", "Ring");
        SpriteRenderer light = Make<SpriteRenderer>("Light", go.transform);
        // The blink runs along a straight curve at speed 1. It stays disabled until the sign
        // enables it.
        LightBlink blink = light.gameObject.AddComponent<LightBlink>().Set("m_curve", Linear).Set("m_light", light).Set("m_speedLightBlink", 1f)
            .Set("multiSoundObjectEmitter", sounds);
        blink.enabled = false;
        bell.gameObject.SetActive(true);
        light.gameObject.SetActive(true);
        SignTuto sign = go.GetComponent<SignTuto>().Set("m_bell", bell).Set("m_lightBlink", blink).Set("multiSoundObjectEmitter", sounds);
        sign.roomContainer = S.Room;
        go.SetActive(true);
        Engine.Step();
        // Making the scene's room current is expected to enable the blink. At 0.5 s the light's
        // alpha is 0.5 along the straight curve, and its sound is silent while the menu is open.
        S.Room.SetRoom(true);
        Seconds(0.5f);
        Assert.True(blink.enabled);
        Assert.Equal(0.5f, light.color.a, 1);
        Assert.False(Playing("LD/SignBlink"));
        // Once the menu closes, 0.6 s later the blink sound is playing.
        S.UIManager.CloseScreen();
        Seconds(0.6f);
        Assert.True(Playing("LD/SignBlink"));
        sign.ActivateBell();
        Engine.Step();
        Assert.Equal("Ring", bell.CurrentState);
        // A second room is made current, which is expected to disable the blink and stop its
        // sound.
        Room next = Make<Room>("Room_1", S.Room.transform.parent);
        next.ContainerGraphicVisual = Make("GraphicVisual", next.transform).transform;
        next.gameObject.SetActive(true);
        next.SetRoom();
        Assert.False(blink.enabled || Playing("LD/SignBlink"));
        NoErrors();
    }

    [Fact]
    public void Job57_SignWithoutSoundsStandsQuietlyInTheMenu()
    {
        Scene();
        // A sign with no emitters, bell or blink assigned. After two frames the menu is expected
        // to remain active with nothing logged.
        Piece("Sign", 3f, 1f, typeof(SignTuto)).SetActive(true);
        Engine.Step(2);
        Assert.True(S.UIManager.isMainMenuActive);
        NoErrors();
    }

    [Fact]
    public void Job58_FilesAreWrittenAndReadUnderTheDataPath()
    {
        // No scene is built. Files are expected under DataPath, the per-test folder that the base
        // constructor puts in GAME_DATA_PATH.
        Files.Directory_Create("Save");
        Assert.True(Files.Directory_Exists("Save"));
        // The float 0.5 is expected on disk as the text "0.5". The bool true reads back as "True".
        Files.File_Write("music.txt", 0.5f, "Save");
        Assert.Equal("0.5", File.ReadAllText(Path.Combine(DataPath, "Save", "music.txt")));
        Files.File_Write("joy.txt", true, "Save");
        Assert.Equal("True", Files.File_Read("joy.txt", "Save"));
        // Both files are deleted before their folder.
        Files.File_Delete("joy.txt", "Save");
        Files.File_Delete("music.txt", "Save");
        Assert.False(Files.File_Exists("joy.txt", "Save"));
        Files.Directory_Delete("Save");
        Assert.False(Directory.Exists(Path.Combine(DataPath, "Save")));
    }

    [Fact]
    public void Job59_GridSnapsTilesToItsCells()
    {
        // No scene is built. The tile is expected to be disabled once it is active under the grid.
        Grid grid = Make<Grid>("Grid");
        Tile tile = Make<Tile>("Tile", grid.transform);
        tile.gameObject.SetActive(true);
        grid.gameObject.SetActive(true);
        Assert.False(tile.enabled);
        // (2.3, 4.7) is expected to snap to (2, 5). With scale 0.5 and the position passed
        // explicitly, the expected result is (2.5, 4.5).
        tile.transform.position = new Vector3(2.3f, 4.7f);
        Assert.Equal(new Vector3(2f, 5f), grid.SnapPosition(tile.transform));
        tile.transform.localScale = new Vector3(0.5f, 0.5f, 1f);
        Assert.Equal(new Vector3(2.5f, 4.5f), grid.SnapPosition(tile.transform, tile.transform.position));
        // m_Tiles is static, and Single expects this tile to be its only entry.
        grid.GetAllTilesInGrid();
        Assert.Same(tile, Grid.m_Tiles.Single());
    }

    [Fact]
    public void Job59_ThrownSpearFliesUntilItHitsThenPushesAndSticks()
    {
        GameObject go = Make("Spear", null, typeof(Rigidbody2D), typeof(BoxCollider2D), typeof(CircleCollider2D), typeof(Spear));
        // The spear is kinematic, and its round tip is a trigger.
        go.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
        go.GetComponent<CircleCollider2D>().isTrigger = true;
        Spear spear = go.GetComponent<Spear>().Set("speed", 10f).Set("boxCollider", go.GetComponent<BoxCollider2D>()).Set("m_Settings", Asset<CharacterSettings>())
            .Set("tipCollider", go.GetComponent<CircleCollider2D>()).Set("m_RigidBody", go.GetComponent<Rigidbody2D>());
        // The target is weightless, 3 units ahead.
        GameObject target = Make("Target", null, typeof(Rigidbody2D), typeof(BoxCollider2D)).At(3f, 0f).Active();
        target.GetComponent<Rigidbody2D>().gravityScale = 0f;
        go.SetActive(true);
        Engine.Step();
        // At speed 10, 0.5 s covers 5 units, past the target at 3. The spear is therefore expected
        // to have hit it, be parented to it and have pushed it at 10, with its body collider on
        // and its tip off.
        spear.Throw();
        Seconds(0.5f);
        Assert.Same(target.transform, go.transform.parent);
        Assert.Equal(10f, target.GetComponent<Rigidbody2D>().velocity.x, 3);
        Assert.True(spear.boxCollider.enabled && !spear.tipCollider.enabled);
        // GoBack is expected to unparent the spear and disable its body collider.
        spear.GoBack();
        Assert.Null(go.transform.parent);
        Assert.False(spear.boxCollider.enabled);
        NoErrors();
    }
}
