// Jobs 14-18: input mapping, the player's run and jump, dash, spear stab, and sticking the spear in a wall.
using System.Collections.Generic;
using System.Linq;
using com.brirorex.spear;
using UnityEngine;
using UnityEngine.Events;
using Xunit;
using static Inspector;
using Action = RewiredConsts.Action;
using Category = RewiredConsts.Category;

/// <summary>
/// Tests the player's input mapping, running, jumping, dashing, stabbing and sticking to walls by
/// driving a simulated scene. Each test builds the scene, sets buttons and axes on the shared
/// static input player, and advances the engine by steps or seconds. It then checks the control
/// values, positions, counted events and animator state. Play takes the game past the intro so that
/// input reaches the player. Wall, StateWith and Count add a collider to strike, an animator state
/// holding a behaviour, and an event counter. Because input is static, tests set axes back to zero
/// before steps that need neutral input.
/// </summary>
public class PlayerMovementTests : GameTest
{
    /// <summary>
    /// Every test shares this one input player from FirstScene, so a value set here stays until it
    /// is set again.
    /// </summary>
    static Rewired.Player Input => FirstScene.Input;

    public PlayerMovementTests()
    {
        // xUnit builds a new instance of the class for each test, so this clears the static
        // FollowUp.m_Player before every test and a player from an earlier test does not carry
        // over.
        FollowUp.m_Player = null;
    }

    // Splash, main menu, Play: the intro hands the player control, as in example/script.txt.
    static FirstScene Play()
    {
        FirstScene s = FirstScene.Build();
        // This waits out the splash so that the Submit press lands on the main menu; the press is
        // made inside a physics step.
        Seconds(3.4f);
        PressInPhysicsStep(Action.Submit);
        Seconds(4.5f);
        // The test fails here if the intro timeline is still running after 4.5 seconds, so
        // movement asserts are never checked on a player that has no control yet.
        Assert.False(s.GameManager.isCustomTimeLineActive);
        return s;
    }

    // A wall on the Ground layer, 1 wide and 4 high, standing on the ground.
    static T Wall<T>(float x) where T : Component
    {
        // The wall is centred at height 2 and is 4 high, so it spans y 0 to 4. At x = 2 it spans
        // 1.5 to 2.5, and its left face is at 1.5.
        GameObject wall = Make("Wall", null, typeof(BoxCollider2D), typeof(T)).At(x, 2f);
        wall.layer = FirstScene.GroundLayer;
        wall.GetComponent<BoxCollider2D>().size = new Vector2(1f, 4f);
        // The wall is activated only after its layer and size are set, so the T component starts
        // up with the final collider.
        return wall.Active().GetComponent<T>();
    }

    /// <summary>
    /// Reads the player's m_animator field by name, because the tests need the visual's animator
    /// and not the player object itself.
    /// </summary>
    static Animator Visual(PlayerCharacter player) => player.Get<Animator>("m_animator");

    // The controller's part: a state entered on a trigger, holding one orientation behaviour, then Idle.
    static Animator StateWith(FirstScene s, string trigger, StateMachineBehaviour behaviour)
    {
        Animator visual = Visual(s.Player);
        // The state takes the trigger's name and hands on to Idle.
        visual.AddState(trigger, 0.6f, "Idle");
        // A transition with no source state, fired by the trigger of the same name, is what leads
        // into the new state.
        visual.AddTransition(null, trigger, trigger);
        visual.AddBehaviour(trigger, behaviour);
        return visual;
    }

    /// <summary>
    /// Players are compared by the name of the method held in their doAction delegate, for example
    /// "DoActionGround".
    /// </summary>
    static string State(PlayerCharacter player) => player.Get<System.Action>("doAction").Method.Name;

    /// <summary>
    /// Each call of the event increments the captured local, and the returned function reads its
    /// current value. The count therefore covers only calls made after Count is attached.
    /// </summary>
    static System.Func<int> Count(UnityEvent e)
    {
        int count = 0;
        e.AddListener(() => count++);
        return () => count;
    }

    /// <summary>
    /// The tolerance is 0.01 of distance between the two points, not per component.
    /// </summary>
    static void Near(Vector2 expected, Vector2 actual) => Assert.True((expected - actual).magnitude < 0.01f, $"{expected} != {actual}");

    [Fact]
    public void Job14_ControlsReadTheGameplayMapWithDeadZones()
    {
        FirstScene s = Play();
        PlayerControls controls = s.Player.m_PlayerControlsSetting;
        // 0.4 falls inside the ground dead zone. The asserts expect 0 on the ground axis and 1 on
        // the airborne axis, so any input outside the dead zone reads at full strength in the air.
        Input.SetAxis(Action.MoveHorizontal, 0.4f);
        Input.SetButton(Action.Jump, true);
        Engine.Step();
        Assert.Equal(0f, controls.InputHorizontalGroundAxisAbsolute);
        Assert.Equal(1f, controls.InputHorizontalAirbornAxisAbsolute);
        Assert.True(controls.JumpDownButton && controls.JumpButton);
        // On a second step with the button still held, JumpDownButton must read false; it is true
        // only on the step the button goes down.
        Engine.Step();
        Assert.False(controls.JumpDownButton);
        Input.SetAxis(Action.MoveHorizontal, 0f);
        Input.SetAxis(Action.MoveHorizontalDpad, -1f);
        Engine.Step();
        Assert.Equal(-1f, controls.InputHorizontalGroundAxisAbsolute);
        // -0.5 on the dpad also reads 0, so the ground dead zone reaches a magnitude of at least
        // 0.5 for the dpad as well.
        Input.SetAxis(Action.MoveHorizontalDpad, -0.5f);
        Engine.Step();
        Assert.Equal(0f, controls.InputHorizontalGroundAxisAbsolute);
        // The device still holds Jump, so JumpButton reading false afterwards shows that the UI
        // category has turned the gameplay map off.
        s.InputSettings.CategoryControler = Category.UI;
        Engine.Step();
        Assert.False(controls.JumpButton);
    }

    // Stab read before anything named the player; a category set on the settings of another player.
    [Fact]
    public void Job14_SettingsReadAndSwitchTheMapsOfTheirOwnPlayer()
    {
        // Only the input system is declared here, with no scene built, so nothing has assigned a
        // player to the settings.
        FirstScene.DeclareInput();
        InputSettings settings = Asset<InputSettings>().Set("m_stab", Action.Attack).Set("m_jump", Action.Jump);
        Input.SetButton(Action.Attack, true);
        Engine.Step();
        Assert.True(settings.InputStab);

        // System is a second player, separate from Input, so the switch made below can be told
        // apart from one made on Input.
        Rewired.Player system = Rewired.ReInput.players.GetPlayer(RewiredConsts.Player.System);
        // The setter is activated only after its fields are set, so its startup sees both the
        // settings and the player id.
        Make<InputPlayerSetter>("InputPlayerSetter").Set("m_inputSettings", settings).Set("m_playerId", RewiredConsts.Player.System).gameObject.SetActive(true);
        system.SetButton(Action.Jump, true);
        Input.SetButton(Action.Jump, true);
        // Both players hold Jump. After the step, InputJump reads false through the System player
        // while Input still reads Jump, so the category change reached only the setter's player.
        settings.CategoryControler = Category.UI;
        Engine.Step();
        Assert.Same(system, settings.Player);
        Assert.False(settings.InputJump);
        Assert.True(Input.GetButton(Action.Jump));
    }

    [Fact]
    public void Job14_ButtonAssetsReadModesComparisonsAndCombinations()
    {
        InputSettings settings = Asset<InputSettings>();
        // Both assets watch Jump. The one set by m_up and the one set by m_upButton are both
        // checked across the release step, and only the second is checked again one step later.
        ButtonAsset released = Asset<ButtonAsset>().Set("m_Settings", settings).Set("m_action", Action.Jump).Set("m_up", true);
        ButtonAsset letGo = Asset<ButtonAsset>().Set("m_Settings", settings).Set("m_action", Action.Jump).Set("m_upButton", true);
        AxisAsset axis = Asset<AxisAsset>().Set("m_Settings", settings).Set("m_actions", new[] { Action.MoveVertical });
        // The axis is held at exactly 0.5 below, and the combination reads true after the release,
        // so this comparison passes at equality.
        ButtonAxisAsset high = Asset<ButtonAxisAsset>().Set("m_axis", axis).Set("m_condition", 4 /* ESuperior */).Set("m_conditionValue", 0.5f);
        MultiButtonAsset both = Asset<MultiButtonAsset>().Set("m_action", new ButtonObject[] { letGo, high }).Set("m_ou", false);
        Input.SetButton(Action.Jump, true);
        // The combination is built with m_ou false, so it passes only when the released button and
        // the axis comparison pass on the same step.
        Input.SetAxis(Action.MoveVertical, 0.5f);
        Engine.Step();
        Assert.False(released.Value);
        Assert.False(letGo.Value);
        Assert.False(both.Value);
        Input.SetButton(Action.Jump, false);
        Engine.Step();
        Assert.True(released.Value);
        Assert.True(letGo.Value);
        Assert.True(both.Value);
        // On the step after the release, letGo has gone false again, and the combination falls
        // with it.
        Engine.Step();
        Assert.False(letGo.Value);
        Assert.False(both.Value);
        // With m_ou true, high alone is enough to keep the combination true, and no extra step is
        // needed to read it.
        both.m_ou = true;
        Assert.True(both.Value);
    }

    [Fact]
    public void Job14_AxesAreSummedClampedNormalisedAndTheLastActiveWins()
    {
        InputSettings settings = Asset<InputSettings>();
        AxisAsset sum = Asset<AxisAsset>().Set("m_Settings", settings).Set("m_actions", new[] { Action.MoveHorizontal, Action.TargetHorizontal });
        AxisAsset vertical = Asset<AxisAsset>().Set("m_Settings", settings).Set("m_actions", new[] { Action.MoveVertical });
        // With no actions, this axis reads 0, so idle is a pair that is never active.
        AxisAsset none = Asset<AxisAsset>().Set("m_Settings", settings);
        Axis2DAsset stick = Asset<Axis2DAsset>().Set("m_actionHorizontal", sum).Set("m_actionVertical", vertical).Set("m_normalised", true);
        Axis2DAsset other = Asset<Axis2DAsset>().Set("m_actionHorizontal", vertical).Set("m_actionVertical", none);
        Axis2DAsset idle = Asset<Axis2DAsset>().Set("m_actionHorizontal", none).Set("m_actionVertical", none);
        MultiAxis2DAsset multi = Asset<MultiAxis2DAsset>().Set("m_actions", new[] { stick, other, idle });
        Input.SetAxis(Action.MoveHorizontal, 0.7f);
        Input.SetAxis(Action.TargetHorizontal, 0.6f);
        Input.SetAxis(Action.MoveVertical, 1f);
        Engine.Step();
        // 0.7 + 0.6 = 1.3, which is clamped to 1. The stick then reads (1, 1), and normalising it
        // gives about (0.7071, 0.7071).
        Assert.Equal(1f, sum.Value);
        Near(new Vector2(0.7071f, 0.7071f), stick.Value);
        // stick and other are both active, and idle is not. other reads (vertical 1, none 0) = (1,
        // 0), so the last active pair, at index 1, is the one chosen.
        Assert.Equal(new Vector2(1f, 0f), multi.Value);
        Assert.Equal(1, multi.IndexControl);
    }

    [Fact]
    public void Job15_PlayerRunsJumpsAndLands()
    {
        FirstScene s = Play();
        PlayerCharacter player = s.Player;
        // The counter is attached before running, and the count of 1 at the end shows that running
        // on flat ground raises no landing.
        System.Func<int> landed = Count(player.OnLand);
        Input.SetAxis(Action.MoveHorizontal, 1f);
        Seconds(1f);
        Assert.True(player.transform.position.x > 5f);
        // After a second of full input, the horizontal speed sits exactly at GroundMaxSpeed.
        Assert.Equal(player.m_Settings.GroundMaxSpeed, player.m_MoveVector.x);
        Input.SetAxis(Action.MoveHorizontal, 0f);
        Input.SetButton(Action.Jump, true);
        // top and fastest start at 0; fastest keeps the minimum, that is the most negative
        // vertical speed seen.
        float top = 0f, fastest = 0f;
        for (int frame = 0; frame < 90; frame++)
        {
            Engine.Step();
            // Jump is held for the first 11 steps and then released; 90 steps give the player time
            // to rise, fall and land.
            if (frame == 10) Input.SetButton(Action.Jump, false);
            top = Mathf.Max(top, player.transform.position.y);
            fastest = Mathf.Min(fastest, player.m_MoveVector.y);
        }
        Assert.True(top > 6f);
        // The lowest vertical speed equals TerminalVelocity exactly, so the fall is capped at that
        // value and never exceeds it.
        Assert.Equal(player.m_Settings.TerminalVelocity, fastest);
        // Checked to 3 decimals: the player comes back to rest at y = 1, the height it stands at
        // on this ground.
        Assert.Equal(1f, player.transform.position.y, 3);
        Assert.Equal("DoActionGround", State(player));
        Assert.Equal(1, landed());
        NoErrors();
    }

    [Fact]
    public void Job15_HoldingJumpJumpsHigherThanATap()
    {
        FirstScene s = Play();
        float Peak()
        {
            float top = 0f;
            // The step sits in the loop's increment, so the first sample is taken before any step,
            // and each run covers 120 steps.
            for (int frame = 0; frame < 120; frame++, Engine.Step()) top = Mathf.Max(top, s.Player.transform.position.y);
            return top;
        }
        // PressInPhysicsStep gives the tap. The held jump starts after the tap's 120 steps, once
        // the player is back down.
        PressInPhysicsStep(Action.Jump);
        float tap = Peak();
        Input.SetButton(Action.Jump, true);
        float held = Peak();
        Assert.True(held > tap + 3f, $"{held} vs {tap}");
    }

    [Fact]
    public void Job15_CoyoteTimeLetsTheFallingPlayerJump()
    {
        FirstScene s = Play();
        CharacterController2D body = s.Player.m_characterController2D;
        float JumpAfterLedge(int frames)
        {
            // The player is teleported first so that each run starts from the same point, and it
            // then settles for half a second.
            body.Teleport(new Vector2(49.5f, 1f));
            Seconds(0.5f);
            Input.SetAxis(Action.MoveHorizontal, 1f);
            while (s.Player.transform.position.x < 50.4f) Engine.Step();
            Input.SetAxis(Action.MoveHorizontal, 0f);
            Engine.Step(frames);
            float y = s.Player.transform.position.y;
            PressInPhysicsStep(Action.Jump);
            Engine.Step(5);
            return s.Player.transform.position.y - y;
        }
        // After 4 steps off the ledge, a jump still rises. After 12 steps it does not, so the
        // grace period ends between those two counts.
        Assert.True(JumpAfterLedge(4) > 0f);
        Assert.True(JumpAfterLedge(12) < 0f);
    }

    [Fact]
    public void Job15_LandingOnABlockSetsTheSoundMaterials()
    {
        FirstScene s = Play();
        // The Block is added to the existing ground, so the jump and the landing both happen on
        // it.
        GameObject.Find("Ground").AddComponent<Block>().Set("m_landMaterial", 3f).Set("m_jumpMaterial", 2f);
        PressInPhysicsStep(Action.Jump);
        Seconds(1.5f);
        nAudio.MultiSoundObjectEmitter sounds = s.Player.GetComponentInChildren<nAudio.MultiSoundObjectEmitter>();
        // The first parameter of sound object 8 carries the land material (3), and that of object
        // 7 carries the jump material (2).
        Assert.Equal(3f, sounds.GetSoundObject(8).m_parameters[0].CurrentValue);
        Assert.Equal(2f, sounds.GetSoundObject(7).m_parameters[0].CurrentValue);
    }

    [Fact]
    public void Job16_DashRipplesAtThePlayerAndRushesAhead()
    {
        FirstScene s = Play();
        List<RippleEffect.Droplet> drops = s.MainCamera.GetComponent<RippleEffect>().Get<List<RippleEffect.Droplet>>("m_droplets");
        // These values are set before the dash, so the droplet the dash creates uses them.
        s.Player.m_Settings.RippleEffectData.Set("_duration", 0.7f).Set("_waveSpeed", 1f);
        Vector3 viewport = Vector3.zero;
        UnityEvent onDash = s.Player.Get<UnityEvent>("OnDash");
        // The viewport position of the player is captured when OnDash fires, because the droplet
        // positions compare in viewport coordinates.
        onDash.AddListener(() => viewport = Camera.main.WorldToViewportPoint(s.Player.transform.position));
        System.Func<int> dashes = Count(onDash);
        PressInPhysicsStep(Action.Dash);
        Seconds(0.45f);
        Assert.Equal(1, dashes());
        Near(viewport, drops.Single().m_position);
        Assert.Equal(Color.blue, s.Player.Get<TrailRenderer>("m_vfxTrail").startColor);
        Assert.NotEmpty(Object.FindObjectsOfType<GhostTrail>());
        Seconds(0.5f);
        Assert.True(s.Player.transform.position.x > 5f);
        Assert.Equal("DoActionGround", State(s.Player));
        // The droplet still exists 0.95 s after the press and is gone 1.05 s after it.
        Assert.Single(drops);
        Seconds(0.1f);
        Assert.Empty(drops);
        NoErrors();
    }

    [Fact]
    public void Job16_OneDashUntilGroundedAndNoneDownIntoTheGround()
    {
        FirstScene s = Play();
        System.Func<int> dashes = Count(s.Player.Get<UnityEvent>("OnDash"));
        // The stick is held down during a dash on the ground. The player stays at y = 1 yet
        // travels past x = 5, and the dash counts.
        Input.SetAxis(Action.MoveVertical, -1f);
        PressInPhysicsStep(Action.Dash);
        Seconds(0.7f);
        Assert.Equal(1f, s.Player.transform.position.y, 3);
        Assert.True(s.Player.transform.position.x > 5f);
        Input.SetAxis(Action.MoveVertical, 0f);
        Input.SetButton(Action.Jump, true);
        Seconds(0.2f);
        // Count so far: one dash on the ground, one now in the air, and the next press 0.8 s later
        // in the same airtime must not count, so the total stays at 2.
        PressInPhysicsStep(Action.Dash);
        Seconds(0.8f);
        PressInPhysicsStep(Action.Dash);
        Seconds(0.4f);
        Assert.Equal(2, dashes());
        Assert.True(s.Player.transform.position.y > 5f);
        Input.SetButton(Action.Jump, false);
        Seconds(2f);
        // After landing, the dash is available again, and the count reaches 3.
        PressInPhysicsStep(Action.Dash);
        Seconds(0.4f);
        Assert.Equal(3, dashes());
    }

    [Fact]
    public void Job17_StabHitsTheStabbableInFront()
    {
        FirstScene s = Play();
        Stabbable wall = Wall<Stabbable>(2f);
        System.Func<int> stabbed = Count(wall.OnStabbedEvent);
        nAudio.MultiSoundObjectEmitter sounds = s.Player.GetComponentInChildren<nAudio.MultiSoundObjectEmitter>();
        // Sound 12 is started so the test can show that the stab stops it.
        sounds.Play(12);
        PressInPhysicsStep(Action.Attack);
        Seconds(0.2f);
        Assert.Equal(1, stabbed());
        // The hit point lies on the wall's left face, at x = 1.5, at the player's height.
        Near(new Vector2(1.5f, 1f), s.Player.m_HitPoint.position);
        Assert.False(s.Player.GetComponentInChildren<SpearAttack>().enabled);
        Assert.DoesNotContain("event:/Player/Sound12", FMODUnity.StudioHost.Playing);
        NoErrors();
    }

    [Fact]
    public void Job17_StabGoesWhereTheStickPointsAndSkipsADisabledStabbable()
    {
        FirstScene s = Play();
        Stabbable wall = Wall<Stabbable>(2f);
        System.Func<int> stabbed = Count(wall.OnStabbedEvent);
        // With the stick up, the stab goes upward and passes over the wall, so no stab event is
        // counted.
        Input.SetAxis(Action.MoveVertical, 1f);
        PressInPhysicsStep(Action.Attack);
        Seconds(0.8f);
        Input.SetAxis(Action.MoveVertical, 0f);
        Assert.Equal(0, stabbed());
        // A disabled Stabbable raises no event even when the stab reaches it.
        wall.enabled = false;
        PressInPhysicsStep(Action.Attack);
        Seconds(0.2f);
        Assert.Equal(0, stabbed());
        Assert.True(Visual(s.Player).GetTrigger(Animator.StringToHash("hit")));
    }

    [Fact]
    public void Job18_StickSwingAndBoostOffAWallWithFollowUpTurningTheVisual()
    {
        FirstScene s = Play();
        PlayerCharacter player = s.Player;
        Animator visual = Visual(player);
        StickOnStab wall = Wall<StickOnStab>(2f);
        System.Func<int> prepared = Count(player.Get<UnityEvent>("OnPrepareBoost")), boosted = Count(player.Get<UnityEvent>("OnBoost"));
        PressInPhysicsStep(Action.Attack);
        Seconds(0.2f);
        Assert.True(wall.m_PlayerSticked);
        // The player is held one unit left of the wall face at 1.5.
        Near(new Vector2(0.5f, 1f), player.transform.position);
        Assert.Contains("event:/Player/Sound10", FMODUnity.StudioHost.Playing);
        // Holding down for 0.2 s swings the player to 30 degrees and raises OnPrepareBoost once.
        Input.SetAxis(Action.MoveVertical, -1f);
        Seconds(0.2f);
        Input.SetAxis(Action.MoveVertical, 0f);
        Assert.Equal(30f, player.m_sumAngle);
        Assert.Equal(1, prepared());
        PressInPhysicsStep(Action.Jump);
        Seconds(0.4f);
        Assert.Equal(1, boosted());
        Assert.False(wall.m_PlayerSticked);
        // The boost throws the player up and away from the wall, above y = 2 and left of x = 0.
        Assert.True(player.transform.position.y > 2f && player.transform.position.x < 0f);
        Assert.Equal("Boost", visual.CurrentState);
        // The visual's up axis points against the movement direction.
        Near(-player.m_MoveVector.normalized, visual.transform.up);
        NoErrors();
    }

    [Fact]
    public void Job18_ResetSwingsBackToRestAndABoostAtRestLetsGo()
    {
        FirstScene s = Play();
        StickOnStab wall = Wall<StickOnStab>(2f);
        PressInPhysicsStep(Action.Attack);
        Seconds(0.2f);
        Input.SetAxis(Action.MoveVertical, 1f);
        Seconds(0.2f);
        Input.SetAxis(Action.MoveVertical, 0f);
        // Holding the stick up swings the angle the other way, to -30.
        Assert.Equal(-30f, s.Player.m_sumAngle);
        // Holding Dash for 0.7 s brings the angle back to 0 while the player stays stuck.
        Input.SetButton(Action.Dash, true);
        Seconds(0.7f);
        Input.SetButton(Action.Dash, false);
        Assert.Equal(0f, s.Player.m_sumAngle);
        Assert.Equal(0.5f, Visual(s.Player).GetFloat("sumAngle"), 1);
        Assert.Equal("DoActionStick", State(s.Player));
        // At an angle of 0, a jump releases the player within one step with no boost, back to the
        // ground state.
        PressInPhysicsStep(Action.Jump);
        Engine.Step();
        Assert.False(wall.m_PlayerSticked);
        Assert.Equal("DoActionGround", State(s.Player));
        NoErrors();
    }

    // Stuck, swung and boosted off the wall, then a dash in the air: only with ResetOnBoost.
    [Fact]
    public void Job18_ResetOnBoostDecidesWhetherThePlayerCanDashAfterABoost()
    {
        FirstScene s = Play();
        Wall<StickOnStab>(2f);
        System.Func<int> dashes = Count(s.Player.Get<UnityEvent>("OnDash"));
        // The dash counter is not reset between runs, so the second expectation of 1 means one
        // dash in the ResetOnBoost run and none in the first run.
        foreach (bool reset in new[] { false, true })
        {
            s.Player.m_Settings.Set("_resetOnBoost", reset);
            s.Player.ResetPlayer(); // stops the last boost before the player is put back
            s.Player.m_characterController2D.Teleport(new Vector2(0f, 1f));
            Seconds(0.5f);
            PressInPhysicsStep(Action.Attack);
            Seconds(0.2f);
            Input.SetAxis(Action.MoveVertical, -1f);
            Seconds(0.2f);
            Input.SetAxis(Action.MoveVertical, 0f);
            PressInPhysicsStep(Action.Jump);
            Seconds(0.4f);
            PressInPhysicsStep(Action.Dash);
            Seconds(0.5f);
            Assert.Equal(reset ? 1 : 0, dashes());
        }
    }

    [Fact]
    public void Job18_OrientationSetterTurnsTheVisualAlongTheDash()
    {
        FirstScene s = Play();
        // The orientation behaviour runs only while the "dash" state is active.
        Animator visual = StateWith(s, "dash", Asset<OrientationSetter>());
        SpriteRenderer sprite = visual.GetComponent<SpriteRenderer>();
        Input.SetAxis(Action.MoveHorizontal, -1f);
        Seconds(0.1f);
        PressInPhysicsStep(Action.Dash);
        Seconds(0.45f);
        Assert.True(s.Player.m_MoveVector.x < -20f);
        // 0.45 s after the press, the dash state is still running, and the visual points along the
        // leftward dash.
        Near(Vector2.left, visual.transform.right);
        // Turning transform.right to the left would show the sprite upside down; here flipY is set
        // and flipX is not.
        Assert.True(sprite.flipY && !sprite.flipX);
        Seconds(0.3f);
        // By 0.75 s after the press, the state has ended and the visual points right again.
        Near(Vector2.right, visual.transform.right);
        NoErrors();
    }

    [Fact]
    public void Job18_FollowRightTurnsTheVisualFromItsPercentage()
    {
        FirstScene s = Play();
        Animator visual = StateWith(s, "jump", Asset<FollowRight>().Set("m_AtPercentage", 0.25f));
        Input.SetAxis(Action.MoveHorizontal, -1f);
        Seconds(0.3f);
        PressInPhysicsStep(Action.Jump);
        // The two checks fall at 0.1 s and 0.2 s, either side of 0.15 s, which is a quarter of the
        // 0.6 given to the state in StateWith.
        Seconds(0.1f);
        Near(Vector2.right, visual.transform.right);
        Seconds(0.1f);
        // The expected direction is the move vector scaled by GetFacing() and normalised.
        Vector2 expected = (s.Player.m_MoveVector * s.Player.GetFacing()).normalized;
        // Requiring a steep downward direction makes sure the last check cannot pass with the
        // visual still pointing right.
        Assert.True(expected.y < -0.5f, expected.ToString());
        Near(expected, visual.transform.right);
        NoErrors();
    }
}
