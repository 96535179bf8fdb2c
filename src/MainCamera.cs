/*
 * Drives a 2D camera in FixedUpdate through a swappable mode delegate, m_doAction, which the Set*
 * methods replace: idle, follow player, violin zoom, room transition, focus point and camera rail.
 * Static events from PlayerCharacter, RailZoom, RailCamera, FocusPoint and TriggerSwitchRoom
 * trigger these mode switches. Each mode turns an aim point into m_posX/m_posY, and
 * ComputeNewPosition slows that near the room edges, clamps it to the current room's boundaries
 * and eases the transform halfway there. Zoom runs beside the modes: each step, m_zoomToReach is
 * approached with SmoothDamp and handed to the zoom manager.
 */
using UnityEngine;
using System;
using nPath;

public class MainCamera : MonoBehaviour
{
    #region MISCELLANEOUS
    [Header("Global Setup")]
    private System.Action m_doAction = null; // C'est ici qu'on modifie le mode dans lequel on de trouve

    [SerializeField]
    public PerspectiveSafeZone PerspectiveSafeZone => m_perspectiveSafeZone; // Sert a recupérer l'espace visible par la camera

    [SerializeField]
    private Camera m_mainCamera = null; // Caméra principale

    [SerializeField]
    private Transform m_mainTarget = null; // Cible principale ( pour workaround, permet de ne pas suivre le joueur à certains moments, typiquement, un objet se déplace, la camera doit suivre ça)
    [SerializeField]
    private Transform m_targetPlayer = null; // Le Joueur
    /// <summary>
    /// Point the modes steer toward. Follow and rail modes write its position, so it is normally
    /// m_mainTarget moved by this class, while focus-point mode points it at the node's transform
    /// instead.
    /// </summary>
    private Transform m_target = null; //Là où on se trouve

    [SerializeField]
    private float m_offsetZ = 0; // Zoom dans la Zone de camera ( on reduit l'espace visible par la cam)

    private Vector3 m_directionProjectedFocus = Vector3.zero;
    /// <summary>
    /// Desired camera x and y for this step, written by the active mode, then slowed and clamped in
    /// ComputeNewPosition.
    /// </summary>
    private float m_posX = 0, m_posY = 0;


    #endregion

    #region DEAD ZONE
    [Header("Dead Zone")]
    [SerializeField]
    private Vector2 m_deadZoneSize = Vector2.zero; // Taille de la zone morte
    private bool m_isInDeadZone = false;
    private bool m_lockDeadZone = false;

    public Color ColorHandleDeadZone => _colorHandleDeadZone;
    public Color ColorMinDistTarget => _colorMinDistTarget;
    #endregion

    #region BOUNDARIES
    [Header("Boundaries")]
    [SerializeField]
    private PerspectiveSafeZone m_perspectiveSafeZone = null; // C'est EN XYZ les dimension sur les quel on se trouve

    [SerializeField]
    private AnimationCurve m_curveTransition = null;

    private Vector2 m_boundOffsetCamera = Vector2.zero;
	
	/// <summary>
	/// Half the visible height and width, refreshed from the safe zone by ComputeCameraSize; the
	/// boundaries subtract them so the view edge, not the centre, stops at the room edge.
	/// </summary>
	[HideInInspector]
    public float m_halfHeight = 0;
	[HideInInspector]
    public float m_halfWidth = 0;
	[HideInInspector]
    public float m_distance = 0;

    // Boundaries of camera
    private float m_leftBoundary = 0;
    private float m_rightBoundary = 0;
    private float m_topBoundary = 0;
    private float m_bottomBoundary = 0;

    // Boundaries transition
    private Vector3 m_startPosBoundaryTransition = Vector3.zero;
    private Vector3 m_endPosBoundaryTransition = Vector3.zero;
    private float m_elapsedTime = 0;
    #endregion

    #region RAIL PROGRESSION
    [Header("Rail")]
    [SerializeField]
    private Vector2 m_dampingSpeed = Vector2.zero;
    [SerializeField]
    private Vector2 m_dampingSpeedDefault = Vector2.zero;

    /// <summary>
    /// Segment found by ComputeRailValue: m_point1 is its start, m_point2 its end, and m_ratio is
    /// the player's fraction along it on the rail's axis.
    /// </summary>
    PathPoint m_point1, m_point2;
    private float m_ratio = 0;
    /// <summary>
    /// Set while inside a RailZoom, whose trigger stay reads it to re-raise its enter event;
    /// m_lockRailZoom pauses rail zoom while a focus point owns the zoom.
    /// </summary>
    public bool m_isRailedZoom = false;
    public bool m_lockRailZoom = false;
    #endregion

    #region RAIL METHODS
    RailCamera m_railTravelling;
    private bool m_ignoreProjectedFocusRailCamera = false;
    RailZoom m_railZoom;
    #endregion

    #region FOCUS POINT
    /// <summary>
    /// Last focus point entered; ExitFocusPoint returns early while it is null. The zoom field
    /// keeps the target to restore on exit, and the flag asks FixedUpdate to restore default
    /// damping once the player nears screen centre.
    /// </summary>
    FocusPoint m_focusPoint = null;
    float m_zoomLevelOnEnterFocusPoint = 0.0f;
    bool m_isExitFocusPoint = false;
    #endregion

    #region COLOR
    [SerializeField]
    private Color _colorHandleDeadZone;
    [SerializeField]
    private Color _colorMinDistTarget;
    #endregion

    private Room m_currentRoom = null;

    #region ACTIONS EVENT

    public static event System.Action OnEnterTransitionRoom = null;
    public static event System.Action OnExitTransitionRoom = null;
    public event System.Action<float, float> OnBeginPlayViolin = null;
    public event System.Action<float, float> OnEndPlayViolin = null;
    public event System.Action<float> OnPlayViolin = null;

    #endregion

    #region UNITY'S METHOD

    private void Start()
    {
        // The modes move this transform as the aim point.
        m_target = m_mainTarget;
		
		//comportement au lancement du jeu
        com.brirorex.spear.PlayerCharacter.OnInit += SetModeFollowPlayer;
        RailZoom.OnEnterRail += SetValueRailZoom;
        RailZoom.OnExitRail += UnSetRailZoom;
        RailCamera.OnEnterRail += SetModeRailed;
        RailCamera.OnExitRail += SetModeFollowPlayer;
        FocusPoint.OnEnterZone += SetModeFocusPoint;
        FocusPoint.OnExitZone += ExitFocusPoint;
        TriggerSwitchRoom.OnSwitchRoom += SetModeTransitionRoom;

        // RoomManager must already have a current room, since the size and boundary computations
        // read it.
        m_currentRoom = RoomManager.Instance.m_currentRoom;

        m_posX = m_target.position.x;
        m_posY = m_target.position.y;

        // ComputeCameraSize calls ComputeValueRoom before refreshing the half-sizes, so
        // ComputeValueRoom runs again afterwards to build boundaries from the real view size, and
        // the start position is then clamped into them.
        ComputeCameraSize();
        ComputeValueRoom(m_currentRoom);
        ComputeBoundariesRoom();

        // Places the camera at once, then stays idle until PlayerCharacter.OnInit switches to
        // follow mode; SetLag() loads the default damping.
        transform.position = ComputeNewPosition();
        SetModeVoid();
        SetLag();

        // All zoom values start at the current view height, so nothing zooms until a mode or rail
        // changes m_zoomToReach.
        m_newestZoom = m_oldZoomValueSaved = m_zoomToReach = m_perspectiveSafeZone.Height;
    }

    private void OnDestroy()
    {
        com.brirorex.spear.PlayerCharacter.OnInit -= SetModeFollowPlayer;
        RailZoom.OnEnterRail -= SetValueRailZoom;
        RailZoom.OnExitRail -= UnSetRailZoom;
        RailCamera.OnEnterRail -= SetModeRailed;
        RailCamera.OnExitRail -= SetModeFollowPlayer;
        FocusPoint.OnEnterZone -= SetModeFocusPoint;
        FocusPoint.OnExitZone -= ExitFocusPoint;
        TriggerSwitchRoom.OnSwitchRoom -= SetModeTransitionRoom;
        // Also drops the handlers SetModePlayViolin may have added; removing a handler that is not
        // subscribed does nothing.
        RailCamera.OnExitRail -= ResetZoomViolin;
        RailCamera.OnExitRail -= SetModeFollowPlayer;
    }

    /// <summary>
    /// Called at every physics step
    /// </summary>
    private void FixedUpdate()
    {
		//S'il existe un zoom les methode on cooldé
        if (m_isRailedZoom && !m_lockRailZoom)
        {
            // Rail zoom runs before the mode, so DoActionPlayViolin subtracts its step from this
            // rail value; it is skipped while a focus point locks it.
            ComputeRailZoom();
            m_zoomToReach = m_newestZoom;
        }

        // Refreshes half-sizes and boundaries every step, since the zoom changes the visible area.
        ComputeCameraSize();

        m_doAction();
        // Every zoom change passes through this SmoothDamp toward m_zoomToReach, with
        // m_lagTimeZoomPlayViolin as smooth time and one shared velocity field.
        EffectManager.Instance.ZoomManager.SetZoomValue(Mathf.SmoothDamp(m_perspectiveSafeZone.Height, m_zoomToReach, ref m_velocityPlayViolin, m_lagTimeZoomPlayViolin));
        // Resets the base for the next step. Unless rail zoom overwrites it, violin mode zooms
        // from the height saved at its start, so its target stays fixed instead of dropping by
        // m_cranZoomPlayViolin every step.
        m_newestZoom = m_oldZoomValueSaved;


        // Player position in screen pixels, used only by the focus-point exit check below.
        Vector3 playerPos = m_mainCamera.WorldToScreenPoint(m_targetPlayer.position);

        if (m_isExitFocusPoint)
        {
            // With 45, the central band is 45% to 55% of the screen. At 1920 pixels wide,
            // sizeBorderX is 864 and maxPosX 1056, so default damping returns once the player x
            // lies between them, or its y lies in the matching vertical band.
            float sizeBorder = 45f; // Pourcentage de l'espace en X ou camera est presque en mouvement
            float sizeBorderX = m_mainCamera.pixelWidth * sizeBorder / 100;
            float maxPosX = m_mainCamera.pixelWidth - sizeBorderX;
            float sizeBorderY = m_mainCamera.pixelHeight * sizeBorder / 100;
            float maxPosY = m_mainCamera.pixelHeight - sizeBorderY;


            // Si le joueur est dans cette zone alors il existe un dampingSpeed  
            if (playerPos.x > sizeBorderX && playerPos.x < maxPosX && m_dampingSpeed != m_dampingSpeedDefault)
            {
                SetLag();
                m_isExitFocusPoint = false;
            }
            if (playerPos.y > sizeBorderY && playerPos.y < maxPosY && m_dampingSpeed != m_dampingSpeedDefault)
            {
                SetLag();
                m_isExitFocusPoint = false;
            }
        }
    }
    #endregion

    #region ADD / REMOVE ACTION
    /// <summary>
    /// Launch at initialization
    /// </summary>
    public void SetModeVoid()
    {
        // The camera holds still while zoom updates keep running.
        m_doAction = DoActionVoid;
    }

    private void DoActionVoid()
    { }

    public void SetModeFollowPlayer()
    {
        // Recorded so violin mode returns to following when it ends.
        m_oldModeBeforePlayViolin = DoActionFollowPlayer;
        m_doAction = DoActionFollowPlayer;
    }
    private void DoActionFollowPlayer()
    {
        ComputeFollowPlayerPosition();
        transform.position = ComputeNewPosition();
    }

    public void SetModePlayViolin()
    {
        // Saves the running mode and the current view height; the effect range spans from the
        // current zoom target to that height, and both values go out with OnBeginPlayViolin.
        m_oldModeBeforePlayViolin = m_doAction;
        m_oldZoomValueSaved = m_perspectiveSafeZone.Height;
        minValueZoomPlayViolinEffect = m_zoomToReach;
        maxValueZoomPlayViolinEffect = m_oldZoomValueSaved;

        OnBeginPlayViolin?.Invoke(m_zoomToReach, m_oldZoomValueSaved);

        // Leaving a camera rail ends violin mode. ResetZoomViolin restores the saved mode, then
        // SetModeFollowPlayer runs from the same invocation and switches to following.
        RailCamera.OnExitRail += ResetZoomViolin;
        RailCamera.OnExitRail += SetModeFollowPlayer;
        m_doAction = DoActionPlayViolin;
    }
    private void DoActionPlayViolin()
    {
        // Example: base 12, step 3 and minimum 8 give 9; a base of 10 gives 8 because of the
        // clamp, and the upper limit is 100.
        m_zoomToReach = Mathf.Clamp(m_newestZoom - m_cranZoomPlayViolin, m_minimumZoomValuePlayViolin, 100);
        minValueZoomPlayViolinEffect = m_zoomToReach;
        OnPlayViolin?.Invoke(m_zoomToReach);

        // Follows the player's exact position with no facing offset; Time.deltaTime inside
        // FixedUpdate is the fixed step.
        m_posX = Mathf.Lerp(transform.position.x, m_targetPlayer.position.x, Time.deltaTime * m_dampingSpeed.x);
        m_posY = Mathf.Lerp(transform.position.y, m_targetPlayer.position.y, Time.deltaTime * m_dampingSpeed.y);

        transform.position = ComputeNewPosition();
    }

    public void ResetZoomViolin()
    {
        // Removes its own rail-exit handlers so they fire once per violin session.
        RailCamera.OnExitRail -= ResetZoomViolin;
        RailCamera.OnExitRail -= SetModeFollowPlayer;

        OnEndPlayViolin?.Invoke(m_zoomToReach, m_oldZoomValueSaved);

        // Zeroing the SmoothDamp velocity keeps the returning zoom from carrying the violin zoom's
        // speed.
        m_velocityPlayViolin = 0;

        m_doAction = m_oldModeBeforePlayViolin;

        minValueZoomPlayViolinEffect = m_zoomToReach;
        maxValueZoomPlayViolinEffect = m_oldZoomValueSaved;
        // The zoom target and the rail-zoom base both return to the height saved when violin mode
        // began.
        m_newestZoom = m_zoomToReach = m_oldZoomValueSaved;
    }

    public void SetZoomLevel(float zoomLevel)
    {
        m_zoomToReach = zoomLevel;
    }

    public void SetModeTransitionRoom(Room nextRoom, float zoomLevel)
    {
        // Violin playing stays locked for the whole transition and is unlocked when
        // DoActionTransitionRoom finishes.
        GameManager.Instance.Player.LockUnlockPlayViolin(true);

        m_zoomToReach = zoomLevel;

        // Switches m_currentRoom and its boundaries now, so the end position is clamped to the new
        // room.
        ComputeValueRoom(nextRoom);

        m_startPosBoundaryTransition = transform.position;

        m_doAction = DoActionTransitionRoom;
        m_elapsedTime = 0;
    }
    private void DoActionTransitionRoom()
    {
        // With the 0.5 s default duration and a 0.02 s step, the move takes 25 steps.
        m_elapsedTime += Time.fixedDeltaTime;
        // The end point is recomputed each step from the player's current position clamped into
        // the new room, so it tracks a moving player.
        ComputeExitPosition(m_currentRoom);
        // The curve maps elapsed/duration to the blend between start and end; this path bypasses
        // ComputeNewPosition and its halfway easing.
        transform.position = Vector3.Lerp(m_startPosBoundaryTransition, m_endPosBoundaryTransition, m_curveTransition.Evaluate(m_elapsedTime / m_durationTransition));

        if (m_elapsedTime >= m_durationTransition)
        {
            // Finishing hands control back to follow mode with violin playing unlocked.
            m_velocity = Vector2.zero;
            GameManager.Instance.Player.LockUnlockPlayViolin(false);
            SetModeFollowPlayer();
        }
    }

    private void SetModeFocusPoint(FocusPoint newFocusPoint)
    {
        m_velocity = Vector2.zero;
        GameManager.Instance.Player.LockUnlockPlayViolin(false);


        m_focusPoint = newFocusPoint;
        // Locking rail zoom stops FixedUpdate from overwriting the focus point's zoom; the
        // previous target is kept for ExitFocusPoint.
        m_lockRailZoom = true;
        m_zoomLevelOnEnterFocusPoint = m_zoomToReach;

        m_zoomToReach = m_focusPoint.zoomLevel;

        // The camera aims at the node's transform; a zero m_speedLag leaves the default damping
        // through SetLag.
        SetTarget(m_focusPoint.m_Node.transform);
        SetLag(m_focusPoint.m_speedLag);

        m_doAction = DoActionFocusPoint;
    }

    public void ExitFocusPoint()
    {
        // Only acts once a focus point has been entered.
        if (m_focusPoint == null)
        {
            return;
        }

        // Mode, zoom and target revert here, but the focus point's damping stays until
        // FixedUpdate's centre check calls SetLag.
        SetModeFollowPlayer();

        m_lockRailZoom = false;
        m_isExitFocusPoint = true;

        m_zoomToReach = m_zoomLevelOnEnterFocusPoint;
        SetTarget();
    }

    private void DoActionFocusPoint()
    {
        m_posX = Mathf.Lerp(transform.position.x, m_target.position.x, Time.deltaTime * m_dampingSpeed.x);
        m_posY = Mathf.Lerp(transform.position.y, m_target.position.y, Time.deltaTime * m_dampingSpeed.y);


        // Passing true skips the room clamp, so a focus point can pull the camera past the room
        // boundaries.
        transform.position = ComputeNewPosition(true);
    }

	//Cette methode sert a recalculer les parametre de Camera lors d'une mise a jour
    public void SetModeRailed(RailCamera rail, bool ignoreProjectedFocusRailCamera)
    {
        GameManager.Instance.Player.LockUnlockPlayViolin(false);
        m_railTravelling = rail;
        m_doAction = DoActionRailed;
        // Horizontal rails add the facing offset unless this flag, taken from the rail's
        // m_IgnorePrpjectedFocus, is set.
        m_ignoreProjectedFocusRailCamera = ignoreProjectedFocusRailCamera;
    }
    private void DoActionRailed()
    {
        ComputeRailValue(m_railTravelling);

        // Path units count whole points, so index 2 with ratio 0.4 asks for the spot 40% of the
        // way from point 2 to point 3; the rail's offsetPosition is then added.
        Vector3 posComputed = m_railTravelling.m_path.EvaluatePositionAtUnit(m_point1.Index + m_ratio, UnitPath.PositionUnits.PathUnits) + m_railTravelling.offsetPosition;

        if (m_railTravelling.typeRail == E_TypeRail.Horizontal && !m_ignoreProjectedFocusRailCamera)
        {
            m_target.position = ComputeProjectedFocusX(posComputed);
        }
        else
        {
            m_target.position = posComputed;
        }

        m_posX = Mathf.Lerp(transform.position.x, m_target.position.x, Time.deltaTime * m_dampingSpeed.x);
        m_posY = Mathf.Lerp(transform.position.y, m_target.position.y, Time.deltaTime * m_dampingSpeed.y);

        // The rail's m_IgnoreBoundaries decides whether the room clamp applies.
        transform.position = ComputeNewPosition(m_railTravelling.m_IgnoreBoundaries);
    }
    #endregion

    #region COMPUTE METHOD

	
	//Ici on calcul un décalage pour que le personnage regarde (économise le travail du level design
    private Vector3 ComputeProjectedFocusX(Vector3 posInput)
    {
        // Converting through Vector2 drops z, so the result lies at z 0.
        Vector3 pos = new Vector2(posInput.x, posInput.y);

        // Shifts x by GetFacing() times m_distanceXFacing, which is 5 by default.
        pos.x += m_targetPlayer.GetComponent<com.brirorex.spear.PlayerCharacter>().GetFacing() * m_distanceXFacing;

        return pos;
    }

    private void ComputeFollowPlayerPosition()
    {
        // Unless FocusPlayer was called, the aim point carries the facing offset; after
        // FocusPlayer it sits on the player.
        if (!m_focusCameraOnPlayer)
        {
            m_target.position = ComputeProjectedFocusX(m_targetPlayer.position);
        }
        else
        {
            m_target.position = m_targetPlayer.position;
        }

        // Example: damping x of 5 and a 0.02 s step give t = 0.1, so moving from camera x 0 toward
        // target 10 gives a new x of 1.
        m_posX = Mathf.Lerp(transform.position.x, m_target.position.x, Time.deltaTime * m_dampingSpeed.x);
        m_posY = Mathf.Lerp(transform.position.y, m_target.position.y, Time.deltaTime * m_dampingSpeed.y);
    }

    /// <summary>
    /// Call it at each frame to calcul slow down x position when we are near boundaries
    /// </summary>
    private void ComputeSlowDownBoundaries()
    {
        // Stays 1, meaning no slowdown, unless the move heads into the edge band m_borderDampening
        // wide.
        float percentageSlowDown = 1.0f;

        // if new X position is different to this one
        if (m_posX != transform.position.x)
        {
            // goes right and near to right boundary
            if (m_posX > transform.position.x && m_posX > m_rightBoundary - m_borderDampening)
            {
                // Right side: ratio (d - (right - x))/d, then 1 - ratio, equals (right - x)/d
                // clamped to 0..1. Example: d 2, right 10 and camera x 9 give 0.5, halving this
                // step's move.
                percentageSlowDown = ComputeRatioSlowDownBoundaries(m_rightBoundary);

                percentageSlowDown = Mathf.Clamp(1 - percentageSlowDown, 0, 1);
            }
            // goes left and near to left boundary
            else if (m_posX < transform.position.x && m_posX < m_leftBoundary + m_borderDampening)
            {
                // Passing left + d makes the factor (x - left)/d, with no clamp. Example: left 0,
                // d 2 and camera x 1 give 0.5.
                percentageSlowDown = ComputeRatioSlowDownBoundaries(m_leftBoundary + m_borderDampening);
            }

            // calcul distance between camera x position and new x position
            float distanceNormalized = m_posX - transform.position.x;

            // slow down camera with percentage calculed before
            distanceNormalized *= percentageSlowDown;

            // camera new x position
            m_posX = transform.position.x + distanceNormalized;
        }
    }

    /// <summary>
    /// Calcul ratio slow down camera
    /// </summary>
    /// <param name="maxX">Max Boundary</param>
    /// <returns></returns>
    private float ComputeRatioSlowDownBoundaries(float maxX)
    {
        // Measures how deep the camera's current x lies in the d-wide band below maxX: 0 at
        // distance d, 1 at maxX.
        return (m_borderDampening - (maxX - transform.position.x)) / m_borderDampening;
    }

	
	//Recuperer les valeurs d'une nouvelle salle dans les variables
    private void ComputeValueRoom(Room nextRoom)
    {
        m_boundOffsetCamera = nextRoom.OffsetBoundaries;
        SetRoom(nextRoom);

        // Each bound is the room origin plus 0.5, plus or minus the room extent (MinBound counts
        // toward the negative side), less half the view, widened by the offset. Example: room x 0,
        // MinBound.x 10, MaxBound.x 20, halfWidth 8 and offset 0 give left -1.5 and right 12.5.
        m_leftBoundary = m_currentRoom.transform.position.x + .5f - m_currentRoom.MinBound.x + m_halfWidth - m_boundOffsetCamera.x;
        m_rightBoundary = m_currentRoom.transform.position.x + .5f + m_currentRoom.MaxBound.x - m_halfWidth + m_boundOffsetCamera.x;
        m_topBoundary = m_currentRoom.transform.position.y + .5f + m_currentRoom.MaxBound.y - m_halfHeight + m_boundOffsetCamera.y;
        m_bottomBoundary = m_currentRoom.transform.position.y + .5f - m_currentRoom.MinBound.y + m_halfHeight - m_boundOffsetCamera.y;
    }

    /// <summary>
    /// Calcul size camera with FOV
    /// </summary>
    private void ComputeCameraSize()
    {
        //Calcul of max and min distance from camera and boundaries from X and Y
        ComputeValueRoom(m_currentRoom);

        // The half-sizes are read from the safe zone after its Distance is set and UpdateViewWidth
        // runs.
        m_perspectiveSafeZone.Distance = m_offsetZ;
        m_perspectiveSafeZone.UpdateViewWidth();

        m_halfHeight = m_perspectiveSafeZone.Height / 2;
        m_halfWidth = m_perspectiveSafeZone.Width / 2;
    }

    /// <summary>
    /// Compute new camera position
    /// </summary>
    private Vector3 ComputeNewPosition(bool ignoreBoundaries = false)
    {
        Vector3 newPosition = transform.position;
        Vector2 m_roomPosition = m_currentRoom.transform.position;

        // The slowdown runs first, then the clamp, unless ignoreBoundaries is set.
        ComputeSlowDownBoundaries();
        if (!ignoreBoundaries)
            ComputeBoundariesRoom();

        // Room extent per axis, MaxBound plus MinBound.
        float width = (m_roomPosition.x + m_currentRoom.MaxBound.x) - (m_roomPosition.x - m_currentRoom.MinBound.x);
        float height = (m_roomPosition.y + m_currentRoom.MaxBound.y) - (m_roomPosition.y - m_currentRoom.MinBound.y);

        // A room no wider than the view, rounded up, keeps x centred between the boundaries.
        // Example: halfWidth 8 gives 16, so a 30-wide room follows m_posX while a 14-wide room
        // centres.
        if (width > Mathf.Ceil(m_halfWidth * 2f))
            newPosition.x = m_posX;
        else
            newPosition.x = (m_rightBoundary + m_leftBoundary) / 2f;

        if (height > Mathf.Ceil(m_halfHeight * 2f))
            newPosition.y = m_posY;
        else
            newPosition.y = (m_topBoundary + m_bottomBoundary) / 2;
        // Depth comes from the zoom offset, not from the mode.
        newPosition.z = -m_offsetZ;

        // Each call covers half the remaining distance, easing on top of the modes' damping.
        return Vector3.Lerp(transform.position, newPosition, 0.50f);
    }

    private void ComputeBoundariesRoom()
    {
        // Clamping applies only when a room is set.
        if (m_currentRoom != null)
        {
            m_posX = Mathf.Clamp(m_posX, m_leftBoundary, m_rightBoundary);
            m_posY = Mathf.Clamp(m_posY, m_bottomBoundary, m_topBoundary);
        }

        m_velocity = Vector2.zero;
    }

    private void ComputeExitPosition(Room nextRoom)
    {
        // Clamps the player's position into the boundaries already computed for the current room,
        // at the camera's depth.
        m_endPosBoundaryTransition = new Vector3(
            Mathf.Clamp(m_targetPlayer.position.x, m_leftBoundary, m_rightBoundary),
            Mathf.Clamp(m_targetPlayer.position.y, m_bottomBoundary, m_topBoundary),
            -m_offsetZ);
    }

    #region RAIL CALCULS
    private void ComputeRailValue(Rail rail)
    {
        // Walks the segments in order and stops at the first one the player has not passed.
        // Example: points at x 0, 10 and 20 with the player at x 15 give ratio 1.5 on the first
        // segment and 0.5 on the second, so m_point1 is index 1.
        for (int i = 0; i < rail.m_path.m_path.m_pathPoints.Count; i++)
        {
            m_point1 = rail.m_path.m_path.m_pathPoints[i];
            m_point2 = rail.m_path.m_path.m_pathPoints[i];

            // Past the end, both points land on the last point and m_ratio keeps the last
            // segment's value; before the first point, the loop stops there with a negative ratio.
            if (i + 1 < rail.m_path.m_path.m_pathPoints.Count)
            {
                m_point2 = rail.m_path.m_path.m_pathPoints[i + 1];

                m_ratio = ComputeRatioProgressionRail(m_point1.transform.position, m_point2.transform.position, rail.typeRail);

                if (m_ratio < 1f) { break; }
            }
        }
    }

    private float ComputeRatioProgressionRail(Vector3 point1, Vector3 point2, E_TypeRail typeRail)
    {
        if (typeRail == E_TypeRail.Horizontal)
        {
            // Fraction of the way from point1 to point2 on the rail's axis only; the other axis is
            // ignored.
            return (m_targetPlayer.position.x - point1.x) / (point2.x - point1.x);
        }
        else
        {
            return (m_targetPlayer.position.y - point1.y) / (point2.y - point1.y);
        }
    }


    private void ComputeRailZoom()
    {
        ComputeRailValue(m_railZoom);
        float zoomValue1 = m_point1.GetComponent<NodeRailZoom>().m_ZoomValue;
        float zoomValue2 = m_point2.GetComponent<NodeRailZoom>().m_ZoomValue;

        // Mathf.Lerp clamps the ratio to 0..1, so the zoom holds the end values outside the rail.
        // Example: zoom values 10 and 14 with ratio 0.25 give 11.
        m_newestZoom = Mathf.Lerp(zoomValue1, zoomValue2, m_ratio);
    }
    #endregion
    #endregion

    #region Get / Set CinematicBorder/Zoom/Room/Targets methods
    public void SetValueRailZoom(RailZoom railZoom)
    {
        m_railZoom = railZoom;
        // FixedUpdate starts driving the zoom target from this rail on the next step.
        m_isRailedZoom = true;
    }

    public void UnSetRailZoom()
    {
        m_railZoom = null;
        m_isRailedZoom = false;
    }

    public void FocusPlayer()
    {
        // Makes follow mode aim at the player itself rather than at the facing-offset point.
        m_focusCameraOnPlayer = true;
    }
    public void UnFocusPlayer()
    {
        m_focusCameraOnPlayer = false;
    }
    private float m_oldZoomValueSaved = 0.0f;
    /// <summary>
    /// Base for the violin zoom step; FixedUpdate resets it to m_oldZoomValueSaved after each mode
    /// call.
    /// </summary>
    private float m_newestZoom = 0.0f;

    /// <summary>
    /// The zoom that every step moves toward; modes, rails, focus points and SetZoomLevel all write
    /// it.
    /// </summary>
    public float m_zoomToReach = 0.0f;
    private System.Action m_oldModeBeforePlayViolin;
    /// <summary>
    /// SmoothDamp velocity shared by all zoom changes.
    /// </summary>
    private float m_velocityPlayViolin = 0.0f;
    private float minValueZoomPlayViolinEffect;
    private float maxValueZoomPlayViolinEffect;
    private bool m_focusCameraOnPlayer = false;

    public void SetRoom(Room nextRoom)
    {
        m_currentRoom = nextRoom;
    }

    public void SetTarget(Transform newTarget = null)
    {
        // Null means the main target.
        m_target = (newTarget == null) ? m_mainTarget : newTarget;
    }
    public void SetLag(Vector2 newLagSpeed = default(Vector2))
    {
        // Zero, the default argument, means the default damping.
        m_dampingSpeed = (newLagSpeed == Vector2.zero) ? m_dampingSpeedDefault : newLagSpeed;
    }
    #endregion
    #region PRIVATE VARIABLES
    private Vector3 m_oldPositionTarget = Vector3.zero;
    private Vector3 m_lastDeadZonePosition = Vector3.zero;
    [Header("Damping")]
    private Vector3 m_velocity = Vector3.one;
    [Header("Smoothness")]
    [SerializeField]
    private float m_distanceXFacing = 5.0f;
    [SerializeField]
    private float m_transitionSpeed = 2.0f;
    [SerializeField]
    private float m_borderDampening = 2.0f;
    [Header("Transition")]
    [SerializeField]
    private float m_durationTransition = 0.5f;
    [SerializeField]
    private float m_minimumZoomValuePlayViolin = 8f;
    [SerializeField]
    private float m_cranZoomPlayViolin = 3f;
    [SerializeField]
    private float m_lagTimeZoomPlayViolin = 0.8f;

    #endregion
}
