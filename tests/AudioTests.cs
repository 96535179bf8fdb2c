// Jobs 34-36: the FMOD wrapper (AudioManager, SoundObject, Params, banks, VCAs), the sound emitters
// and hooks, and the global parameters driven by the player's position.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using FMOD.Studio;
using FMODUnity;
using nAudio;
using UnityEngine;
using Xunit;
using static Inspector;

/// <summary>
/// The tests drive the audio code, then read StudioHost's records of instances, playing event
/// paths, one-shots, VCA volumes and global parameters to check what reached the Studio side.
/// </summary>
public class AudioTests : GameTest
{
    /// <summary>
    /// Every parameter added here is activated and capped at 100, so a test that sends 250 can
    /// expect 100 back. The path gets the "event:/" prefix that the invalid-path test leaves out.
    /// </summary>
    static SoundObject Sound(string name, params string[] parameters)
    {
        SoundObject sound = Asset<SoundObject>(name).Set("m_path", "event:/" + name);
        foreach (string p in parameters) sound.m_parameters.Add(new Params { m_isActivated = true, m_parameterName = p, m_maxValue = 100f });
        return sound;
    }

    // One bank per array, as FirstScene.BuildAudio and BuildGameManager set them.
    static AudioManager Manager(params SoundObject[][] banks)
    {
        // The manager is returned without being activated, so callers can add VCAs or other
        // entries before they call SetActive(true).
        AudioManager manager = Make<AudioManager>("AudioManager");
        manager.gameObject.tag = "AudioManager";
        for (int i = 0; i < banks.Length; i++)
        {
            BankObject bank = Asset<BankObject>("Bank" + i).Set("m_bankName", "Bank" + i);
            manager.m_bankObjects.Add(bank);
            manager.m_soundObjects.Add(new BankSoundObject { m_bankObject = bank, m_soundObjects = banks[i].ToList() });
        }
        return manager;
    }

    /// <summary>
    /// Single throws when no instance, or more than one instance, shares the sound's handle, so a
    /// missing or duplicated instance fails the calling test here.
    /// </summary>
    static StudioHost.InstanceInfo Live(SoundObject sound) =>
        StudioHost.Instances.Single(i => i.EventInstance.handle == sound.EventInstance.handle);

    /// <summary>
    /// The parameter name is the asset name, so tests can look up StudioHost.GlobalParameter by the
    /// same string, with a default range of 0 to 1.
    /// </summary>
    static SoundGlobalParameter Global(string name, float max = 1f) =>
        Asset<SoundGlobalParameter>(name).Set("m_parameterName", name).Set("m_maxValue", max);

    /// <summary>
    /// The trigger box is centred at (x, 1) and is width wide, so it spans x − width/2 to x +
    /// width/2. For example, x 15 with width 10 covers 10 to 20.
    /// </summary>
    static T Zone<T>(string name, float x, float width) where T : Component
    {
        GameObject zone = Make(name, null, typeof(BoxCollider2D), typeof(T)).At(x, 1f);
        zone.GetComponent<BoxCollider2D>().isTrigger = true;
        zone.GetComponent<BoxCollider2D>().size = new Vector2(width, 6f);
        return zone.GetComponent<T>();
    }

    /// <summary>
    /// The body is moved straight to the new place, and three steps then give the engine frames to
    /// report any trigger enter or exit.
    /// </summary>
    static void MoveTo(Component body, float x)
    {
        body.transform.position = new Vector3(x, 1f, 0f);
        Engine.Step(3);
    }

    /// <summary>
    /// Parameter values can be set by name or by index, and the second value, 250, is capped at
    /// Layer's maximum of 100. While the sound is paused it drops out of StudioHost.Playing. A
    /// VCA's volume goes to "vca:/" plus its name and is capped at m_volumeMax, so 3 becomes 0.8.
    /// </summary>
    [Fact]
    public void Job34_SoundPlaysTakesParametersPausesAndStops()
    {
        SoundObject music = Sound("Music/Theme", "Intensity", "Layer");
        SoundVCAObject vca = Asset<SoundVCAObject>("Music").Set("m_vcaName", "Music").Set("m_volumeMax", 0.8f);
        AudioManager manager = Manager(new[] { music });
        manager.m_soundVCA.Add(vca);
        // The VCA is added to m_soundVCA before activation, so it is already listed when the
        // manager starts.
        manager.gameObject.SetActive(true);

        music.Play(null);
        StudioHost.InstanceInfo live = Live(music);
        Assert.Equal(new[] { "event:/Music/Theme" }, StudioHost.Playing);
        Assert.True(music.IsPlaying);
        music.ChangeParameter("Intensity", 40f);
        music.ChangeParameter(1, 250f);
        Assert.Equal(40f, live.Parameters["Intensity"]);
        Assert.Equal(100f, live.Parameters["Layer"]);
        music.Pause();
        Assert.True(live.IsPaused);
        Assert.Empty(StudioHost.Playing);
        music.UnPause();
        music.Stop();
        Assert.False(live.IsPlaying || music.IsPlaying);

        vca.Volume = 0.5f;
        Assert.Equal(0.5f, StudioHost.VcaVolume("vca:/Music"));
        vca.Volume = 3f;
        Assert.Equal(0.8f, StudioHost.VcaVolume("vca:/Music"));
        NoErrors();
    }

    /// <summary>
    /// The string form is "sound,parameter,value". The sound is a name or an index counted from 0
    /// across all banks in order, and the parameter is a name or an index from 0. Sounds a, b and c
    /// are indices 0, 1 and 2, and c sits in the second bank. "1,1,5" therefore sets b's second
    /// parameter, Q, to 5, and "2,Q,7" sets c.Q to 7.
    /// </summary>
    [Fact]
    public void Job34_StringFormAndSoundIndexReachTheRightSound()
    {
        SoundObject a = Sound("A", "P"), b = Sound("B", "P", "Q"), c = Sound("C", "Q");
        AudioManager manager = Manager(new[] { a, b }, new[] { c });
        manager.gameObject.SetActive(true);

        manager.ChangeParameterValue("1,1,5");
        manager.ChangeParameterValue("2,Q,7");
        manager.ChangeParameterValue("A,0,3");
        manager.ChangeParameterValue("B,P,4");
        Assert.Equal(3f, Live(a).Parameters["P"]);
        Assert.Equal(new[] { 4f, 5f }, new[] { Live(b).Parameters["P"], Live(b).Parameters["Q"] });
        Assert.Equal(7f, Live(c).Parameters["Q"]);

        // The same running index selects c for play, pause and stop, and index 1 selects b for the
        // one-shot at (2, 3, 0).
        manager.PlaySound(2);
        Assert.Equal(new[] { "event:/C" }, StudioHost.Playing);
        manager.PauseSound(2);
        Assert.True(Live(c).IsPaused);
        manager.StopSound(2);
        Assert.False(Live(c).IsPlaying);
        manager.PlayOneShot(1, new Vector3(2f, 3f, 0f));
        Assert.Equal(("event:/B", new Vector3(2f, 3f, 0f)), StudioHost.OneShots.Single());
    }

    /// <summary>
    /// The values are written with dots while the current culture uses a decimal comma, and they
    /// must still read as 2.5, 1.5 and 0.25. The finally block restores the culture so later tests
    /// are not affected.
    /// </summary>
    [Fact]
    public void Job34_StringFormReadsADottedValueUnderACommaCulture()
    {
        SoundObject a = Sound("A", "P", "Q", "R");
        Manager(new[] { a }).gameObject.SetActive(true);
        CultureInfo culture = CultureInfo.CurrentCulture;
        try
        {
            CultureInfo.CurrentCulture = new CultureInfo("fr-FR");
            AudioManager.Instance.ChangeParameterValue("A,P,2.5");
            // The index form sets parameter 1 of a, which is Q, and the name form sets R.
            a.ChangeParameter("1,1.5");
            a.ChangeParameterWithName("R,0.25");
        }
        finally
        {
            CultureInfo.CurrentCulture = culture;
        }
        Assert.Equal(new[] { 2.5f, 1.5f, 0.25f }, new[] { Live(a).Parameters["P"], Live(a).Parameters["Q"], Live(a).Parameters["R"] });
    }

    /// <summary>
    /// A null entry sits between two sounds in the same bank, and the sound after it must still be
    /// found by name without any error being logged.
    /// </summary>
    [Fact]
    public void Job34_AnEmptySlotInASoundListLeavesTheOtherSoundsRegistered()
    {
        SoundObject a = Sound("A"), b = Sound("B");
        AudioManager manager = Manager(new[] { a, null, b });
        manager.gameObject.SetActive(true);

        manager.PlaySound("B");
        Assert.Equal(new[] { "event:/B" }, StudioHost.Playing);
        NoErrors();
    }

    /// <summary>
    /// A second PlayOnce on a sound that is already playing does not start it again, so StartCount
    /// stays 1, while Play starts it again and raises StartCount to 2.
    /// </summary>
    [Fact]
    public void Job34_PlayOnceLeavesAPlayingSoundAndPlayRestartsIt()
    {
        SoundObject jingle = Sound("Jingle");
        Manager(new[] { jingle }).gameObject.SetActive(true);

        jingle.PlayOnce();
        jingle.PlayOnce();
        Assert.Equal(1, Live(jingle).StartCount);
        jingle.Play(null);
        Assert.Equal(2, Live(jingle).StartCount);
        Assert.True(Live(jingle).IsPlaying);
    }

    /// <summary>
    /// Each clone gets its own instance, with a handle that differs from the parent's, and starts
    /// with the parent's current parameter value of 2. After the parent plays, all three instances
    /// are playing. A later parameter change on the parent reaches both clones, and Stop on the
    /// parent stops all three.
    /// </summary>
    [Fact]
    public void Job34_ClonesFollowTheirParent()
    {
        SoundObject steps = Sound("Steps", "Material");
        Manager(new[] { steps }).gameObject.SetActive(true);
        steps.ChangeParameter(0, 2f);
        SoundObject clone = steps.Clone();
        SoundObject second = steps.Clone();

        Assert.NotEqual(steps.EventInstance.handle, clone.EventInstance.handle);
        Assert.Equal(2f, Live(clone).Parameters["Material"]);
        steps.Play(null);
        steps.ChangeParameter(0, 6f);
        Assert.Equal(3, StudioHost.Playing.Count());
        Assert.Equal(new[] { 6f, 6f }, new[] { Live(clone).Parameters["Material"], Live(second).Parameters["Material"] });
        steps.Stop();
        Assert.Empty(StudioHost.Playing);
    }

    /// <summary>
    /// With a maximum of 10, the inputs 3, 8, 8, 20, 5 produce change events 3, 8, 10, 5: the
    /// repeated 8 fires nothing and 20 is capped to 10. The Superior compare event with threshold 5
    /// fires only for values strictly above 5, namely 8 and 10. It does not fire for 5.
    /// </summary>
    [Fact]
    public void Job34_ParameterEventsFireOnChangeAndCompareEventsPastTheirThreshold()
    {
        var changes = new List<float>();
        var past = new List<float>();
        var changed = new ParameterEvent();
        changed.AddListener(changes.Add);
        var above = new ParameterCompareEvent().Set("m_operator", ParameterCompareEvent.E_CompareOperator.Superior).Set("m_compareValue", 5f);
        above.Get<ParameterEvent>("m_event").AddListener(past.Add);
        SoundObject engine = Sound("Engine", "Speed");
        engine.m_parameters[0].Set("m_maxValue", 10f).Set("m_parameterEvent", new[] { changed }).Set("m_compareParameterEvent", new[] { above });
        Manager(new[] { engine }).gameObject.SetActive(true);

        foreach (float v in new[] { 3f, 8f, 8f, 20f, 5f }) engine.ChangeParameter(0, v);

        Assert.Equal(new[] { 3f, 8f, 10f, 5f }, changes);
        Assert.Equal(new[] { 8f, 10f }, past);
    }

    /// <summary>
    /// A sound whose path is empty, or whose path lacks the "event:/" prefix, logs "&lt;name&gt;
    /// has an Invalid Path" and gets no instance. Only Good appears in StudioHost.Instances, and
    /// play calls on the other two do nothing.
    /// </summary>
    [Fact]
    public void Job34_SoundWithoutAnEventPathLogsAndPlaysNothing()
    {
        SoundObject empty = Asset<SoundObject>("Empty");
        SoundObject folder = Asset<SoundObject>("Folder").Set("m_path", "Music/Theme");
        SoundObject good = Sound("Good");
        Manager(new[] { empty, folder, good }).gameObject.SetActive(true);

        Assert.Contains(Debug.Messages, m => m.message.Contains("Empty has an Invalid Path"));
        Assert.Contains(Debug.Messages, m => m.message.Contains("Folder has an Invalid Path"));
        empty.Play(null);
        folder.PlayOnce();
        Assert.False(empty.IsPlaying || folder.IsPlaying);
        Assert.Equal(new[] { "event:/Good" }, StudioHost.Instances.Select(i => i.Path));
        Assert.Empty(StudioHost.Playing);
        NoErrors();
    }

    /// <summary>
    /// Every marker reaches OnMarker with its name and timeline position. Only the marker named by
    /// Marker.BRIK_LD_TO_PLAY also invokes the brick entry registered for that sound, which fires
    /// exactly once.
    /// </summary>
    [Fact]
    public void Job34_TimelineMarkerRaisesOnMarkerAndTheBrickEvent()
    {
        SoundObject beat = Sound("Beat");
        AudioManager manager = Manager(new[] { beat });
        manager.gameObject.SetActive(true);
        var markers = new List<(string, int)>();
        beat.OnMarker.AddListener(p => markers.Add((p.name, p.position)));
        int bricks = 0;
        var brick = new Marker.SoundObjectMarker { m_soundObject = beat };
        brick.BrikLDToPlay.AddListener(() => bricks++);
        manager.Marker.m_soundObjectMarkers.Add(brick);

        StudioHost.RaiseMarker(beat.EventInstance, "Drop", 1200);
        StudioHost.RaiseMarker(beat.EventInstance, Marker.BRIK_LD_TO_PLAY, 2400);

        Assert.Equal(new[] { ("Drop", 1200), ("BrikLDToPlay", 2400) }, markers);
        Assert.Equal(1, bricks);
        NoErrors();
    }

    /// <summary>
    /// Unloading the bank releases its sounds' instances, so none remain and the sound stops
    /// playing. Loading the bank again recreates one instance for the same path.
    /// </summary>
    [Fact]
    public void Job34_BankUnloadReleasesItsSoundsAndLoadMakesThemAgain()
    {
        SoundObject wind = Sound("Wind");
        AudioManager manager = Manager(new[] { wind });
        manager.gameObject.SetActive(true);
        wind.Play(null);

        manager.m_bankObjects[0].UnLoad();
        Assert.Empty(StudioHost.Instances);
        Assert.False(wind.IsPlaying);
        manager.m_bankObjects[0].Load();
        Assert.Equal(new[] { "event:/Wind" }, StudioHost.Instances.Select(i => i.Path));
    }

    /// <summary>
    /// soundObjectIsUnique set to false gives the emitter its own instance rather than the shared
    /// sound's instance, and UpdateTransform keeps that instance at the walker's position. The
    /// persistent listeners play emitter 0 when the Walk state is entered and stop it when the
    /// state is left.
    /// </summary>
    [Fact]
    public void Job35_AnimationStatePlaysItsEmitterOwnCloneFollowingTheObject()
    {
        SoundObject step = Sound("Step");
        Manager(new[] { step }).gameObject.SetActive(true);
        GameObject walker = Make("Walker", null, typeof(Animator), typeof(MultiSoundObjectEmitter)).At(4f, 2f);
        SoundObjectEmitter emitter = Make<SoundObjectEmitter>("Emitter", walker.transform)
            .Set("soundObject", step).Set("soundObjectIsUnique", false).Set("UpdateTransform", true);
        emitter.gameObject.SetActive(true);
        walker.GetComponent<MultiSoundObjectEmitter>().emitters.Add(emitter);
        AnimationSound steps = Asset<AnimationSound>("Steps");
        steps.OnStateEnterEvent.AddPersistentListener(() => steps.Play(0));
        steps.OnStateExitEvent.AddPersistentListener(() => steps.Stop(0));
        Animator animator = walker.GetComponent<Animator>();
        animator.AddState("Idle");
        // Walk is added with a length of 0.5 and Idle as the state that follows it, so after
        // Seconds(0.5f) the state exits and the sound stops.
        animator.AddState("Walk", 0.5f, "Idle");
        animator.AddBehaviour("Walk", steps);
        walker.SetActive(true);

        animator.Play("Walk");
        Engine.Step(2);
        StudioHost.InstanceInfo own = StudioHost.Instances.Single(i => i.IsPlaying);
        Assert.NotEqual(step.EventInstance.handle, own.EventInstance.handle);
        Assert.Equal(new Vector3(4f, 2f, 0f), own.Position);
        walker.transform.position = new Vector3(6f, 2f, 0f);
        Engine.Step();
        Assert.Equal(new Vector3(6f, 2f, 0f), own.Position);
        Seconds(0.5f);
        Assert.False(own.IsPlaying);
        // Deactivating the walker must release the emitter's instance as well as stop it.
        walker.SetActive(false);
        Assert.True(own.IsReleased);
        NoErrors();
    }

    /// <summary>
    /// The door zone spans 4 to 6. Entering it from 0 starts the door sound. Leaving back to 0,
    /// which is the left side, fires no exit one-shot. Passing through to 10, the right side set by
    /// TriggerSens2, fires exactly one.
    /// </summary>
    [Fact]
    public void Job35_SoundEventExitFiresOnlyWhenLeavingByItsSide()
    {
        SoundObject door = Sound("Door");
        Manager(new[] { door }).gameObject.SetActive(true);
        SoundEvent hook = Zone<SoundEvent>("Door", 5f, 2f).Set("TriggerSens2", Sens2.RIGHT);
        hook.OnTriggerEnter2DEvent.AddPersistentListener(door.PlayWithoutTransform);
        hook.OnTriggerExit2DEvent.AddPersistentListener(door.PlayOneShotWithoutTransform);
        hook.gameObject.SetActive(true);
        GameObject body = Make("Body", null, typeof(Rigidbody2D), typeof(BoxCollider2D)).At(0f, 1f);
        // The Player tag lets the hook respond to this body. The body is kinematic, so MoveTo's
        // direct position changes move it without any physics forces.
        body.tag = "Player";
        body.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
        body.SetActive(true);

        MoveTo(body.transform, 5f);
        Assert.True(Live(door).IsPlaying);
        MoveTo(body.transform, 0f);
        Assert.Empty(StudioHost.OneShots);
        MoveTo(body.transform, 5f);
        MoveTo(body.transform, 10f);
        Assert.Single(StudioHost.OneShots);
    }

    /// <summary>
    /// The key stays held across three steps, yet only one one-shot is expected, so holding the key
    /// does not repeat the sound.
    /// </summary>
    [Fact]
    public void Job35_SoundEventPlaysItsSoundOnceWhenItsKeyIsPressed()
    {
        SoundObject bell = Sound("Bell");
        Manager(new[] { bell }).gameObject.SetActive(true);
        SoundEvent hook = Make<SoundEvent>("Bell").Set("key", KeyCode.B);
        hook.OnKeyEvent.AddPersistentListener(bell.PlayOneShotWithoutTransform);
        hook.gameObject.SetActive(true);
        Input.SetKey(KeyCode.B, true);
        Engine.Step(3);
        Assert.Single(StudioHost.OneShots);
    }

    /// <summary>
    /// RoomZone spans 10 to 20 and DoorZone spans 30 to 40, both with a maximum of 4. At x 12.5,
    /// RoomSize is 2.5/10 × 4 = 1. At 32.5, RoomSize stays at its maximum of 4 once the player has
    /// passed the zone, and the MaxToMin DoorZone gives (1 − 2.5/10) × 4 = 3. At 39, Door is (1 −
    /// 9/10) × 4 = 0.4.
    /// </summary>
    [Fact]
    public void Job36_ProgressionZonesFollowThePlayerAcrossTheirWidth()
    {
        FirstScene scene = FirstScene.Build();
        SoundGlobalParameter room = Global("RoomSize", 4f), door = Global("Door", 4f);
        Zone<GlobalParameterProgretion>("RoomZone", 15f, 10f).Set("m_SoundGlobalParameter", room).gameObject.SetActive(true);
        GlobalParameterProgretion doorZone = Zone<GlobalParameterProgretion>("DoorZone", 35f, 10f)
            .Set("m_SoundGlobalParameter", door).Set("m_sideMouvement", E_RoomSize.MaxToMin);
        doorZone.gameObject.SetActive(true);

        MoveTo(scene.Player, 12.5f);
        Assert.Equal(1f, StudioHost.GlobalParameter("RoomSize"), 3);
        MoveTo(scene.Player, 32.5f);
        Assert.Equal(4f, StudioHost.GlobalParameter("RoomSize"), 3);
        Assert.Equal(3f, StudioHost.GlobalParameter("Door"), 3);
        MoveTo(scene.Player, 39f);
        Assert.Equal(0.4f, StudioHost.GlobalParameter("Door"), 3);
        // While the zone is locked, moving to 35 leaves Door at 0.4. After UnLoad and three steps,
        // Door matches the player's place at 35, which is (1 − 5/10) × 4 = 2.
        doorZone.Lock();
        MoveTo(scene.Player, 35f);
        Assert.Equal(0.4f, StudioHost.GlobalParameter("Door"), 3);
        doorZone.UnLoad();
        Engine.Step(3);
        Assert.Equal(2f, StudioHost.GlobalParameter("Door"), 3);
        NoErrors();
    }

    /// <summary>
    /// Reverb stays at 0 until the player enters the trigger at x 10. Entering sets it to 0.7, and
    /// leaving for x 20 keeps that value.
    /// </summary>
    [Fact]
    public void Job36_ParameterTriggerSetsItsGlobalWhenThePlayerEnters()
    {
        FirstScene scene = FirstScene.Build();
        Zone<GlobalSoundParameterTrigger>("Hall", 10f, 2f).Set("globalSoundParameter", Global("Reverb"))
            .Set("parameter", 0.7f).gameObject.SetActive(true);

        Engine.Step(3);
        Assert.Equal(0f, StudioHost.GlobalParameter("Reverb"));
        MoveTo(scene.Player, 10f);
        Assert.Equal(0.7f, StudioHost.GlobalParameter("Reverb"), 3);
        MoveTo(scene.Player, 20f);
        Assert.Equal(0.7f, StudioHost.GlobalParameter("Reverb"), 3);
    }

    /// <summary>
    /// The teleport settings receive 7 music sounds, 13 ambiances, three violin globals and the
    /// scene's phase-end parameter. All three violins start at 1.
    /// </summary>
    [Fact]
    public void Job36_TeleportSwitchesMusicAndResetsItsParameters()
    {
        FirstScene scene = FirstScene.Build();
        AudioTeleportSettings teleport = scene.AudioManager.GetComponent<AudioTeleportSettings>();
        SoundGlobalParameter[] violins = { Global("Violin1"), Global("Violin2"), Global("Violin3") };
        teleport.Set("soundObjects", Enumerable.Range(0, 7).Select(i => Sound("Music" + i)))
            .Set("ambiances", Enumerable.Range(0, 13).Select(i => Sound("Ambiance" + i)))
            .Set("violinParameter1", violins[0]).Set("violinParameter2", violins[1]).Set("violinParameter3", violins[2])
            .Set("m_phaseEndParameter", scene.PhaseEnd).Set("playViolin3", Sound("Violin3"));
        foreach (SoundGlobalParameter v in violins) v.SetParameter(1f);

        // Level 1 keeps Violin1 at 1, resets the other two to 0, and leaves exactly Music3, Music0
        // and Ambiance8 playing. Level 2 sets Phase_End to 1 and replaces those sounds with
        // Music4, Music1 and Ambiance12. It also hands the player the playViolin3 sound as
        // play_violin.
        teleport.TelportLevel(1);
        Assert.Equal(new[] { 1f, 0f, 0f }, violins.Select(v => StudioHost.GlobalParameter(v.name)));
        Assert.Equal(new[] { "event:/Music3", "event:/Music0", "event:/Ambiance8" }, StudioHost.Playing);
        teleport.TelportLevel(2);
        Assert.Equal(1f, StudioHost.GlobalParameter("Phase_End"));
        Assert.Equal(new[] { "event:/Music4", "event:/Music1", "event:/Ambiance12" }, StudioHost.Playing);
        Assert.Same(teleport.playViolin3, scene.Player.play_violin);
        NoErrors();
    }

    // SaveCameraPosition keeps the object's place in the world: the sound keeps its offset from the camera.
    [Fact]
    public void Job36_HubSoundFollowsTheCameraUntilSentBack()
    {
        // The camera starts at (5, 3) and the hub home at (−4, 0).
        SoundObject hub = Sound("Hub");
        Manager(new[] { hub }).gameObject.SetActive(true);
        GameObject camera = Make("Camera", null, typeof(Camera)).At(5f, 3f);
        camera.tag = "MainCamera";
        camera.SetActive(true);
        Transform home = Make("Hub", null).At(-4f, 0f).Active().transform;
        HubSoundTeleporter teleporter = Make<HubSoundTeleporter>("HubSound", home).Set("soundObject", hub);
        teleporter.gameObject.SetActive(true);

        // After SaveCameraPosition, moving the camera to (8, 3) carries the sound's position to
        // (8, 3).
        teleporter.SaveCameraPosition();
        camera.transform.position = new Vector3(8f, 3f, 0f);
        Engine.Step();
        Assert.Equal(new Vector3(8f, 3f, 0f), Live(hub).Position);
        // Teleporter() puts the teleporter back under home, so moving the camera on to (20, 3)
        // leaves the sound at its last place of (8, 3).
        teleporter.Teleporter();
        camera.transform.position = new Vector3(20f, 3f, 0f);
        Engine.Step();
        Assert.Same(home, teleporter.transform.parent);
        Assert.Equal(new Vector3(8f, 3f, 0f), Live(hub).Position);
    }
}
