// Jobs 24-33: rooms, camera, rails and focus points, Bezier paths, screen effects, shakes, zoom,
// vibration and pooling, in the first scene or on the objects the example builds for them.
using System;
using System.Collections.Generic;
using com.brirorex.spear;
using nPath;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;
using Xunit;
using static Inspector;

/// <summary>
/// Checks rooms, camera following, rails and focus points, Bezier path evaluation, screen and
/// post-process effects, shakes, zoom, vibration and pooling. The expected numbers are worked out
/// from the scene's geometry. Most tests start from Scene, place the player with MovePlayer, let
/// time pass with Seconds, and compare positions or view heights within a tolerance through Near.
/// Trigger, Path, Rail and SecondRoom build inactive objects that the test configures and then
/// activates. The expected values assume a first room at x 0.5 that reaches 40 to its right, a view
/// 10 high at 16:9, and a camera 10 units back.
/// </summary>
public class WorldAndEffectsTests : GameTest
{
    // The first scene, with the room's extents and the camera distance as the game reads them:
    // Room.MinBound is the extent left of and below the room's position, MainCamera.m_offsetZ the distance.
    static FirstScene Scene()
    {
        // One step lets the scene's components start before the test reads them.
        FirstScene s = FirstScene.Build();
        Engine.Step();
        return s;
    }

    static void Near(float expected, float actual, float tolerance = 0.05f) =>
        Assert.InRange(actual, expected - tolerance, expected + tolerance);

    static void Near(Vector3 expected, Vector3 actual, float tolerance = 0.05f) =>
        Assert.True(Vector3.Distance(expected, actual) <= tolerance, $"expected {expected}, got {actual}");

    /// <summary>
    /// Teleports the player and steps three frames, so trigger-driven changes have happened before
    /// the next check.
    /// </summary>
    static void MovePlayer(FirstScene s, float x, float y = 1f)
    {
        s.Player.transform.position = new Vector3(x, y, 0f);
        Engine.Step(3);
    }

    /// <summary>
    /// Returns the object inactive; the caller sets up the added components and activates it.
    /// </summary>
    static GameObject Trigger(string name, Vector2 at, Vector2 size, params Type[] components)
    {
        GameObject go = Make(name, null, typeof(BoxCollider2D)).At(at.x, at.y);
        go.GetComponent<BoxCollider2D>().isTrigger = true;
        go.GetComponent<BoxCollider2D>().size = size;
        foreach (Type t in components) go.AddComponent(t);
        return go;
    }

    // An inactive path object (BezierPath and UnitPath) with its points: point, in handle, out handle, ...
    static GameObject Path<TPoint>(params Vector3[] p) where TPoint : BezierPoint
    {
        GameObject go = Make("Path", null, typeof(BezierPath), typeof(UnitPath));
        var points = new List<PathPoint>();
        // Points come in triples; a trailing group of fewer than three vectors is ignored.
        for (int i = 0; i + 2 < p.Length; i += 3)
        {
            TPoint point = Make<TPoint>("Point", go.transform);
            point.gameObject.At(p[i].x, p[i].y, p[i].z).Active();
            TangentPoint left = Make<TangentPoint>("In", point.transform), right = Make<TangentPoint>("Out", point.transform);
            // Each handle is linked to its partner and placed relative to its point, so a handle
            // at (1,2) for a point at the origin gets local offset (1,2).
            left.Set("m_tangentType", ETangent.LEFT).connectedTangent = right;
            right.Set("m_tangentType", ETangent.RIGHT).connectedTangent = left;
            left.gameObject.Active().transform.localPosition = p[i + 1] - p[i];
            right.gameObject.Active().transform.localPosition = p[i + 2] - p[i];
            point.InTangent = left;
            point.OutTangent = right;
            points.Add(point);
        }
        // The path object is left inactive for the caller to finish and activate.
        go.GetComponent<BezierPath>().Set("m_pathPoints", points);
        go.GetComponent<UnitPath>().m_path = go.GetComponent<BezierPath>();
        return go;
    }

    // A straight rail from (20,y) to (40,y), with its trigger over the player's way (x 20..40).
    static GameObject Rail<TPoint>(float y) where TPoint : BezierPoint
    {
        // All six vectors share y, so the curve is a straight segment from x 20 to x 40.
        GameObject go = Path<TPoint>(new Vector3(20f, y), new Vector3(15f, y), new Vector3(26f, y), new Vector3(40f, y), new Vector3(34f, y), new Vector3(45f, y));
        BoxCollider2D box = go.AddComponent<BoxCollider2D>();
        box.isTrigger = true;
        box.size = new Vector2(20f, 4f);
        // With the path object at the origin, offset (30,1) and size (20,4) cover x 20 to 40 and y
        // -1 to 3, where MovePlayer puts the player at y 1.
        box.offset = new Vector2(30f, 1f);
        return go;
    }

    // A second room right of the first (x 40..80), and the trigger at x 40 between them.
    static Room SecondRoom(FirstScene s)
    {
        // At x 60 with extents of 20 either way, the room spans x 40 to 80 and y -5 to 15.
        Room room = Make<Room>("Room_1", s.Room.transform.parent).Set("_minBound", new Vector2(20f, 5f)).Set("_maxBound", new Vector2(20f, 15f));
        room.gameObject.At(60f, 0f);
        room.Set("_containerGraphicVisual", Make("GraphicVisual", room.transform).Active().transform).gameObject.SetActive(true);
        var exits = new List<SwitchRoomInfos> { new SwitchRoomInfos().Set("_exitType", TriggerSwitchRoom.E_ExitType.Left).Set("_nextRoom", s.Room),
            new SwitchRoomInfos().Set("_exitType", TriggerSwitchRoom.E_ExitType.Right).Set("_nextRoom", room) };
        // The trigger is 1 wide, so it spans x 39.5 to 40.5; the Right exit leads to the new room
        // and the Left exit to the first.
        Trigger("SwitchRoom", new Vector2(40f, 5f), new Vector2(1f, 20f), typeof(TriggerSwitchRoom))
            .GetComponent<TriggerSwitchRoom>().Set("m_switchRoomInfos", exits).gameObject.SetActive(true);
        return room;
    }

    [Fact]
    public void Job24_LeavingThroughTheExitSwitchesAndClipsRooms()
    {
        FirstScene s = Scene();
        Room next = SecondRoom(s);
        // Listing the next room lets InitFirstRoom show its graphics before the player reaches it.
        s.Room.Set("_nextRooms", new List<GameObject> { next.gameObject });
        // A brick in the first room, used to check that switching rooms disables it.
        BehaviourBricks brick = Make<BehaviourBricks>("Brick", s.Room.ContainerLDBricks).Set("roomContainer", s.Room);
        brick.gameObject.SetActive(true);
        s.RoomManager.InitFirstRoom();
        Engine.Step();
        Assert.True(next.ContainerGraphicVisual.gameObject.activeSelf);
        var events = new List<string>();
        s.Room.OnLeaveRoomUnityEvent.AddListener(() => events.Add("leave 0"));
        s.Room.OnRoomToUnClipUnityEvent.AddListener(() => events.Add("unclip 0"));
        next.OnEnterRoomUnityEvent.AddListener(() => events.Add("enter 1"));

        // At 40.3 the player is still inside the trigger, so nothing fires; at 45 the player has
        // left on the right, giving leave, enter and unclip in that order.
        MovePlayer(s, 40.3f);
        Assert.Empty(events);
        MovePlayer(s, 45f);
        Assert.Equal(new[] { "leave 0", "enter 1", "unclip 0" }, events);
        Assert.Same(next, s.RoomManager.m_currentRoom);
        Assert.False(s.Room.ContainerGraphicVisual.gameObject.activeSelf);
        Assert.False(brick.enabled);
        NoErrors();
    }

    [Fact]
    public void Job24_LevelResetReenablesInteractablesAndResetsNPCs()
    {
        FirstScene s = Scene();
        Transform level = s.Room.transform.parent;
        // used is registered for reset, and shadow is a shadow trigger that the reset leaves
        // disabled.
        Interactable used = Make("Lever", level, typeof(BoxCollider2D), typeof(Interactable)).Active().GetComponent<Interactable>();
        Interactable shadow = Make("Shadow", level, typeof(BoxCollider2D), typeof(Interactable)).Active().GetComponent<Interactable>();
        level.GetComponent<LevelResetter>().m_listAllIneractableToReset = new[] { used };
        s.RoomManager.m_listShadowTriggers.Add(shadow);
        Engine.Step();
        used.enabled = false;
        used.GetComponent<BoxCollider2D>().enabled = false;
        int npcResets = 0;
        Action npc = () => npcResets++;
        LevelResetter.OnResetNPC += npc;
        // Switching to level 0 with a reset re-enables used and its collider, disables shadow and
        // raises OnResetNPC at least once. The handler is removed right after because the event is
        // static.
        s.RoomManager.SwitchLevel(0, true);
        LevelResetter.OnResetNPC -= npc;
        Assert.True(used.enabled && used.GetComponent<BoxCollider2D>().enabled);
        Assert.False(shadow.enabled);
        Assert.NotEqual(0, npcResets);
    }

    [Fact]
    public void Job25_CameraLooksAheadOfThePlayerAndStaysInTheRoom()
    {
        FirstScene s = Scene();
        s.MainCamera.SetModeFollowPlayer();
        MovePlayer(s, 10f);
        Seconds(3f);
        // The player at x 10 gives a camera 5 ahead at x 15, at the player's y 1 and 10 back.
        Near(new Vector3(15f, 1f, -10f), s.MainCamera.transform.position);
        MovePlayer(s, 100f);
        Seconds(3f);
        // The room's right edge 0.5 + 40, minus half the view width 5 × 16/9 ≈ 8.89, gives ≈
        // 31.61. The player at 100 would put the camera at 105, so it is clamped there.
        float right = 0.5f + 40f - 5f * 16f / 9f;
        Near(right, s.MainCamera.transform.position.x, 0.1f);
        Assert.True(s.MainCamera.transform.position.x <= right + 1e-3f);
    }

    [Fact]
    public void Job25_CameraCentresARoomNarrowerThanTheView()
    {
        FirstScene s = Scene();
        // Extents of 5 either way make the room 10 wide, less than the ≈ 17.8 view width, so the
        // camera holds the room centre x 0.5 instead of following.
        s.Room.Set("_minBound", new Vector2(5f, 5f)).Set("_maxBound", new Vector2(5f, 15f));
        s.MainCamera.SetModeFollowPlayer();
        MovePlayer(s, 4f);
        Seconds(3f);
        Near(0.5f, s.MainCamera.transform.position.x);
    }

    [Fact]
    public void Job25_CameraMovesIntoTheNextRoomWithTheViolinLocked()
    {
        FirstScene s = Scene();
        SecondRoom(s);
        s.MainCamera.SetModeFollowPlayer();
        MovePlayer(s, 38f);
        Seconds(2f);
        // Passing through the trigger starts the room change; 0.2 s in, the camera is between
        // rooms and the violin is locked.
        MovePlayer(s, 40.3f);
        MovePlayer(s, 45f);
        Seconds(0.2f);
        Assert.InRange(s.MainCamera.transform.position.x, 32f, 49f);
        Assert.True(s.Player.Get<bool>("m_lockPlayViolin"));
        Seconds(3f);
        Assert.False(s.Player.Get<bool>("m_lockPlayViolin"));
        // Once settled, the player at 45 plus the 5 look-ahead gives 50. That is right of the
        // second room's left limit 40 + 8.89 ≈ 48.89, so no clamp applies.
        Near(50f, s.MainCamera.transform.position.x, 0.1f);
    }

    [Fact]
    public void Job25_ZoomLevelIsReachedSmoothlyAndTheViewFitsItsHeight()
    {
        FirstScene s = Scene();
        PerspectiveSafeZone view = s.MainCamera.PerspectiveSafeZone;
        // 0.1 s in, the height is between the default 10 and the target 6, so it moves over time
        // rather than jumping.
        s.MainCamera.SetZoomLevel(6f);
        Seconds(0.1f);
        Assert.InRange(view.Height, 6.1f, 9.9f);
        Seconds(6f);
        Near(6f, view.Height);
        // A view 6 high at distance 10 needs a field of view of 2 × atan(3/10) ≈ 33.4 degrees, and
        // its width is 6 × 16/9 ≈ 10.67.
        Near(2f * Mathf.Atan(3f / 10f) * Mathf.Rad2Deg, s.MainCamera.GetComponent<Camera>().fieldOfView, 0.2f);
        Near(6f * 16f / 9f, view.Width, 0.1f);
    }

    [Fact]
    public void Job26_CameraFollowsTheRailAtThePlayersProgress()
    {
        FirstScene s = Scene();
        s.MainCamera.SetModeFollowPlayer();
        GameObject go = Rail<NodeRailTravelling>(5f);
        RailCamera rail = go.AddComponent<RailCamera>().Set("m_path", go.GetComponent<UnitPath>());
        // On a rail at y 5 the offset lifts the camera to y 7, and at the player's x 30 the rail
        // point is at x 30.
        rail.offsetPosition = new Vector3(0f, 2f, 0f);
        rail.m_IgnorePrpjectedFocus = true;
        go.SetActive(true);
        MovePlayer(s, 30f);
        Seconds(3f);
        Near(new Vector3(30f, 7f, -10f), s.MainCamera.transform.position, 0.1f);
        // At x 10 the player is outside the rail trigger (x 20 to 40), so the camera goes back to
        // following, at (15, 1).
        MovePlayer(s, 10f);
        Seconds(3f);
        Near(new Vector3(15f, 1f, -10f), s.MainCamera.transform.position, 0.1f);
    }

    [Fact]
    public void Job26_RailZoomInterpolatesNodeZoomsAndResetsOnExit()
    {
        FirstScene s = Scene();
        GameObject go = Rail<NodeRailZoom>(0f);
        // The children are the rail's two points in order, at x 20 and x 40.
        go.GetComponentsInChildren<NodeRailZoom>(true)[0].m_ZoomValue = 10f;
        go.GetComponentsInChildren<NodeRailZoom>(true)[1].m_ZoomValue = 6f;
        go.AddComponent<RailZoom>().Set("m_path", go.GetComponent<UnitPath>()).Set("m_resetZoomOnExit", true);
        go.SetActive(true);
        // x 30 is halfway between the nodes, so the height is halfway between 10 and 6, which is
        // 8; leaving with m_resetZoomOnExit set returns it to 10.
        MovePlayer(s, 30f);
        Seconds(6f);
        Near(8f, s.MainCamera.PerspectiveSafeZone.Height);
        MovePlayer(s, 10f);
        Seconds(6f);
        Near(10f, s.MainCamera.PerspectiveSafeZone.Height);
        NoErrors();
    }

    [Fact]
    public void Job26_FocusPointTakesTheCameraToItsNodeAndZoom()
    {
        FirstScene s = Scene();
        s.MainCamera.SetModeFollowPlayer();
        NodeFocusPoint node = Make<NodeFocusPoint>("Node");
        node.gameObject.At(20f, 8f).Active();
        // The trigger covers x 17 to 23 and y -1 to 3, so with the player at (20,1) the camera
        // goes to the node at (20,8) with height 7. At x 10 the player is outside, and the camera
        // returns to following at height 10.
        FocusPoint focus = Trigger("Focus", new Vector2(20f, 1f), new Vector2(6f, 4f), typeof(FocusPoint)).GetComponent<FocusPoint>();
        focus.m_Node = node;
        focus.zoomLevel = 7f;
        focus.m_speedLag = new Vector2(3f, 3f);
        focus.gameObject.SetActive(true);
        MovePlayer(s, 20f);
        Seconds(6f);
        Near(new Vector3(20f, 8f, -10f), s.MainCamera.transform.position, 0.1f);
        Near(7f, s.MainCamera.PerspectiveSafeZone.Height);
        MovePlayer(s, 10f);
        Seconds(6f);
        Near(new Vector3(15f, 1f, -10f), s.MainCamera.transform.position, 0.1f);
        Near(10f, s.MainCamera.PerspectiveSafeZone.Height);
    }

    // The curve (0,0) (1,2) (3,2) (4,0), in a path object turned 90 degrees about x.
    [Fact]
    public void Job27_UnitPathGivesPointsTangentsAndOrientationsOfTheCurve()
    {
        // The point at the origin with out handle (1,2) and the point (4,0) with in handle (3,2)
        // give control points (0,0), (1,2), (3,2), (4,0). The handles beyond the two ends do not
        // shape this single segment.
        GameObject go = Path<BezierPoint>(Vector3.zero, new Vector3(-1f, -2f), new Vector3(1f, 2f),
            new Vector3(4f, 0f), new Vector3(3f, 2f), new Vector3(5f, -2f));
        Quaternion turn = Quaternion.Euler(90f, 0f, 0f);
        go.transform.rotation = turn;
        GameObject target = Make("Target", null).Active();
        UnitPath unit = go.GetComponent<UnitPath>().Set("m_target", target.transform);
        go.SetActive(true);
        const UnitPath.PositionUnits native = UnitPath.PositionUnits.PathUnits;
        // At t 0.25 the weights are 0.421875, 0.421875, 0.140625 and 0.015625. That gives x =
        // 0.421875 + 3 × 0.140625 + 4 × 0.015625 = 0.90625 and y = 2 × 0.5625 = 1.125, then
        // rotated with the object.
        Near(turn * new Vector3(0.90625f, 1.125f), unit.EvaluatePositionAtUnit(0.25f, native), 1e-4f);
        // The derivative 3[(1-t)²(P1-P0) + 2t(1-t)(P2-P1) + t²(P3-P2)] at 0.25 is 3 × (1.375, 1) =
        // (4.125, 3); at 0 it is 3 × (1,2) = (3,6).
        Near(turn * new Vector3(4.125f, 3f), unit.EvaluateTangentAtUnit(0.25f, native), 1e-4f);
        Near(turn * new Vector3(3f, 6f), unit.EvaluateTangentAtUnit(0f, native), 1e-4f);
        // At 0.5 the tangent is 3 × (1.5, 0), along x only, so the orientation's forward is the
        // turned x axis and its up stays the turned y axis.
        Quaternion orientation = unit.EvaluateOrientationAtUnit(0.5f, native);
        Near(turn * Vector3.right, orientation * Vector3.forward, 1e-4f);
        Near(turn * Vector3.up, orientation * Vector3.up, 1e-4f);
        // The target moves to the midpoint (2, 1.5), with its right turned along the tangent.
        unit.MoveTarget(0.5f);
        Near(turn * new Vector3(2f, 1.5f), target.transform.position, 0.02f);
        Near(turn * Vector3.right, target.transform.right, 0.02f);
        // Distance is converted through the path length, so the full length maps to the end point
        // (4,0).
        Near(turn * new Vector3(4f, 0f), unit.EvaluatePositionAtUnit(go.GetComponent<BezierPath>().PathLength, UnitPath.PositionUnits.Distance), 1e-3f);
    }

    [Fact]
    public void Job27_LoopedPathWrapsAroundToItsFirstPoint()
    {
        // The four corners of a 3 by 3 square are joined by straight handles, so every segment is
        // 3 long.
        GameObject go = Path<BezierPoint>(Vector3.zero, new Vector3(0f, 1f), new Vector3(1f, 0f), new Vector3(3f, 0f), new Vector3(2f, 0f), new Vector3(3f, 1f),
            new Vector3(3f, 3f), new Vector3(3f, 2f), new Vector3(2f, 3f), new Vector3(0f, 3f), new Vector3(1f, 3f), new Vector3(0f, 2f));
        BezierPath path = go.GetComponent<BezierPath>();
        // Looping adds a fourth segment from (0,3) back to (0,0), so MaxPos is 4 and positions
        // wrap: -0.5 matches 3.5, and 4 is the start.
        path.Looped = true;
        go.SetActive(true);
        UnitPath unit = go.GetComponent<UnitPath>();
        Assert.Equal(4f, path.MaxPos);
        // The closing segment has control points (0,3), (0,2), (0,1), (0,0), so its midpoint is
        // (0, 1.5).
        Near(new Vector3(0f, 1.5f), path.EvaluatePosition(3.5f), 1e-4f);
        Near(path.EvaluatePosition(3.5f), path.EvaluatePosition(-0.5f), 1e-4f);
        Near(Vector3.zero, path.EvaluatePosition(4f), 1e-4f);
        Near(unit.EvaluatePositionAtUnit(0.25f, UnitPath.PositionUnits.Normalized), unit.EvaluatePositionAtUnit(1.25f, UnitPath.PositionUnits.Normalized), 1e-3f);
        // Native position 3 starts the fourth segment, 9 of the loop's 12 units along, which is
        // 0.75 of the length.
        Near(path.PathLength * 0.75f, unit.FromPathNativeUnits(3f, UnitPath.PositionUnits.Distance), 0.01f);
    }

    [Fact]
    public void Job27_MovedPointKeepsLinearAndMirroredHandles()
    {
        GameObject go = Path<BezierPoint>(Vector3.zero, new Vector3(-1f, 0f), new Vector3(1f, 0f), new Vector3(4f, 0f), new Vector3(3f, 0f), new Vector3(5f, 0f),
            new Vector3(8f, 0f), new Vector3(7f, 0f), new Vector3(9f, 0f));
        go.SetActive(true);
        BezierPath path = go.GetComponent<BezierPath>();
        // The three points sit at x 0, 4 and 8, with handles 1 unit to either side.
        BezierPoint first = (BezierPoint)path[0], middle = (BezierPoint)path[1];
        first.OutTangent.TangentMode = ETangentMode.LINEAR;
        middle.InTangent.TangentMode = ETangentMode.CONNECTE;
        // With the first point's out handle linear, moving the middle point to (4,4) puts that
        // handle halfway, at (2,2).
        middle.Position = new Vector3(4f, 4f);
        Near(new Vector3(2f, 2f), first.OutTangent.Position, 1e-4f);
        // In connected mode the out handle is mirrored through the point but keeps its own length
        // of 1: an in handle 2 below (4,4) puts the out handle 1 above, at (4,5).
        middle.InTangent.Position = new Vector3(4f, 2f);
        Near(new Vector3(4f, 5f), middle.OutTangent.Position, 1e-4f);
    }

    [Fact]
    public void Job28_FadeWipesOutHoldsAndWipesInFiringItsPhaseEvents()
    {
        FirstScene s = Scene();
        FadeEffect fade = s.EffectManager.OtherEffectsManager.m_fadeEffect;
        var mask = s.MainCamera.GetComponent<ScreenTransitionImageEffect>();
        var events = new List<string>();
        fade.OnEndFadeOutEffect.AddListener(() => events.Add("EndFadeOut"));
        fade.OnBeginWaitBetweenFade.AddListener(() => events.Add("BeginWait"));
        fade.OnEndWaitBetweenFade.AddListener(() => events.Add("EndWait"));
        fade.OnEndFadeInEffect.AddListener(() => events.Add("EndFadeIn"));
        // A 0.5 s wipe out, a 0.5 s hold, a wipe in, and 0.2 s after it.
        fade.SetData(Asset<TransitionFxData>().Set("_duration", 0.5f).Set("_durationBetweenFade", 0.5f).Set("_durationAfterFadeIn", 0.2f));
        s.EffectManager.OtherEffectsManager.Fade();
        Seconds(0.25f);
        Assert.True(mask.enabled);
        // The mask rises linearly, about 0.5 at 0.25 s and 1 by 0.75 s, with BeginWait logged
        // before EndFadeOut.
        Near(0.5f, mask.m_MaskValue, 0.04f);
        Seconds(0.5f);
        Assert.Equal(1f, mask.m_MaskValue);
        Assert.Equal(new[] { "BeginWait", "EndFadeOut" }, events);
        // At 1.125 s the wipe in is 0.125 s into its 0.5 s, so the mask has fallen to about 0.75.
        // By 1.825 s it is 0, and the effect and the mask are disabled.
        Seconds(0.375f);
        Near(0.75f, mask.m_MaskValue, 0.08f);
        Seconds(0.7f);
        Assert.Equal(0f, mask.m_MaskValue);
        Assert.False(mask.enabled || fade.enabled);
        Assert.Equal(new[] { "BeginWait", "EndFadeOut", "EndWait", "EndFadeIn" }, events);
    }

    [Fact]
    public void Job29_SlowMotionSlowsTimeThenRestoresIt()
    {
        FirstScene s = Scene();
        SetterOtherEffect setter = Make<SetterOtherEffect>("Setter");
        // The time scale drops as soon as the setter is called and is still 0.25 at 0.45 s; it is
        // back to 1 by 0.6 s.
        setter.SetSlowMotion(Asset<SlowMotionData>().Set("_TimeScaleSlowMotion", 0.25f).Set("_Duration", 0.5f));
        Assert.Equal(0.25f, Time.timeScale);
        Seconds(0.45f);
        Assert.Equal(0.25f, Time.timeScale);
        Seconds(0.15f);
        Assert.Equal(1f, Time.timeScale);
        NoErrors();
    }

    [Fact]
    public void Job29_PostProcessEffectsLerpAberrationAndBloomThenEnd()
    {
        FirstScene s = Scene();
        OtherEffectsManager others = s.EffectManager.OtherEffectsManager;
        PostProcessProfile profile = Asset<PostProcessProfile>();
        profile.AddSettings<ChromaticAberration>();
        profile.AddSettings<Bloom>();
        PostProcessVolume volume = Make<PostProcessVolume>("Volume").Set("sharedProfile", profile);
        PostProcessLayer layer = s.MainCamera.gameObject.AddComponent<PostProcessLayer>();
        volume.gameObject.SetActive(true);
        others.m_chromaticAberrationEffect = Make<ChromaticAberrationEffect>("Aberration", others.transform).Set("m_postProcessVolume", volume).Set("m_postProcessLayer", layer);
        others.m_bloomFader = Make<BloomFaderEffect>("Bloom", others.transform).Set("m_postProcessVolume", volume).Set("m_postProcessLayer", layer);
        others.m_chromaticAberrationEffect.gameObject.SetActive(true);
        others.m_bloomFader.gameObject.SetActive(true);
        Engine.Step();
        volume.profile.TryGetSettings(out ChromaticAberration aberration);
        volume.profile.TryGetSettings(out Bloom bloom);
        Make<SetterOtherEffect>("Setter").SetChromaticAberration(Asset<ChromaticAberrationData>().Set("_duration", 0.5f).Set("_value", 1f));
        // The bloom threshold goes from 1 to 0.2 over 1 s, so 0.8 at 0.25 s, while the intensity
        // jumps to 4 at once. Aberration goes to 1 over 0.5 s, so 0.5 at 0.25 s.
        others.m_bloomFader.SetData(Asset<BloomFaderData>().Set("_duration", 1f).Set("_startThreshold", 1f).Set("_endThreshold", 0.2f).Set("_newIntensity", 4f));
        others.BloomFader();
        Seconds(0.25f);
        Near(0.5f, aberration.intensity.value);
        Near(0.8f, bloom.threshold.value);
        Assert.Equal(4f, bloom.intensity.value);
        Assert.True(volume.enabled && layer.enabled);
        // After both effects end, the volume, the layer and both effect components are disabled.
        Seconds(1f);
        Assert.Equal(1f, aberration.intensity.value);
        Near(0.2f, bloom.threshold.value, 1e-4f);
        Assert.False(volume.enabled || layer.enabled || others.m_chromaticAberrationEffect.enabled || others.m_bloomFader.enabled);
    }

    [Fact]
    public void Job29_RippleStartsAtTheObjectsViewportPointAndStops()
    {
        FirstScene s = Scene();
        RippleEffect ripple = s.MainCamera.GetComponent<RippleEffect>();
        List<RippleEffect.Droplet> drops = ripple.Get<List<RippleEffect.Droplet>>("m_droplets");
        Vector3 camera = s.MainCamera.transform.position;
        // Half the view width to the right and a quarter of the height-10 view above the camera,
        // the drum sits at viewport point (1, 0.75).
        GameObject drum = Make("Drum", null).At(camera.x + 5f * 16f / 9f, camera.y + 2.5f, 0f).Active();
        s.EffectManager.OtherEffectsManager.SetDataRippleEffect(Asset<RippleEffectData>().Set("_duration", 0.5f).Set("_waveSpeed", 1f));
        s.EffectManager.OtherEffectsManager.RippleEffect(drum.transform);
        Near(new Vector3(1f, 0.75f), drops[0].m_position, 1e-3f);
        // After the 0.5 s duration the droplet list is empty; stopping then zeroes the wave,
        // refraction, reflection and drop settings.
        Seconds(0.6f);
        Assert.Empty(drops);
        s.EffectManager.OtherEffectsManager.StopRippleEffect();
        Assert.Equal(0f, ripple.waveSpeed + ripple.refractionStrength + ripple.reflectionStrength + ripple.dropInterval);
    }

    /// <summary>
    /// The curve peaks at 1 at 0.25 s and returns to 0 at 0.5 s; with intensity 2 the peak offset
    /// is 2 units.
    /// </summary>
    static SpringShakeData Spring(E_SpringShakeType type) =>
        Asset<SpringShakeData>().Set("_duration", 0.5f).Set("_intensity", 2f).Set("_springShakeType", type)
            .Set("_springCurve", new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.25f, 1f), new Keyframe(0.5f, 0f)));

    [Fact]
    public void Job30_SetterSpringShakeShakesTheCameraAndPutsItBack()
    {
        FirstScene s = Scene();
        Vector3 origin = s.MainCamera.transform.localPosition;
        // With the Vertical type the camera is 2 above its start at 0.25 s and back exactly at its
        // start afterwards.
        Make<SetterShake>("Setter").SetSpringShake(Spring(E_SpringShakeType.Vertical));
        Seconds(0.25f);
        Near(origin + new Vector3(0f, 2f), s.MainCamera.transform.localPosition, 0.1f);
        Seconds(0.5f);
        Assert.Equal(origin, s.MainCamera.transform.localPosition);
        NoErrors();
    }

    [Fact]
    public void Job30_SpringShakeMovesOnTheAxisItsDataNames()
    {
        FirstScene s = Scene();
        SpringShake shake = s.EffectManager.ShakeManager.m_springShake;
        GameObject bell = Make("Bell", null).At(3f, 4f).Active();
        // The shake is aimed at the bell, and Horizontal moves it along x: from 3 to 5 at the peak
        // and back to 3.
        shake.InitShake(bell.transform);
        shake.SetData(Spring(E_SpringShakeType.Horizontal));
        s.EffectManager.ShakeManager.SpringShake();
        Seconds(0.25f);
        Near(new Vector3(5f, 4f), bell.transform.position, 0.1f);
        Seconds(0.5f);
        Assert.Equal(new Vector3(3f, 4f), bell.transform.position);
    }

    [Fact]
    public void Job30_ShakeScreenOffSkipsCameraShakesButNotObjectShakes()
    {
        FirstScene s = Scene();
        // ShakeScreen 1 turns camera shakes off, so the shake with a null target leaves the camera
        // still. The door still shakes within the 0.5 intensity and is back at (3,4) by 0.6 s.
        PlayerPrefs.SetInt("ShakeScreen", 1);
        Shake3D shake = s.EffectManager.ShakeManager.m_shake3D;
        Shake3DData data = Asset<Shake3DData>().Set("_duration", 0.5f).Set("_intensity", 0.5f);
        GameObject door = Make("Door", null).At(3f, 4f).Active();
        Vector3 camera = s.MainCamera.transform.position;
        foreach (Transform target in new[] { null, door.transform })
        {
            shake.InitShake(target);
            shake.SetData(data);
            s.EffectManager.ShakeManager.Shake3D();
        }
        Seconds(0.2f);
        Assert.Equal(camera, s.MainCamera.transform.position);
        Assert.NotEqual(new Vector3(3f, 4f), door.transform.position);
        Assert.InRange(Vector3.Distance(new Vector3(3f, 4f), door.transform.position), 0f, 0.5f);
        Seconds(0.4f);
        Assert.Equal(new Vector3(3f, 4f), door.transform.position);
    }

    [Fact]
    public void Job31_SetterZoomLerpsTheViewHeight()
    {
        FirstScene s = Scene();
        SetterZoom setter = Make<SetterZoom>("Setter");
        // The height moves from 10 toward 6 over 0.5 s, about 8 at 0.25 s.
        setter.SetZoomInOut(Asset<ZoomInOutData>().Set("_heightCamera", 6f).Set("_duration", 0.5f));
        Seconds(0.25f);
        Near(8f, s.MainCamera.PerspectiveSafeZone.Height, 0.15f);
    }

    [Fact]
    public void Job31_SpringZoomSwingsByCurveTimesAmplitudeAndReturns()
    {
        FirstScene s = Scene();
        var curve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.5f, 1f), new Keyframe(1f, 0f));
        // The height is the base 10 plus curve × amplitude: 10 + 1 × 2 = 12 at 0.5 s, and back to
        // 10 after 1 s.
        s.EffectManager.ZoomManager.SpringZoom(Asset<SpringZoomData>().Set("_springCurve", curve).Set("_duration", 1f).Set("_amplitude", 2f));
        Seconds(0.5f);
        Near(12f, s.MainCamera.PerspectiveSafeZone.Height, 0.1f);
        Seconds(0.6f);
        Near(10f, s.MainCamera.PerspectiveSafeZone.Height, 0.01f);
    }

    [Fact]
    public void Job31_SpringZoomOverARunningOneSwingsFromTheSameBase()
    {
        FirstScene s = Scene();
        var curve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.5f, 1f), new Keyframe(1f, 0f));
        SpringZoomData data = Asset<SpringZoomData>().Set("_springCurve", curve).Set("_duration", 1f).Set("_amplitude", 2f);
        s.EffectManager.ZoomManager.SpringZoom(data);
        Seconds(0.5f);
        // A second spring started at the peak still swings from the base 10, so it peaks at 12
        // rather than 14.
        s.EffectManager.ZoomManager.SpringZoom(data);
        Seconds(0.5f);
        Near(12f, s.MainCamera.PerspectiveSafeZone.Height, 0.1f);
        Seconds(0.6f);
        Near(10f, s.MainCamera.PerspectiveSafeZone.Height, 0.01f);
    }

    [Fact]
    public void Job32_StrongestVibrationPlaysUntilEachEnds()
    {
        FirstScene s = Scene();
        VibrationManager vibration = s.EffectManager.VibrationManager;
        // The stronger vibration plays while it lasts: 0.8 for its 0.2 s, then 0.3 until 0.5 s,
        // then 0 with the manager disabled.
        vibration.SetData(Asset<VibrationData>().Set("_duration", 0.5f).Set("_intensity", 0.3f));
        vibration.SetData(Asset<VibrationData>().Set("_duration", 0.2f).Set("_intensity", 0.8f));
        Assert.Equal(0.8f, FirstScene.Input.VibrationLevel(0));
        Seconds(0.3f);
        Assert.Equal(0.3f, FirstScene.Input.VibrationLevel(0));
        Seconds(0.3f);
        Assert.Equal(0f, FirstScene.Input.VibrationLevel(0));
        Assert.False(vibration.enabled);
    }

    [Fact]
    public void Job32_NoVibrationWhenRumbleIsOff()
    {
        FirstScene s = Scene();
        // Joy set to 1 turns rumble off, so a vibration leaves the level at 0.
        PlayerPrefs.SetInt("Joy", 1);
        s.EffectManager.VibrationManager.SetData(Asset<VibrationData>().Set("_duration", 0.5f).Set("_intensity", 0.8f));
        Engine.Step();
        Assert.Equal(0f, FirstScene.Input.VibrationLevel(0));
    }

    [Fact]
    public void Job33_PoolReusesObjectsInTurnAndTakesThemBack()
    {
        FirstScene s = Scene();
        PoolManager pool = s.PoolManager;
        var used = new List<GameObject>();
        // Four requests give four different objects, each placed where asked and taken back after
        // 0.5 s.
        for (int i = 0; i < 4; i++) used.Add(pool.ReuseAndDisposeObject(E_PoolObjectName.JumpVFX, new Vector3(i, 2f), Quaternion.identity, 0.5f));
        Assert.Equal(4, new HashSet<GameObject>(used).Count);
        Assert.True(used[3].activeSelf);
        Assert.Equal(new Vector3(3f, 2f), used[3].transform.position);
        // Reparenting and flipping one object checks that taking it back restores the pool parent
        // and a unit scale.
        used[0].transform.SetParent(s.Player.transform);
        used[0].transform.localScale = new Vector3(-1f, 1f, 1f);
        Seconds(0.6f);
        Assert.False(used[0].activeSelf);
        Assert.Same(pool.transform, used[0].transform.parent);
        Assert.Equal(Vector3.one, used[0].transform.localScale);
        // The object taken back is the one handed out again, and the particle variant points its
        // up axis along the given direction.
        GameObject again = pool.ReuseAndDisposeParticule(E_PoolObjectName.JumpVFX, Vector3.zero, Vector3.right);
        Assert.Same(used[0], again);
        Near(Vector3.right, again.transform.up, 1e-4f);
    }

    [Fact]
    public void Job33_PoolAskedForAnUnknownNameGivesNothing()
    {
        FirstScene s = Scene();
        // A name with no pooled objects gives null rather than an object.
        Assert.Null(s.PoolManager.ReuseObject(E_PoolObjectName.MarbleBall, Vector3.zero, Quaternion.identity));
    }
}
