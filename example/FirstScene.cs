// The game's first scene, as the scene file would hold it: the managers, the UI screens, one level
// with a room, the camera and the player standing on the ground. Built from the game's own classes,
// with the inspector's values and the inspector's event wiring; activated at the end, as a load.
using System.Collections.Generic;
using com.brirorex.spear;
using Localization;
using nAudio;
using Rewired;
using Rewired.Integration.UnityUI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;
using static Inspector;
using Action = RewiredConsts.Action;
using Category = RewiredConsts.Category;

/// <summary>
/// Builds the whole first scene in memory. Build runs BuildAll, which creates every manager, the
/// level, the player and the UI in a fixed order and keeps each top-level object in m_roots until
/// the last step activates them. The public fields expose the pieces to callers that need them
/// after Build returns.
/// </summary>
public class FirstScene
{
    /// <summary>
    /// Layer 8 holds the ground. The player's grounded mask, its contact filter and the spear's
    /// layer mask all use 1 &lt;&lt; 8 = 256, which selects only this layer.
    /// </summary>
    public const int GroundLayer = 8;
    public const int PlayerLayer = 9;

    public GameManager GameManager;
    public UIManager UIManager;
    public AudioManager AudioManager;
    public EffectManager EffectManager;
    public RoomManager RoomManager;
    public PoolManager PoolManager;
    public MainCamera MainCamera;
    public PlayerCharacter Player;
    public InputSettings InputSettings;
    public EventSystem EventSystem;
    public Room Room;
    public GameObject Splash, MainMenu, CharacterIntro, PauseMenu, Settings, Credits;
    public Button Play, SettingsButton, CreditsButton, Quit, Resume;
    public CustomSlider MusicSlider, SoundSlider;
    public HorizontalSelection Language;
    public SoundVCAObject MusicVCA, SoundVCA;
    public SoundGlobalParameter PauseParameter, Chords, Violin, PhaseEnd;
    public SoundObject PauseMusic, PauseIn, PauseOut;

    /// <summary>
    /// Top-level objects in activation order. BuildGameManager moves GameManager to index 0 and
    /// UIManager to index 1 before BuildAll walks the list.
    /// </summary>
    readonly List<GameObject> m_roots = new List<GameObject>();
    /// <summary>
    /// Every SoundObject made through Sound is gathered here, so that BuildGameManager can put them
    /// all under the Master bank.
    /// </summary>
    readonly List<SoundObject> m_sounds = new List<SoundObject>();
    /// <summary>
    /// The single Master bank. BuildAudio makes it, and BuildGameManager reuses it for the bank's
    /// sound list.
    /// </summary>
    BankObject m_bank;

    /// <summary>
    /// The Rewired player with id 0; every read through this property goes to that one player.
    /// </summary>
    public static Player Input => ReInput.players.GetPlayer(0);

    /// <summary>The Rewired editor's data: action names, and which actions each map category binds.</summary>
    public static void DeclareInput()
    {
        ReInput.DeclareActions(typeof(Action));
        // Default is the gameplay map: movement, targeting, attack, jump, dash, interaction,
        // teleportation, the d-pad axes and StartUI.
        ReInput.DeclareMap(Category.Default, Action.Attack, Action.MoveHorizontal, Action.MoveVertical, Action.Jump, Action.Dash,
            Action.TargetHorizontal, Action.TargetVertical, Action.DebugPause, Action.Clear, Action.Interaction, Action.Teleportation,
            Action.MoveHorizontalDpad, Action.MoveVerticalDpad, Action.StartUI);
        // StartUI is in both lists, so the start action belongs to the gameplay map and the UI map
        // alike. Apart from StartUI, the UI map holds only Submit, Cancel and the two UI axes that
        // RewiredStandaloneInputModule is given by name in BuildUI.
        ReInput.DeclareMap(Category.UI, Action.Submit, Action.Cancel, Action.MoveHorizontal_UI, Action.MoveVertical_UI, Action.StartUI);
    }

    /// <summary>
    /// Entry point: returns a fully wired scene whose roots have already been activated by
    /// BuildAll.
    /// </summary>
    public static FirstScene Build()
    {
        var scene = new FirstScene();
        scene.BuildAll();
        return scene;
    }

    /// <summary>
    /// The order of the steps matters. InputSettings must exist before any Button or Axis asset
    /// refers to it. BuildAudio makes the VCAs and global parameters that BuildPlayer and BuildUI
    /// read. BuildCamera must precede BuildEffects and BuildUI, which take components off the
    /// camera. BuildLevel and BuildPlayer must precede BuildGameManager, which wires RoomManager
    /// and Player into the intro timeline.
    /// </summary>
    void BuildAll()
    {
        // The project's physics settings: 2D queries do not hit the collider they start in.
        Physics2D.queriesStartInColliders = false;
        // The action names and map categories are declared before any asset stores an action id.
        DeclareInput();
        BuildInputSettings();
        BuildAudio();
        BuildCamera();
        BuildEffects();
        BuildPools();
        BuildLevel();
        BuildPlayer();
        BuildUI();
        BuildGameManager();
        // Activation comes last, after every reference is set, and follows the order of m_roots,
        // so GameManager and UIManager are activated before the other roots.
        foreach (GameObject root in m_roots) root.SetActive(true);
    }

    /// <summary>
    /// Creates a T through Make and records its GameObject as a root, so that BuildAll's final loop
    /// activates it.
    /// </summary>
    T Root<T>(string name) where T : Component
    {
        T component = Make<T>(name);
        m_roots.Add(component.gameObject);
        return component;
    }

    // ---- input ----

    void BuildInputSettings()
    {
        // One InputSettings asset is shared by every button and axis asset, by UIManager and by
        // InputPlayerSetter. It maps each gameplay role to its Rewired action and names
        // Category.UI as its controller category.
        InputSettings = Asset<InputSettings>("InputSettings")
            .Set("m_categoryControler", Category.UI)
            .Set("m_horinzontalAxis", Action.MoveHorizontal).Set("m_verticalAxis", Action.MoveVertical)
            .Set("m_horinzontalTargetAxis", Action.TargetHorizontal).Set("m_verticalTargetAxis", Action.TargetVertical)
            .Set("m_dpadHorinzontalAxis", Action.MoveHorizontalDpad).Set("m_dpadVerticalAxis", Action.MoveVerticalDpad)
            .Set("m_dash", Action.Dash).Set("m_jump", Action.Jump).Set("m_stab", Action.Attack)
            .Set("m_interaction", Action.Interaction).Set("m_pauseButton", Action.StartUI).Set("m_backButton", Action.Cancel);
    }

    /// <summary>
    /// down selects the button's down mode. The boost, stab, jump-down and dash slots use true; the
    /// jump, both resets and the violin use false. The asset name is "Button" followed by the
    /// action id.
    /// </summary>
    ButtonAsset Button(int action, bool down = false) =>
        Asset<ButtonAsset>("Button" + action).Set("m_Settings", InputSettings).Set("m_action", action).Set("m_down", down);

    /// <summary>
    /// An axis asset bound to a single action, passed as a one-element array.
    /// </summary>
    AxisAsset Axis(int action) =>
        Asset<AxisAsset>("Axis" + action).Set("m_Settings", InputSettings).Set("m_actions", new[] { action });

    /// <summary>
    /// Pairs two single-action axis assets. Every such pair is named "Axis2D", whichever actions it
    /// reads.
    /// </summary>
    Axis2DAsset Axis2D(int horizontal, int vertical) =>
        Asset<Axis2DAsset>("Axis2D").Set("m_actionHorizontal", Axis(horizontal)).Set("m_actionVertical", Axis(vertical));

    /// <summary>
    /// Builds a PlayerControls asset. With withInput false, every slot gets a placeholder that has
    /// no action, so the controls have the same shape but read nothing. BuildPlayer uses the false
    /// form for death and the true form for normal play and respawn.
    /// </summary>
    PlayerControls Controls(PlayerSettings settings, Vector3 start, bool withInput)
    {
        // The placeholders are made on every call, but only the withInput false branch stores
        // them. NoAxis2D uses the same NoAxis for both of its halves.
        ButtonObject none = Asset<ButtonObject>("NoButton");
        AxisObject noAxis = Asset<AxisObject>("NoAxis");
        Axis2DAsset noAxis2D = Asset<Axis2DAsset>("NoAxis2D").Set("m_actionHorizontal", noAxis).Set("m_actionVertical", noAxis);
        // Several slots share actions. Jump feeds boost, jump-down and jump; Dash feeds both
        // resets and the dash button; MoveHorizontal and MoveVertical feed the stick, the stab
        // direction, movement and the dash axes. Each slot is still filled by its own call to
        // Button, Axis or Axis2D.
        return Asset<PlayerControls>(withInput ? "PlayerControls" : "PlayerControlsNoInput")
            .Set("m_StartPosition", start).Set("m_PlayerSettings", settings)
            .Set("_stick2DAxis", withInput ? Axis2D(Action.MoveHorizontal, Action.MoveVertical) : noAxis2D)
            .Set("_resetHorizontalButton", withInput ? (ButtonObject)Button(Action.Dash) : none)
            .Set("_resetVerticalButton", withInput ? (ButtonObject)Button(Action.Dash) : none)
            .Set("_boostButton", withInput ? (ButtonObject)Button(Action.Jump, true) : none)
            .Set("_stabButton", withInput ? (ButtonObject)Button(Action.Attack, true) : none)
            .Set("_stabDirectional2DAxis", withInput ? Axis2D(Action.MoveHorizontal, Action.MoveVertical) : noAxis2D)
            .Set("_jumpDownButton", withInput ? (ButtonObject)Button(Action.Jump, true) : none)
            .Set("_jumpButton", withInput ? (ButtonObject)Button(Action.Jump) : none)
            .Set("_moveHorizontalAxis", withInput ? (AxisObject)Axis(Action.MoveHorizontal) : noAxis)
            .Set("_moveHorizontalAxisDPad", withInput ? (AxisObject)Axis(Action.MoveHorizontalDpad) : noAxis)
            .Set("_moveVerticalAxis", withInput ? (AxisObject)Axis(Action.MoveVertical) : noAxis)
            .Set("_dashButton", withInput ? (ButtonObject)Button(Action.Dash, true) : none)
            .Set("_dashHorizontalAxis", withInput ? (AxisObject)Axis(Action.MoveHorizontal) : noAxis)
            .Set("_dashVerticalAxis", withInput ? (AxisObject)Axis(Action.MoveVertical) : noAxis)
            .Set("_violinButton", withInput ? (ButtonObject)Button(Action.Teleportation) : none);
    }

    // ---- audio ----

    public SoundObject Sound(string name, params string[] parameters)
    {
        // Each named parameter is switched on with a maximum of 100. With no names the list stays
        // empty, and the sound has no parameters.
        var list = new List<Params>();
        foreach (string p in parameters) list.Add(new Params { m_isActivated = true, m_parameterName = p, m_maxValue = 100f });
        // The event path is the name with "event:/" in front, so "UI/PauseIn" becomes
        // "event:/UI/PauseIn".
        SoundObject sound = Asset<SoundObject>(name).Set("m_path", "event:/" + name);
        sound.m_parameters = list;
        // Recording the sound here is what puts it in the Master bank's list in BuildGameManager,
        // so sounds must be made through this method before that step.
        m_sounds.Add(sound);
        return sound;
    }

    /// <summary>
    /// A global parameter whose asset name and parameter name are the same string. max defaults to
    /// 1.
    /// </summary>
    SoundGlobalParameter Global(string name, float max = 1f) =>
        Asset<SoundGlobalParameter>(name).Set("m_parameterName", name).Set("m_maxValue", max);

    void BuildAudio()
    {
        // One bank, named Master, serves the whole scene.
        m_bank = Asset<BankObject>("Master").Set("m_bankName", "Master");
        MusicVCA = Asset<SoundVCAObject>("Music").Set("m_vcaName", "Music");
        SoundVCA = Asset<SoundVCAObject>("Sound").Set("m_vcaName", "Sound");
        PauseParameter = Global("Pause");
        // Chords is the only global whose maximum is above 1: it runs up to 3.
        Chords = Global("Chords", 3f);
        Violin = Global("Play_Violin");
        PhaseEnd = Global("Phase_End");
        PauseMusic = Sound("UI/PauseMusic");
        PauseIn = Sound("UI/PauseIn");
        PauseOut = Sound("UI/PauseOut");
        // The four passes make eight sounds, "Player_Die 0" to "Player_Die 3" and "Player_Respawn
        // 0" to "Player_Respawn 3". The indexes 0 to 3 cover the same span as the Chords maximum
        // of 3.
        for (int chord = 0; chord < 4; chord++)
        {
            Sound("Player_Die " + chord);
            Sound("Player_Respawn " + chord);
        }
        // The object is tagged AudioManager and carries AudioTeleportSettings beside the manager.
        AudioManager = Root<AudioManager>("AudioManager");
        AudioManager.gameObject.tag = "AudioManager";
        AudioManager.gameObject.AddComponent<AudioTeleportSettings>();
        // The bank, both VCAs and all four globals are registered now. The sound list is attached
        // later in BuildGameManager, after every Sound call has run.
        AudioManager.m_bankObjects = new List<BankObject> { m_bank };
        AudioManager.m_soundVCA = new List<SoundVCAObject> { MusicVCA, SoundVCA };
        AudioManager.m_globalSoundParameters = new List<SoundGlobalParameter> { PauseParameter, Chords, Violin, PhaseEnd };
    }

    // ---- camera and effects ----

    void BuildCamera()
    {
        // One object carries the camera, its safe zone, the follow logic and three image effects.
        // It sits at z = -10, which matches the distance of 10 and the m_offsetZ of 10 set below.
        GameObject camera = Make("MainCamera", null, typeof(Camera), typeof(PerspectiveSafeZone), typeof(MainCamera),
            typeof(BlurOptimized), typeof(RippleEffect), typeof(ScreenTransitionImageEffect)).At(0f, 3f, -10f);
        m_roots.Add(camera);
        camera.tag = "MainCamera";
        // The safe zone gets a view height of 10 at a distance of 10, with the field of view
        // fitted to that height.
        camera.GetComponent<PerspectiveSafeZone>().Set("m_viewHeight", 10f).Set("Distance", 10f).Set("fitFieldOfViewWithHeight", true);
        // Blur and screen transition start disabled. The blur is handed to CharacterIntro and
        // UIManager, and the screen transition to FadeEffect.
        camera.GetComponent<BlurOptimized>().enabled = false;
        camera.GetComponent<ScreenTransitionImageEffect>().enabled = false;
        // The transition curve runs straight from (0,0) to (1,1), and both damping speeds are 5 on
        // each axis.
        MainCamera = camera.GetComponent<MainCamera>()
            .Set("m_mainCamera", camera.GetComponent<Camera>())
            .Set("m_perspectiveSafeZone", camera.GetComponent<PerspectiveSafeZone>())
            .Set("m_curveTransition", AnimationCurve.Linear(0f, 0f, 1f, 1f)).Set("m_offsetZ", 10f)
            .Set("m_dampingSpeed", new Vector2(5f, 5f)).Set("m_dampingSpeedDefault", new Vector2(5f, 5f));
    }

    /// <summary>
    /// Every effect manager is a child of EffectManager and takes components from the camera, so
    /// this step needs BuildCamera to have run first.
    /// </summary>
    void BuildEffects()
    {
        EffectManager = Root<EffectManager>("EffectManager");
        Transform effects = EffectManager.transform;
        GameObject camera = MainCamera.gameObject;
        // The shake, fade and slow-motion helpers are activated as they are wired in. Their
        // managers wait for the loop below.
        ShakeManager shakes = Make<ShakeManager>("ShakeManager", effects)
            .Set("m_shake3D", Make<Shake3D>("Shake3D", effects).gameObject.Active().GetComponent<Shake3D>())
            .Set("m_springShake", Make<SpringShake>("SpringShake", effects).gameObject.Active().GetComponent<SpringShake>());
        ZoomManager zoom = Make<ZoomManager>("ZoomManager", effects).Set("perspectiveSafeZone", camera.GetComponent<PerspectiveSafeZone>());
        OtherEffectsManager others = Make<OtherEffectsManager>("OtherEffectsManager", effects)
            .Set("_rippleEffect", camera.GetComponent<RippleEffect>())
            .Set("m_fadeEffect", Make<FadeEffect>("FadeEffect", effects).Set("m_screenTransitionImageEffect", camera.GetComponent<ScreenTransitionImageEffect>()).gameObject.Active().GetComponent<FadeEffect>())
            .Set("m_slowMotionEffect", Make<SlowMotionEffect>("SlowMotionEffect", effects).gameObject.Active().GetComponent<SlowMotionEffect>());
        VibrationManager vibration = Make<VibrationManager>("VibrationManager", effects);
        // The four managers are activated together, after each one's references are set.
        foreach (Component c in new Component[] { shakes, zoom, others, vibration }) c.gameObject.SetActive(true);
        // EffectManager itself is a root, so BuildAll's final loop activates it.
        EffectManager.Set("_shakeManager", shakes).Set("_zoomManager", zoom).Set("_otherEffectManager", others).Set("_vibrationManager", vibration);
    }

    // ---- pools ----

    void BuildPools()
    {
        var pool = new List<PoolElementData>();
        // Ten particle prefabs, each with a ParticleSystem and a PoolObject, are pooled four times
        // each: 40 elements.
        foreach (E_PoolObjectName name in new[] { E_PoolObjectName.JumpVFX, E_PoolObjectName.DashVFX, E_PoolObjectName.BoostVFX, E_PoolObjectName.SparksVFX,
            E_PoolObjectName.SparksZiplineVFX, E_PoolObjectName.FX_Spark, E_PoolObjectName.FX_Sparks_Marble, E_PoolObjectName.Fx_DustSoft_PREFAB,
            E_PoolObjectName.SoftBlockOnStabVFX, E_PoolObjectName.SoftBlockRelease })
            pool.Add(new PoolElementData().Set("_prefab", Prefab(name.ToString(), typeof(ParticleSystem), typeof(PoolObject))).Set("_nbElement", 4));
        // The two sprite-based prefabs get eight each. That brings the pool data to 12 entries and
        // 56 elements.
        GameObject animated = Prefab(E_PoolObjectName.AnimatorPlayer_FX.ToString(), typeof(SpriteRenderer), typeof(Animator), typeof(PoolObject));
        pool.Add(new PoolElementData().Set("_prefab", animated).Set("_nbElement", 8));
        GameObject ghost = Prefab(E_PoolObjectName.FX_GhostTrail_Dash.ToString(), typeof(SpriteRenderer), typeof(GhostTrail), typeof(PoolObject));
        pool.Add(new PoolElementData().Set("_prefab", ghost).Set("_nbElement", 8));
        // The list is stored in a PrefabPoolData asset, which the PoolManager root holds.
        PoolManager = Root<PoolManager>("PoolManager").Set("m_listPrefabPool", Asset<PrefabPoolData>("PrefabPool").Set("_prefabPool", pool));
    }

    // ---- the level, its room, the ground ----

    void BuildLevel()
    {
        // Grid is the top of the level hierarchy: Grid, Level_0, Room_0, then the GraphicVisual
        // and LDBricks containers.
        GameObject grid = Make("Grid", null);
        m_roots.Add(grid);
        // LevelResetter sits on the level object. RoomManager later gets this level as both its
        // only level and its current level.
        GameObject level = Make("Level_0", grid.transform, typeof(LevelResetter)).Active();
        // The room's bounds run from (20, 5) to (40, 15).
        Room = Make<Room>("Room_0", level.transform).Set("_minBound", new Vector2(20f, 5f)).Set("_maxBound", new Vector2(40f, 15f));
        Transform visual = Make("GraphicVisual", Room.transform).Active().transform;
        Transform bricks = Make("LDBricks", Room.transform).Active().transform;
        // The room is activated only after both containers are assigned.
        Room.Set("_containerGraphicVisual", visual).Set("_containerLDBricks", bricks).gameObject.SetActive(true);

        // In At's coordinates the ground is centred at x = 10, y = -1 with size 80 by 2. It spans
        // x from -30 to 50 and y from -2 to 0, so its top lies at y = 0, where the player's
        // capsule, 2 high and centred at the start (0, 1), has its feet.
        GameObject ground = Make("Ground", bricks, typeof(BoxCollider2D)).At(10f, -1f).Active();
        ground.layer = GroundLayer;
        ground.GetComponent<BoxCollider2D>().size = new Vector2(80f, 2f);

        // The respawn point and the checkpoint share (-2, 1), one unit above the ground's top.
        GameObject respawn = Make("RespawnPoint", bricks).At(-2f, 1f).Active();
        GameObject checkPoint = Make("CheckPoint", bricks, typeof(BoxCollider2D), typeof(SpriteRenderer), typeof(CheckPoint)).At(-2f, 1f);
        // The checkpoint is a 1 by 2 trigger, so it reports overlaps without blocking movement.
        checkPoint.GetComponent<BoxCollider2D>().isTrigger = true;
        checkPoint.GetComponent<BoxCollider2D>().size = new Vector2(1f, 2f);
        checkPoint.GetComponent<CheckPoint>().Set("m_respawnPoint", respawn.transform);
        checkPoint.SetActive(true);

        // The killzone trigger spans the same x range as the ground, but y from -9 to -7, below
        // the floor.
        GameObject killzone = Make("Killzone", bricks, typeof(BoxCollider2D), typeof(Killzone)).At(10f, -8f).Active();
        killzone.GetComponent<BoxCollider2D>().isTrigger = true;
        killzone.GetComponent<BoxCollider2D>().size = new Vector2(80f, 2f);

        // RoomManager starts with Room_0 as its current room. Its InitFirstRoom is called later by
        // the intro timeline.
        RoomManager = Root<RoomManager>("RoomManager").Set("m_gridTransform", grid.transform).Set("m_currentRoom", Room)
            .Set("m_listLevels", new[] { level.transform }).Set("m_currentLevel", level.transform);
    }

    // ---- the player ----

    void BuildPlayer()
    {
        // A line from (0,0) to (1,0) plus a key at (0.5, 1) gives a bump that rises to 1 at the
        // midpoint and returns to 0. Both spring assets use it.
        AnimationCurve bump = AnimationCurve.Linear(0f, 0f, 1f, 0f);
        bump.AddKey(0.5f, 1f);
        // One PlayerSettings asset is shared by the player, both controls assets and the spear.
        PlayerSettings settings = Asset<PlayerSettings>("PlayerSettings")
            .Set("_stabLength", 2f).Set("_stabSpeed", 0.1f).Set("_stabWidth", 0.5f)
            .Set("_stabDirUpDeadZone", 0.5f).Set("_stabDirDownDeadZone", 0.5f).Set("_durationReset", 0.5f)
            .Set("_stickEasing", AnimationCurve.Linear(0f, 0f, 1f, 1f))
            .Set("_stickShake", Asset<SpringShakeData>("StickShake").Set("_duration", 0.2f).Set("_springCurve", bump))
            .Set("_springZoomDash", Asset<SpringZoomData>("SpringZoomDash").Set("_duration", 0.2f).Set("_springCurve", bump))
            .Set("_rippleEffectData", Asset<RippleEffectData>("RippleDash"))
            .Set("_vibrationDataDeath", Asset<VibrationData>("VibrationDeath").Set("_duration", 0.5f))
            .Set("_transitionFxData_Death", Asset<TransitionFxData>("TransitionDeath").Set("_duration", 0.5f).Set("_durationBetweenFade", 0.5f).Set("_durationAfterFadeIn", 0.2f));
        Vector3 start = new Vector3(0f, 1f, 0f);

        // The player is placed at the start position's x and y, the same Vector3 stored as
        // m_StartPosition in both controls assets.
        GameObject go = Make("Player", null, typeof(Rigidbody2D), typeof(CapsuleCollider2D), typeof(CharacterController2D)).At(start.x, start.y);
        m_roots.Add(go);
        go.tag = "Player";
        go.layer = PlayerLayer;
        // The body is kinematic, so physics forces do not move it.
        go.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
        go.GetComponent<CapsuleCollider2D>().size = new Vector2(0.8f, 2f);
        // Grounded checks use 1 << 8 = 256, which selects only the ground layer.
        go.GetComponent<CharacterController2D>().Set("m_groundedLayerMask", 1 << GroundLayer);

        GameObject visualContainer = Make("VisualContainer", go.transform).Active();
        GameObject visual = Make("Visual", visualContainer.transform, typeof(SpriteRenderer), typeof(Animator)).Active();
        // The animator controller's part: the boost turns the visual against the move vector.
        Animator animator = visual.GetComponent<Animator>();
        animator.AddState("Idle");
        animator.AddState("Boost", 0.6f, "Idle");
        animator.AddTransition(null, "boost", "Boost");
        animator.AddBehaviour("Boost", Asset<FollowUp>("FollowUp"));
        GameObject hitPoint = Make("HitPoint", go.transform).Active();
        // The coin trigger sits 0.14 below the player's centre and starts disabled.
        GameObject coin = Make("Coin", go.transform, typeof(CircleCollider2D)).At(0f, -0.14f).Active();
        coin.GetComponent<CircleCollider2D>().isTrigger = true;
        coin.GetComponent<CircleCollider2D>().enabled = false;
        GameObject trail = Make("Trail", go.transform, typeof(TrailRenderer)).Active();
        GameObject trailNote = Make("TrailNote", go.transform, typeof(ParticleSystem)).Active();
        GameObject violinPart = Make("ViolinParticles", go.transform, typeof(ParticleSystem)).Active();
        GameObject violinFx = Make("ViolinFX", go.transform, typeof(Animator)).Active();
        GameObject partStick = Make("PartStick", go.transform, typeof(Animator)).Active();

        var emitters = new List<SoundObjectEmitter>();
        // The emitter holder is activated only after its list is filled.
        GameObject sounds = Make("Sounds", go.transform, typeof(MultiSoundObjectEmitter));
        // Thirteen emitters, Emitter0 to Emitter12. Each has its own sound, "Player/Sound0" to
        // "Player/Sound12", with one Material parameter ranging up to 100.
        for (int i = 0; i < 13; i++)
        {
            SoundObjectEmitter emitter = Make<SoundObjectEmitter>("Emitter" + i, sounds.transform);
            emitter.soundObject = Sound("Player/Sound" + i, "Material");
            emitter.gameObject.SetActive(true);
            emitters.Add(emitter);
        }
        sounds.GetComponent<MultiSoundObjectEmitter>().emitters = emitters;
        sounds.SetActive(true);

        // The spear's references are filled after PlayerCharacter is added, because the spear
        // needs that component.
        SpearAttack spear = Make<SpearAttack>("Spear", go.transform);

        // The same controls asset serves normal play and respawn. Death gets a separate asset
        // built with no input.
        PlayerControls controls = Controls(settings, start, true);
        // The player reuses the Violin, Chords and PhaseEnd globals from BuildAudio and adds its
        // own Player/Violin sound. Its contact filter, like the grounded mask, selects only layer
        // 8.
        Player = go.AddComponent<PlayerCharacter>()
            .Set("m_PlayerControlsSetting", controls).Set("m_PlayerControlsSettingRespawn", controls)
            .Set("m_PlayerControlsSettingDeath", Controls(settings, start, false))
            .Set("m_Settings", settings).Set("m_HitPoint", hitPoint.transform)
            .Set("m_spriteRenderer", visual.GetComponent<SpriteRenderer>()).Set("m_animator", visual.GetComponent<Animator>())
            .Set("m_rigidbody2D", go.GetComponent<Rigidbody2D>()).Set("m_coinCollider", coin.GetComponent<CircleCollider2D>())
            .Set("m_visualContainer", visualContainer)
            .Set("m_partStick", partStick.GetComponent<Animator>()).Set("m_vfxTrail", trail.GetComponent<TrailRenderer>())
            .Set("m_vfxTrailNote", trailNote.GetComponent<ParticleSystem>())
            .Set("m_vfxParticlePlayViolinPart", violinPart.GetComponent<ParticleSystem>())
            .Set("m_vfxParticlePlayViolin", violinFx.GetComponent<Animator>())
            .Set("m_ledgeRaycastLengthCoef", 0.5f).Set("m_ledgeRaycastDistance", 0.2f)
            .Set("contactFilter", new ContactFilter2D { useLayerMask = true, layerMask = 1 << GroundLayer })
            .Set("play_violin", Sound("Player/Violin")).Set("play_violinParameter", Violin).Set("chords", Chords)
            .Set("m_phaseEndParameter", PhaseEnd);
        // The spear shares the visual's animator and the player's settings, and its layer mask
        // selects only the ground layer.
        spear.Set("m_PlayerCharacter", Player).Set("m_Animator", visual.GetComponent<Animator>()).Set("m_Settings", settings)
            .Set("m_LayerMask", (LayerMask)(1 << GroundLayer));
        spear.gameObject.SetActive(true);
        // A persistent listener, so every OnStab the player raises reaches the spear's handler.
        Player.OnStab.AddPersistentListener(spear.PlayerCharacter_OnStab);
    }

    // ---- UI ----

    Text Label(Transform parent, int textId)
    {
        // The localization component gets both the Text to write into and the text id. The label
        // is activated before it is returned.
        GameObject label = MakeUI("Label", parent, typeof(Text), typeof(Localization_TextComponent));
        label.GetComponent<Localization_TextComponent>().Set("m_text", label.GetComponent<Text>()).Set("m_textId", textId);
        label.SetActive(true);
        return label.GetComponent<Text>();
    }

    /// <summary>
    /// Every item sits at x = 0 and the given y, with a localized label as its child.
    /// </summary>
    T Item<T>(string name, Transform parent, float y, int textId) where T : Selectable
    {
        GameObject item = MakeUI(name, parent, typeof(T)).At(0f, y);
        Label(item.transform, textId);
        item.SetActive(true);
        return item.GetComponent<T>();
    }

    /// <summary>
    /// Wires explicit up and down navigation along the column in argument order. The first item has
    /// no up neighbour and the last has none below, so with the five settings controls, Language's
    /// up and SoundSlider's down are both null.
    /// </summary>
    static void Link(params Selectable[] column)
    {
        for (int i = 0; i < column.Length; i++)
        {
            column[i].Set("m_NavigationMode", Navigation.Mode.Explicit)
                .Set("m_SelectOnUp", i > 0 ? column[i - 1] : null)
                .Set("m_SelectOnDown", i + 1 < column.Length ? column[i + 1] : null);
        }
    }

    void BuildUI()
    {
        // The canvas is a root, and the whole UI is parented to its transform.
        GameObject canvas = MakeUI("Canvas", null);
        m_roots.Add(canvas);
        Transform ui = canvas.transform;
        Camera uiCamera = Make<Camera>("UICamera", ui);
        uiCamera.gameObject.SetActive(true);
        // The background is shown later by the splash's end event.
        GameObject background = MakeUI("Background", ui, typeof(Image));
        GameObject pauseDisabled = MakeUI("PauseDisabledPopIn", ui, typeof(CanvasGroup), typeof(OpacitySetter));
        pauseDisabled.GetComponent<OpacitySetter>().Set("m_canvasGroup", pauseDisabled.GetComponent<CanvasGroup>());
        GameObject placeIndication = MakeUI("PlaceIndicationPopIn", ui, typeof(CanvasGroup), typeof(OpacitySetter));
        placeIndication.GetComponent<OpacitySetter>().Set("m_canvasGroup", placeIndication.GetComponent<CanvasGroup>());

        // The UI input module reads actions by name: the two UI axes, Submit, Cancel and StartUI.
        EventSystem = Root<EventSystem>("EventSystem");
        EventSystem.gameObject.AddComponent<RewiredStandaloneInputModule>()
            .Set("m_HorizontalAxis", "MoveHorizontal_UI").Set("m_VerticalAxis", "MoveVertical_UI")
            .Set("m_SubmitButton", "Submit").Set("m_CancelButton", "Cancel").Set("m_StartButton", "StartUI");

        UIManager = Root<UIManager>("UIManager");
        // The camera's blur, disabled in BuildCamera, is shared by CharacterIntro and UIManager.
        BlurOptimized blur = MainCamera.GetComponent<BlurOptimized>();

        // Main menu: Play, Settings, Credits, Quit.
        MainMenu = MakeUI("MainMenu", ui, typeof(Menu));
        // The buttons stand 40 apart, from y = 60 down to -60, with text ids 0 to 3 in order.
        Play = Item<CustomButton>("Play", MainMenu.transform, 60f, 0);
        SettingsButton = Item<CustomButton>("Settings", MainMenu.transform, 20f, 1);
        CreditsButton = Item<CustomButton>("Credits", MainMenu.transform, -20f, 2);
        Quit = Item<CustomButton>("Quit", MainMenu.transform, -60f, 3);
        MainMenu.GetComponent<Menu>().Set("m_firstSelectedGameObject", Play.gameObject);

        // Splash: fades in, waits, fades out, then the main menu opens.
        Splash = MakeUI("Splash", ui, typeof(CanvasGroup), typeof(SplashScreen));
        SplashScreen splash = Splash.GetComponent<SplashScreen>().Set("m_duration", 1f).Set("m_durationWait", 1f)
            .Set("m_canvasGroup", Splash.GetComponent<CanvasGroup>());
        // Two listeners on the same event: first the main menu opens, then the background is
        // shown.
        splash.Get<UnityEngine.Events.UnityEvent>("OnEndFade").AddPersistentListener(() => UIManager.OpenScreen(MainMenu));
        splash.Get<UnityEngine.Events.UnityEvent>("OnEndFade").AddPersistentListener(() => background.SetActive(true));

        // Character intro: its clip ends with the EndAnimCharacter event.
        GameObject curtain = MakeUI("Curtain", ui).Active();
        // The Animator holds a single state, CharacterIdle, which AnimationEvents watches.
        CharacterIntro = MakeUI("CharacterIntro", ui, typeof(CanvasGroup), typeof(Animator), typeof(CharacterIntro), typeof(AnimationEvents));
        CharacterIntro.GetComponent<Animator>().AddState("CharacterIdle", 2f);
        CharacterIntro.GetComponent<AnimationEvents>().Set("m_state", "CharacterIdle").Set("m_method", "EndAnimCharacter");
        // The curtain list holds one entry, the Curtain object's RectTransform.
        CharacterIntro.GetComponent<CharacterIntro>().Set("duration", 1f).Set("durationCurtains", 1f)
            .Set("canvasGroup", CharacterIntro.GetComponent<CanvasGroup>()).Set("blurOptimized", blur)
            .Set("curtains", new[] { curtain.GetComponent<RectTransform>() });

        // Settings: language, shake and rumble selections, music and sound sliders.
        Settings = MakeUI("Settings", ui, typeof(SettingsScreen));
        // Language takes text ids 7 and 8, while shake and rumble both take 13 and 14. The rows
        // stand 30 apart, from y = 60 down to -60, with the two sliders at -30 and -60.
        Language = Selection("Language", Settings.transform, 60f, "Language", 7, 8);
        HorizontalSelection shake = Selection("ShakeScreen", Settings.transform, 30f, "ShakeScreen", 13, 14);
        HorizontalSelection rumble = Selection("Joy", Settings.transform, 0f, "Joy", 13, 14);
        MusicSlider = Item<CustomSlider>("Music", Settings.transform, -30f, 9).Set("dataName", "Music");
        SoundSlider = Item<CustomSlider>("Sound", Settings.transform, -60f, 10).Set("dataName", "Sound");
        // Each slider has two listeners in this order: its own OnModifySlider, then the matching
        // VCA's volume set to the new value.
        MusicSlider.onValueChanged.AddPersistentListener(v => MusicSlider.OnModifySlider());
        MusicSlider.onValueChanged.AddPersistentListener(v => MusicVCA.Volume = v);
        SoundSlider.onValueChanged.AddPersistentListener(v => SoundSlider.OnModifySlider());
        SoundSlider.onValueChanged.AddPersistentListener(v => SoundVCA.Volume = v);
        // The navigation order matches the top-to-bottom layout.
        Link(Language, shake, rumble, MusicSlider, SoundSlider);
        ButtonController back = Make<ButtonController>("Back", Settings.transform).Set("buttonForClick", ListButton.Cancel);
        // Cancel on the settings screen calls OpenScreen with no argument.
        back.Get<UnityEngine.Events.UnityEvent>("callback").AddPersistentListener(() => UIManager.OpenScreen());
        back.gameObject.SetActive(true);
        // ClosePause reacts to StartUI. Its callbacks are added in the pause section, once the
        // PauseScreen exists.
        ButtonController closePause = Make<ButtonController>("ClosePause", Settings.transform).Set("buttonForClick", ListButton.StartUI);
        closePause.gameObject.SetActive(true);
        Settings.GetComponent<SettingsScreen>().Set("m_firstSelectedGameObject", Language.gameObject)
            .Set("m_buttonLanguage", Language).Set("m_buttonShakeScreen", shake).Set("m_buttonJoyConRumble", rumble)
            .Set("m_sliderMusic", MusicSlider).Set("m_sliderSounds", SoundSlider).Set("m_buttonControllerClosePause", closePause);

        // Credits: the scroll over a black background, back with Cancel.
        Credits = MakeUI("Credits", ui, typeof(CreditsScreen));
        GameObject blackBG = MakeUI("BlackBG", ui, typeof(Image));
        GameObject mask = MakeUI("Mask", Credits.transform).Active();
        GameObject partition = MakeUI("Partition", mask.transform).Active();
        // EndPoint sits at y = -600 inside the scrolling partition, and MaxPoint at y = 600 on the
        // credits screen. The scroll speed is 100.
        GameObject endPoint = MakeUI("EndPoint", partition.transform).At(0f, -600f).Active();
        GameObject maxPoint = MakeUI("MaxPoint", Credits.transform).At(0f, 600f).Active();
        ButtonController creditsBack = Make<ButtonController>("Back", Credits.transform).Set("buttonForClick", ListButton.Cancel);
        creditsBack.Get<UnityEngine.Events.UnityEvent>("callback").AddPersistentListener(() => UIManager.OpenScreen());
        creditsBack.gameObject.SetActive(true);
        // The credits screen gets two music sounds, Music/Menu and Music/Credits. Because both are
        // made through Sound, they join the bank list.
        Credits.GetComponent<CreditsScreen>().Set("m_blackBG", blackBG).Set("m_partitionWorker", partition.GetComponent<RectTransform>())
            .Set("m_maskParent", mask.GetComponent<RectTransform>()).Set("m_maxPoint", maxPoint.GetComponent<RectTransform>())
            .Set("m_endPoint", endPoint.GetComponent<RectTransform>()).Set("m_speed", 100f)
            .Set("menuSoundObject", Sound("Music/Menu")).Set("creditSound", Sound("Music/Credits"));

        // Pause: Resume closes it, Settings opens the settings.
        PauseMenu = MakeUI("Pause", ui, typeof(PauseScreen));
        // Resume uses text id 4, and the pause Settings button reuses id 1 from the main menu.
        Resume = Item<CustomButton>("Resume", PauseMenu.transform, 20f, 4);
        CustomButton pauseSettings = Item<CustomButton>("Settings", PauseMenu.transform, -20f, 1);
        PauseScreen pause = PauseMenu.GetComponent<PauseScreen>().Set("m_firstSelectedGameObject", Resume.gameObject)
            .Set("PauseSoundParameter", PauseParameter).Set("PauseMusic", PauseMusic).Set("PauseIn", PauseIn).Set("PauseOut", PauseOut);
        // Resume, Cancel and StartUI each run the same pair of calls: CancelPause first, then
        // CloseScreen(true).
        Resume.onClick.AddPersistentListener(pause.CancelPause);
        Resume.onClick.AddPersistentListener(() => UIManager.CloseScreen(true));
        pauseSettings.onClick.AddPersistentListener(() => UIManager.OpenScreen(Settings));
        ButtonController resumeWithCancel = Make<ButtonController>("Cancel", PauseMenu.transform).Set("buttonForClick", ListButton.Cancel);
        resumeWithCancel.Get<UnityEngine.Events.UnityEvent>("callback").AddPersistentListener(pause.CancelPause);
        resumeWithCancel.Get<UnityEngine.Events.UnityEvent>("callback").AddPersistentListener(() => UIManager.CloseScreen(true));
        resumeWithCancel.gameObject.SetActive(true);
        closePause.Get<UnityEngine.Events.UnityEvent>("callback").AddPersistentListener(pause.CancelPause);
        closePause.Get<UnityEngine.Events.UnityEvent>("callback").AddPersistentListener(() => UIManager.CloseScreen(true));

        // Play opens the character intro, Settings and Credits open their screens, and Quit calls
        // CloseGame.
        Play.onClick.AddPersistentListener(() => UIManager.OpenScreen(CharacterIntro));
        SettingsButton.onClick.AddPersistentListener(() => UIManager.OpenScreen(Settings));
        CreditsButton.onClick.AddPersistentListener(() => UIManager.OpenScreen(Credits));
        Quit.onClick.AddPersistentListener(UIManager.CloseGame);

        // There are three input categories: UI while menus have control, GDD when the UI has no
        // control, and Default for the player. The current screen starts as MainMenu.
        UIManager.Set("_categoryControlerUI", Category.UI).Set("_categoryControlerUINoControl", Category.GDD)
            .Set("_categoryControlerPlayer", Category.Default).Set("m_splashScreen", Splash).Set("m_tempManager", Prefab("TempManager", typeof(TempManager)))
            .Set("m_cameraUI", uiCamera).Set("m_currentScreen", MainMenu).Set("m_pauseScreen", PauseMenu)
            .Set("m_backgroundUI", background).Set("m_pauseDisablePopIn", pauseDisabled).Set("m_placeIndicationPopIn", placeIndication)
            .Set("m_eventSystem", EventSystem).Set("m_blurOptimized", blur).Set("m_musicVCA", MusicVCA).Set("m_soundVCA", SoundVCA)
            .Set("PauseMusic", PauseMusic).Set("PauseOut", PauseOut).Set("PauseSoundParameter", PauseParameter);
        UIManager.m_InputSettings = InputSettings;
    }

    /// <summary>
    /// Builds a horizontal selection whose elements follow textIds in order, each showing its
    /// English translation. For Language, element 0 sets English and element 1 sets French, so that
    /// call needs at least two ids. Other selections get elements whose OnSelect events have no
    /// listeners.
    /// </summary>
    HorizontalSelection Selection(string name, Transform parent, float y, string dataName, params int[] textIds)
    {
        GameObject item = MakeUI(name, parent, typeof(HorizontalSelection)).At(0f, y);
        Text value = MakeUI("Value", item.transform, typeof(Text)).Active().GetComponent<Text>();
        var elements = new List<SelectionElement>();
        foreach (int id in textIds) elements.Add(new SelectionElement { m_newText = Localization_Setting.GetTranslation(id, Languages.English), OnSelect = new UnityEngine.Events.UnityEvent() });
        if (dataName == "Language")
        {
            elements[0].OnSelect.AddPersistentListener(() => UIManager.SetLanguage("English"));
            elements[1].OnSelect.AddPersistentListener(() => UIManager.SetLanguage("French"));
        }
        item.SetActive(true);
        // The selection reads the two UI axes, and its durationBeforeInput is 0.3.
        return item.GetComponent<HorizontalSelection>().Set("m_horizontalStick", Action.MoveHorizontal_UI).Set("m_verticalStick", Action.MoveVertical_UI)
            .Set("dataName", dataName).Set("m_text", value).Set("elements", elements).Set("durationBeforeInput", 0.3f);
    }

    // ---- the game manager and the intro timeline ----

    void BuildGameManager()
    {
        // Every sound made so far, including the player's and the UI's, goes under the one Master
        // bank entry.
        var bank = new BankSoundObject { m_bankObject = m_bank, m_soundObjects = m_sounds };
        AudioManager.m_soundObjects = new List<BankSoundObject> { bank };

        CustomTimeLine intro = Make<CustomTimeLine>("IntroTimeLine", null);
        m_roots.Add(intro.gameObject);
        var initRooms = new UnityEngine.Events.UnityEvent();
        initRooms.AddPersistentListener(RoomManager.InitFirstRoom);
        var givePlayer = new UnityEngine.Events.UnityEvent();
        givePlayer.AddPersistentListener(Player.Init);
        // The intro timeline runs two events: InitFirstRoom with no delay, then Player.Init with a
        // delay of 1.
        intro.Set("m_customTimeline", new[] { new State { m_delayBetweenEvent = 0f, m_uEvent = initRooms }, new State { m_delayBetweenEvent = 1f, m_uEvent = givePlayer } });

        InputPlayerSetter inputSetter = Make<InputPlayerSetter>("InputPlayerSetter", null).Set("m_inputSettings", InputSettings);
        m_roots.Add(inputSetter.gameObject);
        // m_grid is read back from RoomManager, so it is the same Grid object made in BuildLevel.
        GameManager = Root<GameManager>("GameManager").Set("m_Player", Player).Set("m_MainCamera", MainCamera)
            .Set("m_grid", RoomManager.Get<Transform>("m_gridTransform").gameObject).Set("m_inputPlayerSetter", inputSetter)
            .Set("m_cutsceneIntro", intro).Set("m_pauseButton", Action.StartUI);
        // The camera gets a separate CameraTarget as its main target and the player's transform as
        // its player target.
        GameObject target = Make("CameraTarget", null);
        m_roots.Add(target);
        MainCamera.Set("m_mainTarget", target.transform).Set("m_targetPlayer", Player.transform);
        // Moves GameManager to the front of m_roots and UIManager just after it. Root added both
        // earlier, so Remove finds each one before Insert places it.
        m_roots.Remove(GameManager.gameObject);
        m_roots.Insert(0, GameManager.gameObject);
        m_roots.Remove(UIManager.gameObject);
        m_roots.Insert(1, UIManager.gameObject);
    }
}

/// <summary>
/// The animation clips' events (the engine's part): when the animator's state has played through,
/// the method named by the clip's event is sent to the object, once per pass of the state.
/// </summary>
public class AnimationEvents : MonoBehaviour
{
    /// <summary>
    /// The name of the layer-0 state to watch, and the method to send when that state completes.
    /// </summary>
    [SerializeField] string m_state;
    [SerializeField] string m_method;
    /// <summary>
    /// True once the message has gone out for the current stay in the state. It resets as soon as
    /// another state plays.
    /// </summary>
    bool m_sent;

    void LateUpdate()
    {
        // Reads the Animator on the same object every frame, on layer 0 only.
        AnimatorStateInfo state = GetComponent<Animator>().GetCurrentAnimatorStateInfo(0);
        // Leaving the state re-arms the send, so the next entry can fire again.
        if (!state.IsName(m_state))
        {
            m_sent = false;
            return;
        }
        // normalizedTime counts passes through the state, and 1 marks the end of the first. A
        // looping state keeps rising past 1, 2 and so on, but m_sent stays true until the state
        // changes, so only the first crossing sends.
        if (!m_sent && state.normalizedTime >= 1f)
        {
            m_sent = true;
            SendMessage(m_method);
        }
    }
}
