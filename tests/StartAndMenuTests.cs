// Jobs 1-6: boot, splash, menu screens, new game intro, pause, settings.
using System;
using System.Collections.Generic;
using System.Linq;
using com.brirorex.spear;
using FMODUnity;
using Localization;
using nAudio;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;
using Xunit;
using static Inspector;
using Action = RewiredConsts.Action;

/// <summary>
/// Drives the first scene through boot, the splash, the main menu, the new-game intro, pause and
/// settings. At each step it checks the visible state, the saved preferences and the audio calls.
/// Each test builds the scene with FirstScene.Build, advances it with Engine.Step or Seconds, and
/// feeds input through FirstScene.Input, so every assertion holds only at the step count chosen for
/// it. Private fields are read and written through Get and Set. Small helpers read the current
/// selection, the open screen and the player's action delegate.
/// </summary>
public class StartAndMenuTests : GameTest
{
    /// <summary>
    /// Waits 3.4 s, past both the splash end (around frame 180 in Job02) and the 3-second language
    /// apply, so the main menu is open and takes input.
    /// </summary>
    static FirstScene Boot()
    {
        FirstScene scene = FirstScene.Build();
        Seconds(3.4f);
        return scene;
    }

    /// <summary>
    /// Each push sets the axis for one step and zeroes it on the next, so menu navigation sees one
    /// separate edge per push; times 3 moves three entries.
    /// </summary>
    static void Push(int axis, float value, int times = 1)
    {
        for (int i = 0; i < times; i++)
        {
            FirstScene.Input.SetAxis(axis, value);
            Engine.Step();
            FirstScene.Input.SetAxis(axis, 0f);
            Engine.Step();
        }
    }

    static GameObject Selected => EventSystem.current.currentSelectedGameObject;
    /// <summary>
    /// The UI manager's private current-screen field; null when no screen is open.
    /// </summary>
    static GameObject Screen(FirstScene s) => s.UIManager.Get<GameObject>("m_currentScreen");
    /// <summary>
    /// Name of the last method combined into the player's doAction delegate, which the tests read
    /// as the current movement mode, e.g. DoActionAirborn or DoActionGround.
    /// </summary>
    static string Mode(FirstScene s) => s.Player.Get<Delegate>("doAction").GetInvocationList().Last().Method.Name;
    static Text Label(Component item) => item.GetComponentInChildren<Text>(true);
    /// <summary>
    /// Looks only in the first sound bank and returns null when no sound there has that name.
    /// </summary>
    static SoundObject BankSound(FirstScene s, string name) => s.AudioManager.m_soundObjects[0].m_soundObjects.Find(o => o.name == name);
    /// <summary>
    /// First throws when no studio instance has the sound's path, so the sound must have been
    /// played before this is called.
    /// </summary>
    static StudioHost.InstanceInfo Instance(SoundObject sound) => StudioHost.Instances.First(i => i.Path == sound.Path);

    [Fact]
    public void Job01_BootMakesEachManagerOnceAndWritesTheDefaults()
    {
        // Starts from values that boot must overwrite, so the 60 and 1 asserted below come from
        // the scene and not from leftover settings.
        Application.targetFrameRate = -1;
        QualitySettings.vSyncCount = 0;
        // A saved Sound volume is kept by boot and pushed to the Sound VCA, while the unset Music
        // gets 1.
        PlayerPrefs.SetFloat("Sound", 0.4f);
        FirstScene s = FirstScene.Build();
        Engine.Step();
        Assert.Equal(60, Application.targetFrameRate);
        Assert.Equal(1, QualitySettings.vSyncCount);
        Assert.Equal(1f, PlayerPrefs.GetFloat("Music"));
        Assert.Equal(0.4f, StudioHost.VcaVolume("vca:/Sound"));
        Assert.True(TempManager.hasStartGame);
        Assert.Equal(5, TempManager.m_switchSaveData.Count);
        NoErrors();

        // A second copy of each singleton manager is gone one step after it is made, and the
        // scene's originals stay the instances.
        foreach (Type manager in new[] { typeof(GameManager), typeof(UIManager), typeof(EffectManager), typeof(RoomManager), typeof(PoolManager) })
        {
            Component duplicate = Make(manager.Name, null, manager).Active().GetComponent(manager);
            Engine.Step();
            Assert.True(duplicate == null);
        }
        Assert.True(s.GameManager == GameManager.Instance && s.UIManager == UIManager.Instance && s.AudioManager == AudioManager.Instance);
        Assert.True(s.EffectManager == EffectManager.Instance && s.RoomManager == RoomManager.Instance && s.PoolManager == PoolManager.Instance);

        // Loading an empty scene leaves the TempManager alive while the GameManager goes, so only
        // TempManager is carried across scene loads.
        Engine.RegisterScene("TransitionScene", () => { });
        SceneManager.LoadScene("TransitionScene");
        Engine.Step();
        Assert.NotNull(UnityEngine.Object.FindObjectOfType<TempManager>());
        Assert.True(GameManager.Instance == null);

        // Saved prefs survive Engine.Reset, and the next boot reads them.
        PlayerPrefs.Save();
        Engine.Reset();
        Assert.Equal(1f, PlayerPrefs.GetFloat("Music", 0f));
        Assert.Equal(0.4f, PlayerPrefs.GetFloat("Sound", 0f));
    }

    [Theory]
    [InlineData(2, Languages.English, Languages.French, "Play", "Jouer")]
    [InlineData(0, Languages.French, Languages.English, "Jouer", "Play")]
    public void Job01_LanguageFromPrefsAppliedAfterThreeSeconds(int saved, Languages before, Languages after, string textBefore, string textAfter)
    {
        // The saved index is applied only at about three seconds: at 2.9 s the label still shows
        // the language set before the build, and at 3.1 s it shows the saved one.
        PlayerPrefs.SetInt("Language", saved);
        Localization_Setting.CurrentLanguage = before;
        FirstScene s = FirstScene.Build();
        s.UIManager.OpenScreen(s.MainMenu);
        Seconds(2.9f);
        Assert.Equal(textBefore, Label(s.Play).text);
        Seconds(0.2f);
        Assert.Equal(after, Localization_Setting.CurrentLanguage);
        Assert.Equal(textAfter, Label(s.Play).text);
    }

    [Fact]
    public void Job02_SplashFadesInWaitsFadesOutThenOpensTheMenu()
    {
        FirstScene s = FirstScene.Build();
        CanvasGroup group = s.Splash.GetComponent<CanvasGroup>();
        int endFrame = 0;
        // endFrame stays 0 until OnEndFade fires, so it records the frame the splash finished on.
        s.Splash.GetComponent<SplashScreen>().Get<UnityEvent>("OnEndFade").AddListener(() => endFrame = Time.frameCount);
        // The asserted ranges imply a fade-in, a hold and a fade-out of roughly 60 steps each:
        // alpha near 0.5 at step 30, 1 by step 90, near 0.5 again at step 152, and 0 with the
        // event near step 180.
        Engine.Step(30);
        float rising = group.alpha;
        Engine.Step(10);
        Assert.InRange(rising, 0.45f, 0.55f);
        Assert.True(group.alpha > rising);
        Engine.Step(50);
        Assert.Equal(1f, group.alpha);
        Engine.Step(62);
        float falling = group.alpha;
        Engine.Step(10);
        Assert.InRange(falling, 0.45f, 0.55f);
        Assert.True(group.alpha < falling);
        Engine.Step(17);
        // After 179 steps the end event has not fired; it must fire within the next five, on
        // frames 180 to 183.
        Assert.Equal(0, endFrame);
        Engine.Step(5);
        Assert.InRange(endFrame, 180, 183);
        Assert.Equal(0f, group.alpha);
        Assert.False(s.Splash.activeSelf);
        Assert.Same(s.MainMenu, Screen(s));
        NoErrors();
    }

    [Fact]
    public void Job02_FadeOutParentFadesTheParentGroup()
    {
        GameObject parent = MakeUI("Parent", null, typeof(CanvasGroup));
        GameObject child = MakeUI("Splash", parent.transform, typeof(CanvasGroup), typeof(SplashScreen)).Active();
        // With m_isfadeOutParent set, the fade-out acts on the parent group, and the child stays
        // at alpha 1.
        child.GetComponent<SplashScreen>().Set("m_duration", 1f).Set("m_durationWait", 1f).Set("m_isfadeOutParent", true)
            .Set("m_canvasGroup", child.GetComponent<CanvasGroup>()).Set("m_canvasGroupParent", parent.GetComponent<CanvasGroup>());
        parent.SetActive(true);
        // A 1 s fade-in plus a 1 s wait puts 2.55 s about 0.55 s into the parent's 1 s fade-out,
        // near alpha 0.45, inside the asserted 0.4 to 0.6.
        Seconds(2.55f);
        Assert.Equal(1f, child.GetComponent<CanvasGroup>().alpha);
        Assert.InRange(parent.GetComponent<CanvasGroup>().alpha, 0.4f, 0.6f);
    }

    [Fact]
    public void Job03_MenuOpensScreensGoesBackClosesAndQuits()
    {
        FirstScene s = Boot();
        Assert.Same(s.Play.gameObject, Selected);
        Assert.True(s.UIManager.Get<Camera>("m_cameraUI").enabled);
        // While the menu is open gameplay input is blocked, so a held Jump does not reach
        // InputSettings.
        FirstScene.Input.SetButton(Action.Jump, true);
        Engine.Step();
        Assert.False(s.InputSettings.InputJump);

        // One step down from Play reaches the settings button; Submit opens Settings with Language
        // selected, and Cancel returns with the settings button selected again.
        Push(Action.MoveVertical_UI, -1f);
        Press(Action.Submit);
        Assert.True(s.Settings.activeSelf);
        Assert.False(s.MainMenu.activeSelf);
        Assert.Same(s.Language.gameObject, Selected);
        Press(Action.Cancel);
        Assert.True(s.MainMenu.activeSelf);
        Assert.False(s.Settings.activeSelf);
        Assert.Same(s.SettingsButton.gameObject, Selected);

        // Closing the screen also turns off the UI camera and gives Jump back to the player;
        // reopening the menu selects Play again.
        s.UIManager.CloseScreen(true);
        Engine.Step();
        Assert.False(s.MainMenu.activeSelf || s.UIManager.isMainMenuActive || s.UIManager.Get<Camera>("m_cameraUI").enabled);
        Assert.True(s.InputSettings.InputJump);
        s.UIManager.OpenScreen(s.MainMenu);
        Engine.Step();
        Assert.Same(s.Play.gameObject, Selected);

        // Three steps down from Play reach the quit entry, which the engine records as a quit
        // request.
        Push(Action.MoveVertical_UI, -1f, 3);
        Press(Action.Submit);
        Assert.True(Engine.QuitRequested);
        NoErrors();
    }

    [Fact]
    public void Job04_PlayRunsTheIntroThenHandsThePlayerOver()
    {
        FirstScene s = Boot();
        // The first curtain gets a known width so its x position can be checked during and after
        // the intro.
        RectTransform curtain = s.CharacterIntro.GetComponent<CharacterIntro>().Get<List<RectTransform>>("curtains")[0];
        curtain.sizeDelta = new Vector2(100f, 0f);
        GameObject asleep = Make("HubAsleep", null).Active();
        // The hub is active before Play, so after the intro the room's visual container is
        // expected to be the asleep object.
        Make<HubRoom>("Hub").Set("m_room", s.Room).Set("m_hubAsleep", asleep).Set("m_hubAwake", Make("HubAwake", null)).gameObject.SetActive(true);
        Press(Action.Submit);
        Assert.Same(s.CharacterIntro, Screen(s));
        // Held movement is ignored during the intro, so the player stays at x 0.
        FirstScene.Input.SetAxis(Action.MoveHorizontal, 1f);
        Seconds(2.3f);
        Assert.Equal(0f, s.Player.transform.position.x);
        Assert.Equal(0.7f, s.CharacterIntro.GetComponent<CanvasGroup>().alpha, 2);
        Assert.Equal(-60f, curtain.position.x, 1);

        // Steps until the intro screen deactivates, at most 300 steps; by then the player is
        // airborne, the intro's group, blur and curtains have faded, and a cinematic timeline is
        // running.
        for (int i = 0; i < 300 && s.CharacterIntro.activeSelf; i++) Engine.Step();
        Assert.Equal("DoActionAirborn", Mode(s));
        Assert.True(s.CharacterIntro.GetComponent<CanvasGroup>().alpha < 0.05f);
        Assert.True(s.MainCamera.GetComponent<BlurOptimized>().blurSize < 0.1f);
        Assert.True(curtain.position.x < -150f);
        Assert.True(Screen(s) == null && !s.UIManager.isMainMenuActive);
        Assert.True(s.GameManager.isInCinematic && s.GameManager.isCustomTimeLineActive);
        Assert.Same(asleep.transform, s.Room.ContainerGraphicVisual);
        Assert.Equal("DoActionFollowPlayer", s.MainCamera.Get<Delegate>("m_doAction").Method.Name);

        // After the timeline the cinematic flags clear, and the still-held move input walks the
        // player past x 5.
        Seconds(1.2f);
        Assert.False(s.GameManager.isInCinematic || s.GameManager.isCustomTimeLineActive);
        Assert.Equal("DoActionGround", Mode(s));
        Assert.True(s.Player.transform.position.x > 5f);
    }

    [Fact]
    public void Job04_IntroGateShakesClosesAndEnds()
    {
        FirstScene s = FirstScene.Build();
        // A spring shake with a flat zero curve and a 0.5 s 3D shake keep the shaking short, so
        // the close can be measured.
        SpringShakeData spring = Asset<SpringShakeData>().Set("_duration", 0.2f).Set("_springCurve", AnimationCurve.Linear(0f, 0f, 1f, 0f));
        s.EffectManager.ShakeManager.m_springShake.Set("m_elements", new[] { new ShakeElement { data = spring } });
        int ended = 0;
        GridDoor_Intro gate = Make<GridDoor_Intro>("Gate").Set("m_curveCloseDoor", AnimationCurve.Linear(0f, 0f, 1f, 1f))
            .Set("m_endPos", new Vector3(0f, -4f, 0f)).Set("m_shake3DData", Asset<Shake3DData>().Set("_duration", 0.5f));
        gate.Get<UnityEvent>("OnEndGrid").AddListener(() => ended++);
        gate.gameObject.SetActive(true);
        Engine.Step();
        // The close follows a linear curve to m_endPos y -4: it is about halfway by 1 s and done
        // by 1.7 s, with OnEndGrid fired once and the component disabled.
        gate.SetActionShakeDoor();
        Seconds(1f);
        Assert.InRange(gate.transform.localPosition.y, -2.5f, -1.5f);
        Seconds(0.7f);
        Assert.Equal(-4f, gate.transform.localPosition.y, 2);
        Assert.Equal(1, ended);
        Assert.False(gate.enabled);
        NoErrors();
    }

    [Fact]
    public void Job05_PauseDuringPlayThenResume()
    {
        FirstScene s = Boot();
        // At the main menu Start does not pause: the menu stays the current screen and time keeps
        // running.
        Press(Action.StartUI);
        Assert.Same(s.MainMenu, Screen(s));
        Assert.Equal(1f, Time.timeScale);
        Press(Action.Submit);
        // 4.5 s lets the intro and its timeline end, so pause is allowed.
        Seconds(4.5f);
        SoundObject die = BankSound(s, "Player_Die 0");
        // A sound playing at pause time must be paused with the game and resumed afterwards.
        AudioManager.Instance.PlaySoundOnce(die);

        // Pausing stops time, blurs the camera, sets the Pause parameter to 1, plays the pause-in
        // one-shot and starts the pause music; Cancel reverses each of these.
        Press(Action.StartUI);
        Assert.Equal(0f, Time.timeScale);
        Assert.Same(s.PauseMenu, Screen(s));
        Assert.True(s.GameManager.isInPause && s.MainCamera.GetComponent<BlurOptimized>().enabled);
        Assert.Equal(1f, StudioHost.GlobalParameter("Pause"));
        Assert.Contains(StudioHost.OneShots, o => o.path == s.PauseIn.Path);
        Assert.True(Instance(die).IsPaused);
        Assert.Contains(s.PauseMusic.Path, StudioHost.Playing);

        Press(Action.Cancel);
        Assert.Equal(1f, Time.timeScale);
        Assert.False(s.GameManager.isInPause || s.MainCamera.GetComponent<BlurOptimized>().enabled);
        Assert.Null(Screen(s));
        Assert.Equal(0f, StudioHost.GlobalParameter("Pause"));
        Assert.Contains(StudioHost.OneShots, o => o.path == s.PauseOut.Path);
        Assert.DoesNotContain(s.PauseMusic.Path, StudioHost.Playing);
        Assert.False(Instance(die).IsPaused);
        NoErrors();
    }

    [Fact]
    public void Job05_PauseDuringTheIntroShowsThePauseDisabledPopIn()
    {
        FirstScene s = Boot();
        // StartGame with the menu closed gives the state in which pause is refused.
        s.UIManager.CloseScreen(true);
        s.GameManager.StartGame();
        Engine.Step();
        GameObject popIn = s.UIManager.Get<GameObject>("m_pauseDisablePopIn");
        // Start is refused here: no pause and time runs. The pop-in is fully opaque at 1.5 s and
        // gone with its OpacitySetter disabled by 3.1 s.
        Press(Action.StartUI);
        Assert.False(s.GameManager.isInPause);
        Assert.Equal(1f, Time.timeScale);
        Assert.True(popIn.activeSelf);
        Seconds(1.5f);
        Assert.Equal(1f, popIn.GetComponent<CanvasGroup>().alpha);
        Seconds(1.6f);
        Assert.Equal(0f, popIn.GetComponent<CanvasGroup>().alpha);
        Assert.False(popIn.GetComponent<OpacitySetter>().enabled);
        Assert.False(s.PauseMenu.activeSelf);
    }

    [Fact]
    public void Job05_PopInLoopsBackToItsFadeOrStopsAfterItsLastPhase()
    {
        var log = new List<string>();
        // The flags are fade-in, wait and loop. By 3.3 s only the looping setter has cycled back
        // through a fade-in and is still enabled; the other two stop after their last phase.
        OpacitySetter looping = PopIn("Looping", true, false, true, log);
        OpacitySetter outOnly = PopIn("OutOnly", false, false, false, log);
        OpacitySetter outAndWait = PopIn("OutAndWait", false, true, false, log);
        Seconds(3.3f);
        Assert.Equal(new[] { "OnEndFadeOut", "OnEndFadeIn", "OnEndFadeOut" }, log.Where(e => e.StartsWith("Looping")).Select(e => e.Split(' ')[1]));
        Assert.True(looping.enabled);
        Assert.Equal(new[] { "OutOnly OnEndFadeOut" }, log.Where(e => e.StartsWith("OutOnly")));
        Assert.Equal(new[] { "OutAndWait OnEndFadeOut", "OutAndWait OnEndFadeWait" }, log.Where(e => e.StartsWith("OutAndWait")));
        Assert.False(outOnly.enabled || outAndWait.enabled);
        Assert.Equal(1f, outOnly.GetComponent<CanvasGroup>().alpha);
    }

    /// <summary>
    /// Each end event logs the object name and the event name, so the shared log can be split by
    /// object.
    /// </summary>
    static OpacitySetter PopIn(string name, bool fadeIn, bool wait, bool loop, List<string> log)
    {
        GameObject go = Make(name, null, typeof(CanvasGroup), typeof(OpacitySetter));
        OpacitySetter fader = go.GetComponent<OpacitySetter>().Set("m_canvasGroup", go.GetComponent<CanvasGroup>())
            .Set("m_canFadeIn", fadeIn).Set("m_canWaitBetweenFade", wait).Set("m_canLoop", loop);
        // A foreach variable is fresh in each iteration, so each listener logs its own event name.
        foreach (string e in new[] { "OnEndFadeOut", "OnEndFadeWait", "OnEndFadeIn" })
            fader.Get<UnityEvent>(e).AddListener(() => log.Add(name + " " + e));
        go.SetActive(true);
        return fader;
    }

    [Fact]
    public void Job06_SettingsAreSavedAndShownAtTheNextBoot()
    {
        FirstScene s = Boot();
        Push(Action.MoveVertical_UI, -1f);
        Press(Action.Submit);
        // Opened from the main menu, the close-pause button stays disabled; Job06's pause test
        // checks the opposite.
        Assert.False(s.Settings.GetComponent<SettingsScreen>().Get<ButtonController>("m_buttonControllerClosePause").enabled);
        // Right on the Language entry moves to index 1, which is saved and applied at once, so the
        // music label turns French.
        Push(Action.MoveHorizontal_UI, 1f);
        Assert.Equal(1, PlayerPrefs.GetInt("Language"));
        Assert.Equal(Languages.French, Localization_Setting.CurrentLanguage);
        Assert.Equal("Musique", Label(s.MusicSlider).text);
        // Three steps down reach the music slider, and one step left saves the music value down to
        // 0.9.
        Push(Action.MoveVertical_UI, -1f, 3);
        Push(Action.MoveHorizontal_UI, -1f);
        Assert.Equal(0.9f, PlayerPrefs.GetFloat("Music"), 3);

        PlayerPrefs.Save();
        // After a reset and a fresh boot, the language entry and the slider show the saved values.
        Engine.Reset();
        s = FirstScene.Build();
        Engine.Step();
        Assert.Same(s.MainMenu, Screen(s));
        Push(Action.MoveVertical_UI, -1f);
        Press(Action.Submit);
        Assert.Equal("French", s.Language.Get<Text>("m_text").text);
        Assert.Equal(0.9f, s.MusicSlider.value, 3);
        NoErrors();
    }

    [Fact]
    public void Job06_SettingsOpenedFromPauseEnableTheClosePauseButton()
    {
        FirstScene s = Boot();
        s.UIManager.CloseScreen(true);
        // Start during play opens pause; one step down and Submit open Settings from there, which
        // enables the close-pause button.
        Press(Action.StartUI);
        Push(Action.MoveVertical_UI, -1f);
        Press(Action.Submit);
        Assert.Same(s.Settings, Screen(s));
        Assert.True(s.Settings.GetComponent<SettingsScreen>().Get<ButtonController>("m_buttonControllerClosePause").enabled);
    }

    [Fact]
    public void Job06_ToggleAndTrumpetFollowTheirSettings()
    {
        FirstScene s = Boot();
        // Music is set before the trumpet reads it. The asserted scales, 0.65 at 0.5 and 0.72 at
        // 0.6, both fit scale = 0.3 + 0.7 × value.
        PlayerPrefs.SetFloat("Music", 0.5f);
        CustomToggle toggle = MakeUI("ShakeToggle", s.Settings.transform, typeof(CustomToggle)).Active().GetComponent<CustomToggle>();
        toggle.dataName = "ShakeScreen";
        toggle.index = 1;
        GameObject icon = MakeUI("Trumpet", s.Settings.transform).Active();
        TrumpetsUI trumpet = MakeUI("TrumpetUI", s.Settings.transform, typeof(TrumpetsUI)).GetComponent<TrumpetsUI>()
            .Set("m_slider", s.MusicSlider).Set("m_saveName", "Music").Set("rectTransform", icon.GetComponent<RectTransform>());
        trumpet.gameObject.SetActive(true);
        // Slider changes call UpdateScaleValue, which is how the second scale is reached.
        s.MusicSlider.onValueChanged.AddPersistentListener(v => trumpet.UpdateScaleValue());
        s.UIManager.OpenScreen(s.Settings);
        Engine.Step();
        Assert.Equal(0.65f, icon.transform.localScale.x, 3);

        EventSystem.current.SetSelectedGameObject(toggle.gameObject);
        // Submitting the toggle sets ShakeScreen to 1, and the entry named after its data key
        // shows Off.
        Press(Action.Submit);
        Assert.Equal(1, PlayerPrefs.GetInt("ShakeScreen"));
        Assert.Equal("Off", s.Settings.transform.Find("ShakeScreen/Value").GetComponent<Text>().text);

        EventSystem.current.SetSelectedGameObject(s.MusicSlider.gameObject);
        // One step right moves Music from 0.5 to 0.6, saved at once.
        Push(Action.MoveHorizontal_UI, 1f);
        Assert.Equal(0.6f, PlayerPrefs.GetFloat("Music"), 3);
        Assert.Equal(0.72f, icon.transform.localScale.x, 3);
    }

    [Fact]
    public void Job06_SelectionIsReachedByAutomaticNavigation()
    {
        FirstScene s = Boot();
        s.UIManager.OpenScreen(s.Settings);
        Engine.Step();
        // Neither object has explicit links, so Up from the button at y -140 must find Quality 40
        // units above through automatic navigation.
        GameObject quality = MakeUI("Quality", s.Settings.transform, typeof(HorizontalSelection)).At(0f, -100f).Active();
        GameObject button = MakeUI("Button", s.Settings.transform, typeof(CustomButton)).At(0f, -140f).Active();
        EventSystem.current.SetSelectedGameObject(button);
        Push(Action.MoveVertical_UI, 1f);
        Assert.Same(quality, Selected);
    }
}
