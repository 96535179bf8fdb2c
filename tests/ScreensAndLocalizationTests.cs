// Jobs 7-13: controls and result screens, credits, scene loading, level teleport, localization.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using com.brirorex.spear;
using FMODUnity;
using Localization;
using Localization.Localization;
using Localization.Tools;
using nAudio;
using Rewired;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static Inspector;
using Action = RewiredConsts.Action;

public class ScreensAndLocalizationTests : GameTest
{
    // Statics of the game that outlive a test: the cached dictionary (a rule test sets its own)
    // and the loading operation.
    public ScreensAndLocalizationTests()
    {
        Localization_Setting.LocalizationDictionary = null;
        LoadAsyncManager.m_AsyncOperation = null;
        LoadAsyncManager.m_ElapsedTime = 0f;
    }

    public override void Dispose()
    {
        base.Dispose();
        // Cleared after the base teardown as well, so a dictionary set by hand inside a test never
        // reaches the next test, even though the next constructor also clears it.
        Localization_Setting.LocalizationDictionary = null;
    }

    /// <summary>
    /// Builds the first scene and lets 3.5 seconds of game time pass, so the menu has finished
    /// opening before a test touches its buttons.
    /// </summary>
    static FirstScene Menu()
    {
        FirstScene s = FirstScene.Build();
        Seconds(3.5f);
        return s;
    }

    /// <summary>
    /// Starts from the settled menu, clicks Play and waits another 3.5 seconds, so the player and
    /// the level are live before the test runs.
    /// </summary>
    static FirstScene InGame()
    {
        FirstScene s = Menu();
        s.Play.onClick.Invoke();
        Seconds(3.5f);
        return s;
    }

    /// <summary>
    /// Each screen is created under the main menu's parent, as a sibling of the menu, with a
    /// component of type T. It is named after that type and is left inactive for the UI manager to
    /// open.
    /// </summary>
    static GameObject Screen<T>(FirstScene s) where T : Component => MakeUI(typeof(T).Name, s.MainMenu.transform.parent, typeof(T));

    static Text NewText(Transform parent) => MakeUI("Text", parent, typeof(Text)).Active().GetComponent<Text>();

    /// <summary>
    /// The label stays inactive until its Text and id are set, so the localization component reads
    /// the right id when it first becomes active.
    /// </summary>
    static Text Label(Transform parent, int textId)
    {
        GameObject label = MakeUI("Label", parent, typeof(Text), typeof(Localization_TextComponent));
        label.GetComponent<Localization_TextComponent>().Set("m_text", label.GetComponent<Text>()).Set("m_textId", textId);
        return label.Active().GetComponent<Text>();
    }

    /// <summary>
    /// Checks the host's list of playing event paths. Started below instead looks for any live
    /// instance at that path. The teleport test uses Started to prove that an event was never
    /// started at all.
    /// </summary>
    static bool Playing(string path) => StudioHost.Playing.Contains("event:/" + path);

    static bool Started(string path) => StudioHost.Instances.Any(i => i.Path == "event:/" + path && i.IsPlaying);

    [Fact]
    public void Job07_ControlsScreenShowsThePcPictureOfTheChosenLanguage()
    {
        FirstScene s = Menu();
        GameObject screen = Screen<ControllerScreen>(s);
        var pictures = new Dictionary<string, GameObject[]>();
        foreach (string kind in new[] { "m_controllerPC", "m_controllerSwitchJoyCon", "m_controllerSwitchPro" })
            screen.GetComponent<ControllerScreen>().Set(kind, pictures[kind] = new[] { MakeUI("Picture", screen.transform).Active(), MakeUI("Picture", screen.transform).Active() });
        PlayerPrefs.SetInt("Language", 1);
        // A joystick is connected so that the screen takes its controller branch; the PC picture
        // must still be the one chosen.
        ReInput.ConnectJoystick(new Guid("cd9718bf-a87a-44bc-8716-60a0def28a9f"));
        s.UIManager.OpenScreen(screen);
        Engine.Step();
        // Language 1 selects the second PC picture and hides the first.
        Assert.Equal(new[] { false, true }, pictures["m_controllerPC"].Select(p => p.activeSelf));
        // Both branches of the controller test show the PC picture: the Switch ones never appear.
        Assert.DoesNotContain(pictures["m_controllerSwitchPro"].Concat(pictures["m_controllerSwitchJoyCon"]), p => p.activeSelf);
        NoErrors();
    }

    /// <summary>
    /// Rank limits of 5 and 10 divide the three titles: below 5 gives index 0, from 5 to 9 gives
    /// index 1, and 10 or more gives index 2. The linear curve with speed 1 makes the counter rise
    /// in proportion to time.
    /// </summary>
    static CollectibleCounterScreen ResultScreen(FirstScene s, out Text title, out Text counter)
    {
        GameObject screen = Screen<CollectibleCounterScreen>(s);
        title = NewText(screen.transform);
        counter = NewText(screen.transform);
        return screen.GetComponent<CollectibleCounterScreen>()
            .Set("m_englishNobleTitle", new[] { "Peasant", "Knight", "King" }).Set("m_frenchNobleTitle", new[] { "Paysan", "Chevalier", "Roi" })
            .Set("m_rankLimit", new[] { 5, 10 }).Set("m_nobleTitleText", title).Set("m_collectibleCounterText", counter)
            .Set("m_speedIncrementation", 1f).Set("m_maxCollectible", 20).Set("m_curve", AnimationCurve.Linear(0f, 0f, 1f, 1f));
    }

    [Fact]
    public void Job08_ResultScreenShowsTheRankTitleAndCountsUp()
    {
        FirstScene s = Menu();
        CollectibleCounterScreen screen = ResultScreen(s, out Text title, out Text counter);
        CollectibleCombo.Instance.m_globalCounter = 8;
        PlayerPrefs.SetInt("Language", 1);
        s.UIManager.OpenScreen(screen.gameObject);
        // With a count of 8, half a second of counting shows 4.
        Seconds(0.5f);
        // 8 is at least 5 and below 10, so the title is index 1. Language 1 picks the French list,
        // giving "Chevalier".
        Assert.Equal("Chevalier", title.text);
        Assert.Equal("4 / 20", counter.text);
        Seconds(1f);
        Assert.Equal("8 / 20", counter.text);
        // The scale is applied equally to all three axes of the counter text.
        screen.SetScaleText(1.5f);
        Assert.Equal(Vector3.one * 1.5f, counter.rectTransform.localScale);
        NoErrors();
    }

    [Fact]
    public void Job08_RankLimitIsReachedAtItsOwnValue()
    {
        FirstScene s = Menu();
        CollectibleCounterScreen screen = ResultScreen(s, out Text title, out _);
        CollectibleCombo.Instance.m_globalCounter = 10;
        s.UIManager.OpenScreen(screen.gameObject);
        // A count of exactly 10 reaches the second limit, so the top title is shown; the limit
        // counts as reached at its own value.
        Assert.Equal("King", title.text);
        CollectibleCombo.Instance.m_globalCounter = 4;
        // Opening another screen and then reopening the result screen makes it read the counter
        // again, so the lower count of 4 gives the first title.
        s.UIManager.OpenScreen(s.MainMenu);
        s.UIManager.OpenScreen(screen.gameObject);
        Assert.Equal("Peasant", title.text);
    }

    [Fact]
    public void Job09_CreditsScrollAndLoopOverABlackBackground()
    {
        FirstScene s = Menu();
        s.CreditsButton.onClick.Invoke();
        CreditsScreen credits = s.Credits.GetComponent<CreditsScreen>();
        // The scrolling container is read through its private field, because its position is what
        // the scroll moves.
        RectTransform partition = credits.Get<RectTransform>("m_partitionWorker");
        Seconds(2f);
        Assert.True(credits.m_blackBG.activeSelf);
        // After 2 seconds of scrolling the partition sits near y = 200.
        Assert.InRange(partition.position.y, 190f, 210f);
        Seconds(10.5f);
        // After 12.5 seconds in total it is back low, between 0 and 100, which shows that the
        // scroll wrapped around instead of running on.
        Assert.InRange(partition.position.y, 0f, 100f);
        Press(Action.Cancel);
        Assert.True(s.MainMenu.activeSelf);
        Assert.False(credits.m_blackBG.activeSelf);
        // Cancel puts the partition back to 0 and hides the black background, so the next visit
        // starts from the top.
        Assert.Equal(0f, partition.position.y);
        NoErrors();
    }

    [Fact]
    public void Job09_CreditsFadeToBlackThenTheTransitionSceneLoads()
    {
        FirstScene s = Menu();
        int built = 0;
        Engine.RegisterScene("TransitionScene", () => built++);
        CreditsScreen credits = s.Credits.GetComponent<CreditsScreen>();
        Image black = credits.m_blackBG.GetComponent<Image>();
        // A fade of 1 second on the credits' own black image gives a predictable alpha at each
        // point in time.
        credits.Set("blackBG", black).Set("durationFade", 1f);
        s.CreditsButton.onClick.Invoke();
        credits.FadeInBlackScreen();
        Seconds(0.5f);
        // Halfway through the fade the alpha is about 0.5, and the transition scene has not been
        // built yet.
        Assert.InRange(black.color.a, 0.4f, 0.6f);
        Assert.Equal(0, built);
        Seconds(0.6f);
        // By 1.1 seconds the fade is complete and the transition scene has been built once.
        Assert.Equal(1, built);
        Assert.Equal("TransitionScene", SceneManager.GetActiveScene().name);
        // Unity's overloaded equality reports a destroyed object as null, so this confirms that
        // loading the new scene removed the menu's UI manager.
        Assert.True(s.UIManager == null);
        NoErrors();
    }

    [Fact]
    public void Job09_EndingBlackScreenFadesInThenLoadsTheTransitionScene()
    {
        int built = 0;
        Engine.RegisterScene("TransitionScene", () => built++);
        Make<GameManager>("GameManager").gameObject.SetActive(true);
        GameObject fade = MakeUI("BlackScreen", null, typeof(Image), typeof(FadeBlackScreen));
        // A 2-second fade to black is used, so the alpha should be about 0.5 after 1 second.
        fade.GetComponent<FadeBlackScreen>().Set("durationFade", 2f).Set("blackBG", fade.GetComponent<Image>()).Set("colorFaded", Color.black);
        fade.SetActive(true);
        Seconds(1f);
        Assert.InRange(fade.GetComponent<Image>().color.a, 0.4f, 0.6f);
        // 2.1 seconds in total is past the fade's end, so the transition scene has loaded.
        Seconds(1.1f);
        Assert.Equal(1, built);
        NoErrors();
    }

    [Fact]
    public void Job09_GameManagerLoadsTheSceneItIsGiven()
    {
        int built = 0;
        Engine.RegisterScene("Main", () => built++);
        GameManager manager = Make<GameManager>("GameManager");
        manager.gameObject.SetActive(true);
        // Time is frozen first to show that loading a scene sets the time scale back to 1.
        Time.timeScale = 0f;
        manager.LoadScene("Main");
        Engine.Step();
        Assert.Equal(1, built);
        Assert.Equal("Main", SceneManager.GetActiveScene().name);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void Job09_CreditMusicPlaysOnlyWhenTheMenuMusicIsSilent()
    {
        FirstScene s = Menu();
        s.CreditsButton.onClick.Invoke();
        CreditsScreen credits = s.Credits.GetComponent<CreditsScreen>();
        SoundObject menuMusic = credits.Get<SoundObject>("menuSoundObject");
        // With the menu music playing, a request for the credit music is ignored; once that music
        // stops, the same call starts it.
        menuMusic.Play(null);
        credits.PlayCreditSound();
        Assert.False(Playing("Music/Credits"));
        menuMusic.Stop();
        credits.PlayCreditSound();
        Assert.True(Playing("Music/Credits"));
    }

    [Fact]
    public void Job10_SceneLoaderLoadsItsScene()
    {
        int built = 0;
        Engine.RegisterScene("Main", () => built++);
        SceneLoader loader = Make<SceneLoader>("SceneLoader").Set("SceneToLoad", "Main");
        loader.gameObject.SetActive(true);
        loader.LoadScene();
        Engine.Step();
        Assert.Equal(1, built);
        Assert.Equal("Main", SceneManager.GetActiveScene().name);
        // The loader's own object is gone after the switch, which the Unity null check detects.
        Assert.True(loader == null);
    }

    [Fact]
    public void Job10_LoadingScreenShowsProgressUntilTheTargetOpensAfterFiveSeconds()
    {
        Text progress = null, time = null;
        // The loading scene creates the progress screen, and the two Text references are captured
        // so the test can read them after the switch.
        Engine.RegisterScene("LoadScene", () =>
        {
            GameObject screen = MakeUI("LoadScreen", null, typeof(ProgressBarLoadScreen));
            screen.GetComponent<ProgressBarLoadScreen>().Set("m_textPercentageProgress", progress = NewText(screen.transform))
                .Set("m_textTimeSpend", time = NewText(screen.transform));
            screen.SetActive(true);
        });
        // The target scene holds its own LoadAsyncManager, which gives way to the one kept from before.
        Engine.RegisterScene("Main", () => Make<LoadAsyncManager>("LoadAsyncManager").gameObject.SetActive(true));
        LoadAsyncManager manager = Make<LoadAsyncManager>("LoadAsyncManager");
        manager.gameObject.SetActive(true);
        manager.PreLoadScene("Main");
        // 2.5 seconds in, the loading scene is active, and the progress stays at 90 percent while
        // the target waits to open. That is the point at which Unity's asynchronous loading
        // reports 0.9 before activation.
        Seconds(2.5f);
        Assert.Equal("LoadScene", SceneManager.GetActiveScene().name);
        Assert.Equal("Loading progress: 90%", progress.text);
        Assert.StartsWith("Time Spend: 2", time.text);
        Assert.EndsWith("seconds", time.text);
        // 5.5 seconds in total is past the five-second hold, so the target scene is now active.
        Seconds(3f);
        Assert.Equal("Main", SceneManager.GetActiveScene().name);
        // The manager created before the load remains the instance, and the copy brought in by the
        // target scene is removed, which leaves exactly one.
        Assert.Same(manager, LoadAsyncManager.Instance);
        Assert.Single(UnityEngine.Object.FindObjectsOfType<LoadAsyncManager>());
        NoErrors();
    }

    // Levels 1 and 2 beside the scene's level 0, and the audio switch's inspector values.
    static AudioTeleportSettings TeleportSetup(FirstScene s, out Transform[] levels)
    {
        // The room manager's list starts with level 0, so after this loop levels 1 and 2 are at
        // indexes 1 and 2.
        var list = s.RoomManager.Get<List<Transform>>("m_listLevels");
        for (int i = 1; i < 3; i++)
        {
            Transform level = Make("Level_" + i, s.RoomManager.Get<Transform>("m_gridTransform"), typeof(LevelResetter)).transform;
            // Ground of size 20 by 2 centred at (30, -1) has its top at y = 0, so a player placed
            // at (30, 1) lands on it.
            GameObject ground = Make("Ground", level, typeof(BoxCollider2D)).At(30f, -1f).Active();
            ground.layer = FirstScene.GroundLayer;
            ground.GetComponent<BoxCollider2D>().size = new Vector2(20f, 2f);
            list.Add(level);
        }
        levels = list.ToArray();
        AudioTeleportSettings tp = s.AudioManager.GetComponent<AudioTeleportSettings>();
        // This makes seven music objects, Music0 to Music6, and thirteen ambiances, Amb0 to Amb12.
        // The expected sound names in later tests are indexes into these lists.
        for (int i = 0; i < 13; i++)
        {
            if (i < 7) tp.soundObjects.Add(s.Sound("Music" + i));
            tp.ambiances.Add(s.Sound("Amb" + i));
        }
        float x = 0f;
        // Each emitter transform is placed 5 units further along x (5, 10, up to 40), so each one
        // has its own position and the test can check which one an event is attached to.
        foreach (string f in new[] { "TutoMusic", "MainFullMusic", "HubAsleepMusic", "ConcertoMusic", "HUBAwakeMusic", "ambianceLevel1", "ambianceLevel2", "ambianceLevel3" })
            tp.Set(f, Make(f, null).At(x += 5f, 0f).Active().transform);
        // Each global parameter asset is named after its field, so the parameter's name matches
        // the field it fills.
        foreach (string f in new[] { "spcialisation", "violinParameter1", "violinParameter2", "violinParameter3", "DoorProgretion" })
            tp.Set(f, Asset<SoundGlobalParameter>(f).Set("m_parameterName", f));
        foreach (string f in new[] { "playViolin1", "playViolin2", "playViolin3", "playViolinConverto1", "playViolinConverto2", "playViolinConverto3" })
            tp.Set(f, s.Sound(f));
        tp.m_phaseEndParameter = s.PhaseEnd;
        return tp;
    }

    [Fact]
    public void Job11_TeleportMenuSwitchesLevelMusicAndMovesThePlayerUnderAFade()
    {
        FirstScene s = InGame();
        AudioTeleportSettings tp = TeleportSetup(s, out Transform[] levels);
        // Teleporting to level 1 first means the jump to level 3 must replace level 1's music
        // rather than start from silence.
        tp.TelportLevel1();
        tp.violinParameter3.SetParameter(1f);
        AudioManager.Instance.triggerLock = true;
        // The fade lasts 0.5 + 0.5 + 0.2 = 1.2 seconds, which is well inside the 2-second wait
        // below.
        s.EffectManager.OtherEffectsManager.m_fadeEffect.Set("_transitionFxData", Asset<TransitionFxData>("TeleportFade")
            .Set("_duration", 0.5f).Set("_durationBetweenFade", 0.5f).Set("_durationAfterFadeIn", 0.2f));
        Transform start3 = Make("Level3Start", levels[2]).At(30f, 1f).Active().transform;
        GameObject menu = Screen<MenuTeleportation>(s);
        CustomButton level3 = MakeUI("Level3", menu.transform, typeof(CustomButton)).Active().GetComponent<CustomButton>();
        // The listeners run in the order they were added: cancel the pause, close the screen,
        // switch the audio, switch the level, then move the player.
        level3.onClick.AddPersistentListener(s.PauseMenu.GetComponent<PauseScreen>().CancelTpPause);
        level3.onClick.AddPersistentListener(() => s.UIManager.CloseScreen(true));
        level3.onClick.AddPersistentListener(() => tp.TelportLevel(2));
        level3.onClick.AddPersistentListener(() => s.RoomManager.SwitchLevel(2));
        level3.onClick.AddPersistentListener(() => s.Player.TeleportPlayer(start3, true));
        // Pressing StartUI first opens the pause state that the click is expected to cancel.
        Press(Action.StartUI);
        s.UIManager.OpenScreen(menu);
        level3.onClick.Invoke();
        Seconds(2f);
        Assert.Equal(new[] { false, false, true }, levels.Select(l => l.gameObject.activeSelf));
        Assert.True(Playing("Music4") && Playing("Music1") && Playing("Amb12"));
        // The previous level's sounds never start, and neither does the pause music, even though
        // the pause menu was opened.
        Assert.False(Started("Music6") || Started("Music2") || Started("Amb5") || Started("UI/PauseMusic"));
        // Music1 is attached at the position of the HUB awake emitter.
        Assert.Equal(tp.HUBAwakeMusic.position, StudioHost.Instances.First(i => i.Path == "event:/Music1").Position);
        // Switching levels resets the level 3 violin parameter from 1 back to 0, and sets the
        // global Phase_End parameter to 1.
        Assert.Equal(0f, tp.violinParameter3.CurrentValue);
        Assert.Equal(1f, StudioHost.GlobalParameter("Phase_End"));
        Assert.Same(tp.playViolin3, s.Player.play_violin);
        Assert.False(AudioManager.Instance.triggerLock);
        // After the fade, the player is standing at the start point on level 3's ground, time is
        // running again, and no cinematic is active.
        Assert.Equal(new Vector3(30f, 1f, 0f), s.Player.transform.position);
        Assert.Equal(1f, Time.timeScale);
        Assert.False(GameManager.Instance.isInCinematic);
        NoErrors();
    }

    // A teleport, then a checkpoint and a death: the respawn is at that checkpoint, not at the teleport's target.
    [Fact]
    public void Job11_ADeathAfterATeleportRespawnsAtTheLastCheckPoint()
    {
        FirstScene s = InGame();
        s.EffectManager.OtherEffectsManager.m_fadeEffect.Set("_transitionFxData", Asset<TransitionFxData>("TeleportFade")
            .Set("_duration", 0.5f).Set("_durationBetweenFade", 0.5f).Set("_durationAfterFadeIn", 0.2f));
        // The target at (30, 1) is not on any ground, but the position is checked right after the
        // teleport.
        s.Player.TeleportPlayer(Make("Target", null).At(30f, 1f).Active().transform, true);
        Seconds(2f);
        Assert.Equal(new Vector3(30f, 1f, 0f), s.Player.transform.position);
        s.Player.transform.position = new Vector3(-2f, 1f, 0f);
        // Two steps spent at (-2, 1) give the game time to record that spot before the player is
        // dropped to y = -8.
        Engine.Step(2);
        s.Player.transform.position = new Vector3(5f, -8f, 0f);
        Seconds(2f);
        // The respawn returns to x = -2 (checked to 2 decimal places), not to the teleport target
        // at 30.
        Assert.Equal(-2f, s.Player.transform.position.x, 2);
        NoErrors();
    }

    [Fact]
    public void Job11_SwitchLevelShowsOnlyThatLevelAndResetsItOnRequest()
    {
        FirstScene s = FirstScene.Build();
        TeleportSetup(s, out Transform[] levels);
        int resets = 0;
        levels[2].GetComponent<LevelResetter>().OnResetElement_UnityEvent.AddListener(() => resets++);
        // With false, the two-argument overload shows only level 2 and does not fire its reset
        // event. It also sets the facing used on respawn to -1; passing true sets it to 1.
        s.RoomManager.SwitchLevel(2, false);
        Assert.Equal(new[] { false, false, true }, levels.Select(l => l.gameObject.activeSelf));
        Assert.Equal(0, resets);
        Assert.Equal(-1f, s.Player.Get<float>("facingOnRespawn"));
        s.RoomManager.SwitchLevel(1, true);
        Assert.Equal(1f, s.Player.Get<float>("facingOnRespawn"));
        // The one-argument overload (the one an event can call) always resets and logs a complaint.
        s.RoomManager.SwitchLevel(2);
        Assert.Equal(1, resets);
        Assert.Contains(Debug.Messages, m => m.message == "WRONG SWITCHLEVEL");
    }

    [Fact]
    public void Job11_NextLevelStepsThroughTheListAndStopsAtTheLast()
    {
        FirstScene s = FirstScene.Build();
        TeleportSetup(s, out Transform[] levels);
        // Three calls from level 0 move to level 1, then level 2, and the third call stays at
        // level 2 because it is the last entry.
        for (int i = 0; i < 3; i++) s.RoomManager.NextLevel();
        Assert.Equal(new[] { false, false, true }, levels.Select(l => l.gameObject.activeSelf));
        Assert.Same(levels[2], s.RoomManager.m_currentLevel);
    }

    [Fact]
    public void Job11_UnknownIndexOnlyUnlocksAndRestartSilencesEveryLevel()
    {
        FirstScene s = FirstScene.Build();
        AudioTeleportSettings tp = TeleportSetup(s, out _);
        // Level 1 starts Music3, Music0 and Amb8, and selects the second violin sound.
        tp.TelportLevel(1);
        AudioManager.Instance.triggerLock = true;
        // Index 7 matches no level, so the only effect is clearing the trigger lock; level 1's
        // sounds and violin stay as they were.
        tp.TelportLevel(7);
        Assert.False(AudioManager.Instance.triggerLock);
        Assert.True(Playing("Music3") && Playing("Music0") && Playing("Amb8"));
        Assert.Same(tp.playViolin2, s.Player.play_violin);
        // Restart stops every music and ambiance instance and returns the player to the first
        // violin sound.
        tp.Restart();
        Assert.DoesNotContain(StudioHost.Instances, i => i.IsPlaying && (i.Path.Contains("Music") || i.Path.Contains("Amb")));
        Assert.Same(tp.playViolin1, s.Player.play_violin);
    }

    [Fact]
    public void Job11_TeleportControlsMoveThePlayerToTheirStartAndClearTheTrails()
    {
        FirstScene s = InGame();
        // Settings are instantiated as a copy, so changing the start position does not alter the
        // player's shared settings asset.
        PlayerControls controls = UnityEngine.Object.Instantiate(s.Player.Get<PlayerControls>("m_PlayerControlsSetting"))
            .Set("m_StartPosition", new Vector3(20f, 1f, 0f));
        s.Player.SetPlayerControlsTP(controls);
        Engine.Step(2);
        // Two steps are enough to place the player at x = 20 (to 3 decimal places). The movement
        // trail is turned off and the note particles are hidden, so no streak is drawn across the
        // jump.
        Assert.Equal(20f, s.Player.transform.position.x, 3);
        Assert.False(s.Player.Get<TrailRenderer>("m_vfxTrail").enabled);
        Assert.False(s.Player.Get<ParticleSystem>("m_vfxTrailNote").gameObject.activeSelf);
        NoErrors();
    }

    [Fact]
    public void Job12_TextComponentsFollowTheLanguageAndTheChoiceSurvivesAReload()
    {
        FirstScene s = Menu();
        Text play = s.Play.GetComponentInChildren<Text>();
        Assert.Equal("Play", play.text);
        s.UIManager.SetLanguage("French");
        Assert.Equal("Jouer", play.text);
        // Saving preferences before the engine reset is what lets the French choice survive. A new
        // label with id 0 then translates straight into French.
        PlayerPrefs.Save();
        Engine.Reset();
        Assert.Equal("Jouer", Label(null, 0).text);
        NoErrors();
    }

    [Fact]
    public void Job12_TranslationRewritesMarkupAndReportsMissingIds()
    {
        // Stored markup is rewritten on read: [s0] becomes <sprite=0>, and [c#FFD700]...[c]
        // becomes <#FFD700>...</color>, as the saved XML below shows in its stored form.
        Assert.Equal("Press <sprite=0> to <#FFD700>jump</color>", Localization_Setting.GetTranslation(16, Languages.English));
        // Loading the texts records the file's version number (1) in the preferences.
        Assert.Equal(1, PlayerPrefs.GetInt("versionLocalization"));
        // An unknown id gives "miss <id>", and a warning that names the object's label is logged.
        Assert.Equal("miss <99>", Label(null, 99).text);
        Assert.Contains(Debug.Messages, m => m.type == LogType.Warning && m.message.Contains("Label"));
        Localization_Setting.LocalizationDictionary = new Dictionary<int, Dictionary<Languages, string>>
        {
            [1] = new Dictionary<Languages, string> { [Languages.English] = "[c#FF0000]{0}[c] of {1}" },
            [2] = new Dictionary<Languages, string> { [Languages.English] = "" },
        };
        // {0} and {1} are filled with 3 and 5 after the color markup has been rewritten.
        Assert.Equal("<#FF0000>3</color> of 5", Localization_Setting.GetCustomTranslation(1, Languages.English, 3, 5));
        // An id that exists but has no text for the requested language is reported as missing.
        Assert.Equal("miss <1>", Localization_Setting.GetCustomTranslation(1, Languages.French));
        // An empty string counts as an untranslated entry, which gives "no trad <id>" rather than
        // an empty label.
        Assert.Equal("no trad <2>", Localization_Setting.GetTranslation(2, Languages.English));
    }

    [Fact]
    public void Job12_LanguageButtonSwitchesTextMeshLabels()
    {
        GameObject label = MakeUI("Label", null, typeof(TextMeshProUGUI), typeof(Localization_TextMeshProUGUIComponent));
        // Id 8 reads "French" in English and "Français" in French, so the label shows which
        // language is active.
        label.GetComponent<Localization_TextMeshProUGUIComponent>().Set("m_text", label.GetComponent<TextMeshProUGUI>()).Set("m_textId", 8);
        GameObject button = MakeUI("French", null, typeof(Button), typeof(Localization_Button));
        button.GetComponent<Localization_Button>().Set("m_button", button.GetComponent<Button>()).Set("m_languageAssign", Languages.French);
        label.SetActive(true);
        button.SetActive(true);
        Engine.Step();
        Assert.Equal("French", label.GetComponent<TextMeshProUGUI>().text);
        button.GetComponent<Button>().onClick.Invoke();
        Assert.Equal("Français", label.GetComponent<TextMeshProUGUI>().text);
        // The button saves its language under the CurrentLanguage key as the enum's integer value.
        Assert.Equal((int)Languages.French, PlayerPrefs.GetInt("CurrentLanguage"));
    }

    [Fact]
    public void Job12_TextsLoadWhereNoFolderCanBeMadeUnderTheDataPath()
    {
        // A built game's data path can be a packed, read-only file.
        string package = Path.Combine(DataPath, "game.apk");
        Directory.CreateDirectory(DataPath);
        // The game data path points at an empty file, so no folder can be created beneath it. The
        // French text for id 0 must still load.
        File.WriteAllText(package, "");
        Environment.SetEnvironmentVariable("GAME_DATA_PATH", package);
        Assert.Equal("Jouer", Localization_Setting.GetTranslation(0, Languages.French));
    }

    [Fact]
    public void Job12_DictionaryIsSavedBackAsXml()
    {
        Localization_ParseXML.Save_XML_LocalizationDictionary();
        // The dictionary is written to Localization/Resources/LocalizationData.xml under the data
        // path, and the file is then read back as text.
        string xml = File.ReadAllText(Path.Combine(DataPath, "Localization", "Resources", "LocalizationData.xml"));
        Assert.Contains("<version>1</version>", xml);
        // Saving turns the rich-text markup back into the bracket form that the file stores.
        Assert.Contains("<English>Press [s0] to [c#FFD700]jump[c]</English>", xml);
    }

    [Fact]
    public void Job13_PlaceNamePopsInInTheChosenLanguage()
    {
        FirstScene s = InGame();
        GameObject popIn = s.UIManager.Get<GameObject>("m_placeIndicationPopIn");
        Text name = NewText(popIn.transform);
        PlaceIndication place = popIn.AddComponent<PlaceIndication>().Set("m_text", name);
        // The place data holds its English and French names directly, and language 1 picks the
        // French one.
        PlaceIndicationData hub = Asset<PlaceIndicationData>("Hub").Set("m_english", "The Hub").Set("m_french", "Le Hub");
        PlayerPrefs.SetInt("Language", 1);
        popIn.SetActive(true);
        place.UpdateText(hub);
        Assert.Equal("Le Hub", name.text);
        // At 1.5 seconds the pop-in is fully visible. By 3.2 seconds it has faded to 0, and the
        // opacity setter has switched itself off.
        Seconds(1.5f);
        Assert.Equal(1f, popIn.GetComponent<CanvasGroup>().alpha);
        Seconds(1.7f);
        Assert.Equal(0f, popIn.GetComponent<CanvasGroup>().alpha);
        Assert.False(popIn.GetComponent<OpacitySetter>().enabled);
        PlayerPrefs.SetInt("Language", 0);
        // Updating the same place again after the language changes to 0 gives the English name.
        place.UpdateText(hub);
        Assert.Equal("The Hub", name.text);
        // Opening the UI with StartUI hides the place pop-in.
        Press(Action.StartUI);
        Assert.False(popIn.activeSelf);
        NoErrors();
    }

    [Fact]
    public void Job13_InfoboxScalesItsTranslatedTextInAndOut()
    {
        GameObject box = Make("Infobox", null, typeof(Infobox));
        Text text = Label(box.transform, 5);
        box.GetComponent<Infobox>().Set("m_text", text.transform).Set("m_timeFade", 0.5f);
        box.SetActive(true);
        Engine.Step();
        // The infobox starts with its text scaled to zero, hidden until FadeIn is called.
        Assert.Equal(Vector3.zero, text.transform.localScale);
        box.GetComponent<Infobox>().FadeIn();
        // 0.6 seconds is just past the 0.5-second fade, so the scale has reached 1.
        Seconds(0.6f);
        Assert.Equal(Vector3.one, text.transform.localScale);
        // A language change while the box is shown retranslates id 5 at once, without reopening
        // the box.
        Localization_EventManager.ChangeLanguage(Languages.French);
        Assert.Equal("Retour", text.text);
        box.GetComponent<Infobox>().FadeOut();
        Seconds(0.6f);
        Assert.Equal(Vector3.zero, text.transform.localScale);
        NoErrors();
    }
}
