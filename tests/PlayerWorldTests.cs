// The player in the world: bounce, death and respawn, the violin and the concerto platform,
// recorded input on a shadow player, and the developer tools (jobs 19-23).
using System.Linq;
using System.Reflection;
using com.brirorex.spear;
using FMODUnity;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Xunit;
using static Inspector;
using Action = RewiredConsts.Action;

/// <summary>
/// Tests the player's bounce, death and respawn, checkpoints, the violin and the concerto, recorded
/// input replayed on shadow copies, and the developer tools. Play stores the scene in s, which P,
/// Bricks and every helper read, so it must run first in each test. Helpers build bumpers,
/// checkpoints, recordings and extra player copies from the live player and the room's brick
/// container. Tests drive the shared input, step the engine, and check positions, counted events,
/// animator values and the audio host's playing events, one-shots, instances and global parameters.
/// </summary>
public class PlayerWorldTests : GameTest
{
    /// <summary>
    /// This stays null until Play runs, and P and Bricks read it.
    /// </summary>
    FirstScene s;
    PlayerCharacter P => s.Player;

    // The first scene after "Play": the intro timeline has run and the player has control.
    void Play()
    {
        s = FirstScene.Build();
        // The menu is closed and the game is started directly, without pressing Submit, and 1.5 s
        // is left for the intro.
        Seconds(3.5f);
        s.UIManager.CloseScreen(true);
        s.GameManager.StartGame();
        Seconds(1.5f);
    }

    Transform Bricks => s.Room.ContainerLDBricks;

    /// <summary>
    /// Event paths are prefixed with "event:/" here, so callers pass only the path after the
    /// prefix.
    /// </summary>
    static bool Playing(string path) => StudioHost.Playing.Contains("event:/" + path);

    static void Near(Vector3 expected, Vector3 actual) =>
        Assert.True((expected - actual).magnitude < 0.01f, $"expected {expected}, got {actual}");

    static UnityEvent Event(object o, string name) => o.Get<UnityEvent>(name);

    // ---- job 19 ----

    // A bumper wall 1 wide and 4 high whose left side is at x - 0.5.
    BumpOnStab Bumper(float x)
    {
        // These settings belong to the player and are changed in place, so every later stab in the
        // same test uses the shorter, narrower spear.
        P.m_Settings.Set("_stabSpeed", 0.1f).Set("_stabLength", 2f).Set("_stabWidth", 0.2f);
        GameObject wall = Make("Bumper", Bricks, typeof(BoxCollider2D), typeof(BumpOnStab)).At(x, 2f);
        wall.layer = FirstScene.GroundLayer;
        wall.GetComponent<BoxCollider2D>().size = new Vector2(1f, 4f);
        // The bumper reads the player's settings, and its material 3 is checked later on the sound
        // parameter.
        BumpOnStab bump = wall.GetComponent<BumpOnStab>().Set("m_Settings", P.m_Settings).Set("material", 3);
        wall.SetActive(true);
        return bump;
    }

    // The player stands against the bumper: the bounce still propels it away.
    [Fact]
    public void Job19_StabbingABumperPropelsThePlayerBack()
    {
        Play();
        int bumps = 0;
        // At x = 0.9, the bumper's left face is at 0.4, right in front of the player.
        Bumper(0.9f).OnBump += () => bumps++;

        PressInPhysicsStep(Action.Attack);
        Seconds(0.2f);

        Assert.Equal(1, bumps);
        Assert.True(P.transform.position.x < -0.5f);
        Assert.True(Playing("Player/Sound9"));
        // Several instances of the event can exist, so the most recent one is the one checked for
        // material 3.
        Assert.Equal(3f, StudioHost.Instances.Last(i => i.Path == "event:/Player/Sound9").Parameters["Material"]);
        NoErrors();
    }

    // A jump, a bounce off the bumper, then a dash in the air: only with ResetOnBounce.
    [Fact]
    public void Job19_ResetOnBounceDecidesWhetherThePlayerCanDashAfterABounceInTheAir()
    {
        Play();
        Bumper(2f);
        int dashes = 0;
        Event(P, "OnDash").AddListener(() => dashes++);
        foreach (bool reset in new[] { false, true })
        {
            P.m_Settings.Set("_resetOnBounce", reset);
            P.m_characterController2D.Teleport(new Vector2(0f, 1f));
            Seconds(0.5f);
            PressInPhysicsStep(Action.Jump);
            Seconds(0.1f);
            PressInPhysicsStep(Action.Attack);
            Seconds(0.1f);
            PressInPhysicsStep(Action.Dash);
            Seconds(0.5f);
            Assert.Equal(reset ? 1 : 0, dashes);
        }
    }

    // ---- job 20 ----

    [Fact]
    public void Job20_KillzoneKillsAndThePlayerRespawnsAtTheLastCheckPoint()
    {
        Play();
        int deadZone = 0, respawns = 0, roomResets = 0;
        System.Action dead = () => deadZone++;
        // The event is static, so the handler is removed at 548 and does not keep counting in
        // later tests.
        Killzone.OnDeadZone += dead;
        Event(P, "OnDeath").AddPersistentListener(P.PlayDieSound);
        Event(P, "OnRespawn").AddPersistentListener(P.PlayRespawnSound);
        Event(P, "OnRespawn").AddListener(() => respawns++);
        s.Room.OnEnterRoomUnityEvent.AddListener(() => roomResets++);

        // Standing at (-2, 1) for two steps is what puts the player back there on respawn.
        P.transform.position = new Vector3(-2f, 1f, 0f);
        Engine.Step(2);
        // y = -8 is inside the kill zone.
        P.transform.position = new Vector3(5f, -8f, 0f);
        Engine.Step(2);
        Killzone.OnDeadZone -= dead;

        Assert.Equal(1, deadZone);
        Assert.True(s.GameManager.isInCinematic);
        // Motor 0 vibrates at full level on death.
        Assert.Equal(1f, FirstScene.Input.VibrationLevel(0));
        Assert.Contains(StudioHost.OneShots, o => o.path == "event:/Player_Die 0");
        Seconds(2f);
        Near(new Vector3(-2f, 1f, 0f), P.transform.position);
        Assert.Equal(1, roomResets);
        Assert.Equal(1, respawns);
        Assert.Contains(StudioHost.OneShots, o => o.path == "event:/Player_Respawn 0");
        Assert.False(s.GameManager.isInCinematic);
        FirstScene.Input.SetAxis(Action.MoveHorizontal, 1f);
        Seconds(0.3f);
        // After respawn, input moves the player again, taking it past x = -1.
        Assert.True(P.transform.position.x > -1f);
        NoErrors();
    }

    CheckPoint MakeCheckPoint(float x, Sprite on, Sprite off)
    {
        // The respawn point is a separate object at the checkpoint's position, and the checkpoint
        // refers to it.
        GameObject respawn = Make("Respawn", Bricks).At(x, 1f).Active();
        GameObject go = Make("CheckPoint", Bricks, typeof(BoxCollider2D), typeof(SpriteRenderer), typeof(CheckPoint)).At(x, 1f);
        go.GetComponent<BoxCollider2D>().isTrigger = true;
        go.GetComponent<CheckPoint>().Set("m_respawnPoint", respawn.transform).Set("m_spriteSelected", on).Set("m_spriteUnSelected", off);
        // The checkpoint is activated after its fields are set.
        return go.Active().GetComponent<CheckPoint>();
    }

    [Fact]
    public void Job20_OnlyTheLastCheckPointThePlayerEnteredIsSelected()
    {
        Play();
        Sprite on = new Sprite(), off = new Sprite();
        SpriteRenderer a = MakeCheckPoint(6f, on, off).GetComponent<SpriteRenderer>();
        SpriteRenderer b = MakeCheckPoint(12f, on, off).GetComponent<SpriteRenderer>();
        GameObject crate = Make("Crate", Bricks, typeof(BoxCollider2D), typeof(Rigidbody2D)).At(6f, 5f).Active();
        // The crate is made kinematic so it does not fall, and it is moved onto the trigger by
        // setting its position.
        crate.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
        Engine.Step(2);
        crate.transform.position = new Vector3(6f, 1f, 0f);
        Engine.Step(2);
        // The crate's entry leaves the checkpoint unselected; only the player selects one.
        Assert.Null(a.sprite);

        foreach (float x in new[] { 6f, 12f })
        {
            P.transform.position = new Vector3(x, 1f, 0f);
            Engine.Step(2);
        }
        Assert.Same(off, a.sprite);
        Assert.Same(on, b.sprite);
        P.transform.position = new Vector3(5f, -8f, 0f);
        Seconds(2.5f);
        // After the fall, the player respawns at the last checkpoint entered, at x = 12.
        Near(new Vector3(12f, 1f, 0f), P.transform.position);
        NoErrors();
    }

    // ---- job 21 ----

    [Fact]
    public void Job21_HoldingTheViolinButtonPlaysTheViolinUntilReleased()
    {
        Play();
        Animator animator = P.Get<Animator>("m_animator");
        animator.AddState("Idle");
        animator.AddState("PlayViolin");
        animator.AddTransition(null, "BeginPlayViolin", "PlayViolin");
        animator.AddTransition("PlayViolin", "concerto", "Idle", false);
        animator.AddBehaviour("PlayViolin", Asset<EndPlayViolin>());
        GameObject ui = MakeUI("ViolinUI", null, typeof(CanvasGroup), typeof(PlayViolinEffect));
        CanvasGroup group = ui.GetComponent<CanvasGroup>();
        group.alpha = 0f;
        // The effect fades the group over 0.5 s.
        ui.GetComponent<PlayViolinEffect>().Set("m_canvasGroup", group).Set("m_duration", 0.5f);
        ui.SetActive(true);
        PerspectiveSafeZone view = s.MainCamera.GetComponent<PerspectiveSafeZone>();
        // The starting height is kept so the camera's narrowing and its return can both be
        // measured.
        float height = view.Height;

        // The violin is played with the Teleportation action, held down.
        FirstScene.Input.SetButton(Action.Teleportation, true);
        Seconds(1.5f);
        Assert.True(Playing("Player/Violin"));
        Assert.Equal(1f, StudioHost.GlobalParameter("Play_Violin"));
        Assert.True(P.Get<ParticleSystem>("m_vfxParticlePlayViolinPart").isPlaying);
        Assert.Equal(1f, group.alpha);
        // While playing, the view height drops by more than 1, and it returns within 0.5 of its
        // start after release.
        Assert.True(view.Height < height - 1f);

        FirstScene.Input.SetButton(Action.Teleportation, false);
        Seconds(1.5f);
        Assert.Equal("Idle", animator.CurrentState);
        Assert.False(Playing("Player/Violin"));
        Assert.Equal(0f, StudioHost.GlobalParameter("Play_Violin"));
        Assert.Equal(0f, group.alpha);
        Assert.True(view.Height > height - 0.5f);
        NoErrors();
    }

    [Fact]
    public void Job21_TheConcertoLastsUntilTheRoomEndsItsCinematic()
    {
        Play();
        Animator animator = P.Get<Animator>("m_animator");
        Animator roomAnimator = Make<Animator>("ConcertoAnimator", Bricks);
        roomAnimator.gameObject.SetActive(true);
        ConcertoRoom room = Make<ConcertoRoom>("ConcertoRoom", Bricks).Set("m_animator", roomAnimator);
        room.gameObject.SetActive(true);
        // Phase_End is set to 1 first, so the 0 read after EndCinematic shows that the room reset
        // it.
        s.PhaseEnd.SetParameter(1f);
        P.play_violinConcerto = s.Sound("Player/Concerto");

        // The room's cinematic starts before the button is pressed.
        room.InitCinematic();
        PressInPhysicsStep(Action.Teleportation);
        Seconds(0.5f);
        Assert.True(P.IsInConcerto);
        Assert.True(Playing("Player/Concerto"));
        Assert.True(animator.GetBool("BigConcerto"));
        Assert.True(roomAnimator.GetBool("endCinematic"));
        // Greeting sets its own flag and clears BigConcerto.
        P.SetActionGreeting();
        Assert.True(animator.GetBool("Greeting"));
        Assert.False(animator.GetBool("BigConcerto"));

        room.EndCinematic();
        Assert.False(P.IsInConcerto);
        Assert.False(animator.GetBool("Greeting"));
        Assert.Equal(0f, StudioHost.GlobalParameter("Phase_End"));
        NoErrors();
    }

    [Fact]
    public void Job21_PlatformConcertoCarriesThePlayerThroughItsNodes()
    {
        Play();
        GameObject parent = Make("Concerto", Bricks).At(20f, 3f).Active();
        // The platform is a child of the parent at (20, 3), and its nodes are local to that
        // parent.
        GameObject go = Make("Platform", parent.transform, typeof(BoxCollider2D), typeof(Rigidbody2D), typeof(PlatformCatcher), typeof(MovingPlatform));
        go.layer = FirstScene.GroundLayer;
        go.GetComponent<BoxCollider2D>().size = new Vector2(3f, 1f);
        go.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
        MovingPlatform platform = go.GetComponent<MovingPlatform>().Set("m_speed", 5f).Set("m_rigidbody2D", go.GetComponent<Rigidbody2D>())
            .Set("m_localNodes", new[] { new Vector3(4f, 0f, 0f), new Vector3(4f, 2f, 0f) });
        int ends = 0;
        platform.OnEndPattern.AddListener(() => ends++);
        go.SetActive(true);
        PlatformConcerto concerto = Make<PlatformConcerto>("PlatformConcerto", parent.transform).Set("m_movingPlatform", platform);
        concerto.gameObject.SetActive(true);
        // The platform's top is at 3.5, and the player stands 1 above it, as it does on the
        // ground.
        P.m_characterController2D.Teleport(new Vector2(20f, 4.5f));
        Engine.Step(2);

        concerto.OnActivatePlatform();
        Seconds(2f);

        Assert.Equal(1, ends);
        Near(new Vector3(24f, 5f, 0f), go.transform.position);
        // The platform ends at 20 + 4, 3 + 2. Its top is then at 5.5, and the player rides 1 above
        // it.
        Near(new Vector3(24f, 6.5f, 0f), P.transform.position);
        NoErrors();
    }

    // ---- job 22 ----

    static InputRecord Record(int frames, float move, params int[] pauses)
    {
        InputRecord record = Asset<InputRecord>("Record");
        record.m_nbFrame = frames;
        // The last frame's move is 0, so the shadow stops when the recording ends.
        var moves = Enumerable.Repeat(move, frames - 1).Append(0f).ToList();
        record.m_recordMoveHorizontalAxis = moves;
        // Both recorded axes share the same list.
        record.m_recordInputHorizontalGroundAxisAbsolute = moves;
        // Each frame whose index appears in pauses is marked as a pause. For example, Record(30,
        // 1f, 0, 15) marks frames 0 and 15.
        record.m_recordPauseButton = Enumerable.Range(0, frames).Select(pauses.Contains).ToList();
        return record;
    }

    // A copy of the player prefab marked as a shadow, replaying through its InputPlayer.
    InputPlayer Shadow(InputRecord record, float x)
    {
        // The fields are set on a copy placed under Engine.PrefabRoot.
        GameObject prefab = Object.Instantiate(P.gameObject, Engine.PrefabRoot).At(x, 1f);
        prefab.GetComponent<PlayerCharacter>().Set("isShadow", true).Set("m_skipCinematic", true);
        prefab.AddComponent<InputPlayer>().m_RecordInput = record;
        // The live shadow is instantiated from that copy, so it starts up with the shadow flag,
        // the skip flag and the recording already in place.
        InputPlayer input = Object.Instantiate(prefab).GetComponent<InputPlayer>();
        // When playback starts, it calls SetPlayerControls on the shadow's own player.
        input.OnStartAnimation.AddPersistentListener(input.GetComponent<PlayerCharacter>().SetPlayerControls);
        Engine.Step();
        return input;
    }

    [Fact]
    public void Job22_AShadowPlayerReplaysARecording()
    {
        Play();
        InputRecord record = Record(30, 1f);
        InputPlayer input = Shadow(record, 5f);
        Transform shadow = input.transform;
        int ends = 0;
        input.OnEndAnimation.AddListener(() => ends++);

        input.StartAnimation(record);
        Seconds(1f);
        float x = shadow.position.x;
        Seconds(0.5f);

        Assert.Equal(1, ends);
        Assert.True(x > 9f);
        // Half a second later the position has not changed, so playback has ended.
        Assert.Equal(x, shadow.position.x);
        // The recording moves only the shadow; the real player stays at x = 0.
        Assert.Equal(0f, P.transform.position.x);
        NoErrors();
    }

    [Fact]
    public void Job22_APauseFrameHoldsThePlaybackUntilRestart()
    {
        Play();
        InputRecord record = Record(30, 1f, 0, 15);
        InputPlayer input = Shadow(record, 5f);
        int ends = 0;
        input.OnEndAnimation.AddListener(() => ends++);

        input.StartAnimation(record);
        Seconds(1f);
        float x = input.transform.position.x;
        Seconds(0.5f);
        // The index stops at 15. The pause flag on frame 0 did not hold playback at the start.
        Assert.Equal(15, record.m_index);
        Assert.Equal(x, input.transform.position.x);
        Assert.Equal(0, ends);

        input.Restart();
        Seconds(1f);
        Assert.Equal(1, ends);
        Assert.True(input.transform.position.x > x + 2f);
    }

    [Fact]
    public void Job22_PlaybackWhenOnGroundWaitsForThePlayerToStandOnTheGround()
    {
        Play();
        InputRecord record = Record(30, 1f);
        InputPlayer input = Shadow(record, 5f);
        int waiting = 0;
        input.OnStartAnimationWhenOnGround.AddListener(c => waiting++);
        int grounded = 0;
        System.Action onGround = () => grounded++;
        PlayerCharacter.OnGround += onGround;
        // The real player leaves the ground state, so the shadow's start must wait.
        P.SetActionVoid();

        input.StartAnimationWhenOnGround(record);
        Seconds(0.5f);
        Assert.Equal(1, waiting);
        Assert.Equal(0, record.m_index);

        // Init puts the real player back on the ground, and playback then begins.
        P.Init();
        Seconds(0.3f);
        PlayerCharacter.OnGround -= onGround;
        Assert.True(record.m_index > 10);
        // The other listener of the ground notification still hears every physics step on the ground.
        Assert.True(grounded > 10);
    }

    [Fact]
    public void Job22_AShadowPlaysTheViolinSilently()
    {
        Play();
        InputRecord record = Record(30, 0f);
        record.m_recordViolinButton = Enumerable.Repeat(true, 30).ToList();
        InputPlayer input = Shadow(record, 5f);
        PlayerCharacter shadow = input.GetComponent<PlayerCharacter>();

        input.StartAnimation(record);
        Seconds(0.3f);
        // The die sound is called on the shadow directly, to show that a shadow produces no
        // one-shot even then.
        shadow.PlayDieSound();

        Assert.True(shadow.Get<ParticleSystem>("m_vfxParticlePlayViolinPart").isPlaying);
        Assert.False(Playing("Player/Violin"));
        Assert.Equal(0f, StudioHost.GlobalParameter("Play_Violin"));
        // No one-shot of any kind is recorded.
        Assert.Empty(StudioHost.OneShots);
        NoErrors();
    }

    // ---- job 23 ----

    [Fact]
    public void Job23_TrajectoryTrackerMarksThePathAndFreezesTime()
    {
        Play();
        // The tool gets a HUD with a layout group, and each HUD point gets a Time text child.
        GameObject tool = Prefab("TrajectoryTool");
        Make("HUD", tool.transform, typeof(HorizontalLayoutGroup)).Active();
        GameObject hudPoint = Prefab("HUDPoint", typeof(Image), typeof(Button));
        Make("Time", hudPoint.transform, typeof(Text)).Active();
        TrajectoryTracker tracker = Make<TrajectoryTracker>("Tracker", P.transform).Set("m_Period", 0.25f)
            .Set("m_ToolPrefab", tool).Set("m_TrackerPrefab", Prefab("TrackPoint", typeof(SpriteRenderer))).Set("m_HUDTrackerPrefab", hudPoint)
            .Set("m_pauseButton", Action.DebugPause).Set("m_backButton", Action.Clear);
        tracker.gameObject.SetActive(true);
        Engine.Step();
        // Unity appends "(Clone)" to instantiated names, so StartsWith finds every track point.
        System.Func<SpriteRenderer[]> points = () => Object.FindObjectsOfType<SpriteRenderer>().Where(r => r.name.StartsWith("TrackPoint")).ToArray();

        // The HUD shown then hidden again: the tracker goes on drawing, and the jump goes on.
        Press(Action.DebugPause);
        // Pressing DebugPause twice shows the HUD and hides it again before the jump.
        Press(Action.DebugPause);
        PressInPhysicsStep(Action.Jump);
        Seconds(1.5f);
        Press(Action.DebugPause);
        Assert.Equal(0f, Time.timeScale);
        // 1.5 s at one point per 0.25 s gives at least 6 points.
        Assert.True(points().Length >= 6);
        Assert.Equal(points().Length, Object.FindObjectsOfType<Image>().Count(i => i.name.StartsWith("HUDPoint")));
        Assert.Contains(points(), p => p.color == Color.red);
        Assert.Contains(points(), p => p.color == Color.green);
        Assert.Contains(points(), p => p.transform.position.y > 2f);

        Press(Action.Clear);
        // Clear removes every track point while time is still stopped.
        Assert.Empty(points());
        Press(Action.DebugPause);
        Assert.Equal(1f, Time.timeScale);
        NoErrors();
    }

    // The player prefab with the test character's script in place of PlayerCharacter, its serialized fields kept.
    PlayerCharacterTestControl TestCharacter(float x)
    {
        GameObject prefab = Object.Instantiate(P.gameObject, Engine.PrefabRoot).At(x, 1f);
        PlayerCharacter player = prefab.GetComponent<PlayerCharacter>();
        PlayerCharacterTestControl test = prefab.AddComponent<PlayerCharacterTestControl>();
        // SetValue on test works because PlayerCharacterTestControl is a PlayerCharacter. Fields
        // marked readonly are skipped, and so are private fields that lack SerializeField.
        foreach (FieldInfo f in typeof(PlayerCharacter).GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            if (!f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField)))) f.SetValue(test, f.GetValue(player));
        // DestroyImmediate removes the component at once. A deferred Destroy would still leave it
        // in place for the Instantiate below.
        Object.DestroyImmediate(player);
        // The true includes the spear even if it is inactive, and the spear is pointed at the new
        // script.
        prefab.GetComponentInChildren<SpearAttack>(true).Set("m_PlayerCharacter", test);
        test = Object.Instantiate(prefab).GetComponent<PlayerCharacterTestControl>();
        Engine.Step();
        // Init runs after one step, and three further steps follow before the test begins.
        test.Init();
        Engine.Step(3);
        return test;
    }

    [Fact]
    public void Job23_TheTestCharacterJumpsInsteadOfStabbingDownOnTheGround()
    {
        Play();
        PlayerCharacterTestControl test = TestCharacter(8f);
        int playerStabs = 0, testStabs = 0;
        P.OnStab.AddListener(d => playerStabs++);
        test.OnStab.AddListener(d => testStabs++);

        FirstScene.Input.SetAxis(Action.MoveVertical, -1f);
        // Both characters read the same input. The real player stabs downward, while the test
        // character raises no stab and triggers "jump" instead.
        PressInPhysicsStep(Action.Attack);

        Assert.Equal(1, playerStabs);
        Assert.Equal(0, testStabs);
        Assert.True(test.Get<Animator>("m_animator").GetTrigger(Animator.StringToHash("jump")));
        Assert.False(P.Get<Animator>("m_animator").GetTrigger(Animator.StringToHash("jump")));
        NoErrors();
    }
}
