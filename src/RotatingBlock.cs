/*
 * Runs a timed rotating platform as a state machine: Update calls whatever doAction holds, and the
 * SetMode methods swap it among void, wait and turn. While waiting, five cogs turn and a light
 * goes from white to yellow to orange on the current pattern's delays. Turning disables the
 * stabbable triangles, paints the light red and rotates the block a quarter turn before the block
 * waits again with the next pattern.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class RotatingBlock : BehaviourBricks
{
    private List<Stabbable> m_stabbables = new List<Stabbable>();
    /// <summary>
    /// Must hold a method before the first Update; OnEnable and Start set it through SetModeWait.
    /// </summary>
    private System.Action doAction;
    private float m_elapsedTime;

    [SerializeField] private SpriteRenderer m_lightIndicator;
    [SerializeField] private Pattern[] m_patterns;
    [SerializeField] private Transform m_trianglesBlock;
    [SerializeField] private Transform m_visualContainer;
    [SerializeField] private Transform m_cogsA;
    [SerializeField] private Transform m_cogsB;
    [SerializeField] private Transform m_cogsC;
    [SerializeField] private Transform m_cogsD;
    [SerializeField] private Transform m_cogsE;

    [SerializeField] private UnityEvent OnModeTurn;
    [SerializeField] private UnityEvent OnModeWait;
    [SerializeField] private UnityEvent OnYellowColor;
    [SerializeField] private UnityEvent OnOrangeColor;
    [SerializeField] private UnityEvent OnDisabled;

    private Pattern m_currentPattern;
    /// <summary>
    /// Index of the pattern the next SetModeWait loads; SetModeTurn advances it with wrap-around.
    /// </summary>
    private int m_indexPattern = 0;

    private Quaternion m_startRotation;
    private Quaternion m_nextRotation;

    private Quaternion m_startCogsARotation;
    private Quaternion m_startCogsBRotation;
    private Quaternion m_startCogsCRotation;
    private Quaternion m_startCogsDRotation;
    private Quaternion m_startCogsERotation;

    private Quaternion m_nextCogsARotation;
    private Quaternion m_nextCogsBRotation;
    private Quaternion m_nextCogsCRotation;
    private Quaternion m_nextCogsDRotation;
    private Quaternion m_nextCogsERotation;

    protected override void Start()
    {
        base.Start();
        if (m_trianglesBlock)
        {
            // Reparenting under this block makes the triangles rotate with it.
            m_trianglesBlock.transform.parent = this.transform;
            foreach (Transform item in m_trianglesBlock)
            {
                // Only active children carrying a Stabbable are collected and toggled by the
                // modes.
                if (item.gameObject.activeSelf && item.GetComponent<Stabbable>() != null)
                    m_stabbables.Add(item.GetComponent<Stabbable>());
            }
        }
        SetModeWait();
    }

    protected override void OnEnterRoom()
    {
        base.OnEnterRoom();
        m_indexPattern = 0;
        m_elapsedTime = 0;
        m_lightIndicator.color = Color.white;
        // Restarts from the first pattern, unrotated, with the cogs snapped to the targets of the
        // last SetModeWait.
        m_nextRotation = Quaternion.identity;
        transform.rotation = m_nextRotation;
        m_visualContainer.rotation = m_nextRotation;
        m_cogsA.rotation = m_nextCogsARotation;
        m_cogsB.rotation = m_nextCogsBRotation;
        m_cogsC.rotation = m_nextCogsCRotation;
        m_cogsD.rotation = m_nextCogsDRotation;
        m_cogsE.rotation = m_nextCogsERotation;
        SetModeWait();
    }
    protected override void OnLeaveRoom()
    {
        base.OnLeaveRoom();
        SetModeVoid();
    }
    #region void
    void SetModeVoid()
    {
        doAction = DoActionVoid;
    }

    void DoActionVoid()
    {

    }
    #endregion

    #region turn
    void SetModeTurn()
    {
        OnModeTurn.Invoke();
        m_lightIndicator.color = Color.red;
        foreach (Stabbable item in m_stabbables)
        {
            item.enabled = false;
        }

        // The cog lerp in the next wait phase starts from these rotations, because the cogs stay
        // still during the turn.
        m_startRotation = transform.rotation;
        m_startCogsARotation = m_cogsA.rotation;
        m_startCogsBRotation = m_cogsB.rotation;
        m_startCogsCRotation = m_cogsC.rotation;
        m_startCogsDRotation = m_cogsD.rotation;
        m_startCogsERotation = m_cogsE.rotation;
        float rotation;
        // Uses the pattern whose wait just ended; any side other than Right turns by -90 degrees.
        if (m_currentPattern.m_SideToTurn == E_SideToTurn.Right)
        {
            rotation = 90;
        }
        else
        {
            rotation = -90;
        }
        m_nextRotation = Quaternion.AngleAxis(rotation, Vector3.forward) * transform.rotation;
        // With three patterns, index 2 becomes 3, reaches the length and wraps to 0.
        m_indexPattern += 1;
        if (m_indexPattern >= m_patterns.Length)
            m_indexPattern = 0;

        doAction = DoActionTurn;
    }

    void DoActionTurn()
    {
        m_elapsedTime += Time.deltaTime;
        // Quaternion.Lerp clamps its factor to one; with m_DelayRotation 0.5, elapsed 0.25 gives
        // the halfway rotation.
        transform.rotation = Quaternion.Lerp(m_startRotation, m_nextRotation, m_elapsedTime / m_currentPattern.m_DelayRotation);
        m_visualContainer.rotation = Quaternion.Lerp(m_startRotation, m_nextRotation, m_elapsedTime / m_currentPattern.m_DelayRotation);

        if (m_elapsedTime >= m_currentPattern.m_DelayRotation)
        {
            m_elapsedTime = 0;
            transform.rotation = m_nextRotation;
            m_visualContainer.rotation = m_nextRotation;
            SetModeWait();
        }
    }
    #endregion

    #region wait
    void SetModeWait()
    {
        // Needs a non-empty m_patterns; after a turn this loads the following pattern, because
        // SetModeTurn already advanced the index.
        m_currentPattern = m_patterns[m_indexPattern];
        m_lightIndicator.color = Color.white;

        // Targets build on the cogs' current rotations: A, B and D advance 90 degrees per wait
        // phase, C 10 and E 60.
        m_nextCogsARotation = Quaternion.AngleAxis(90, Vector3.forward) * m_cogsA.rotation;
        m_nextCogsBRotation = Quaternion.AngleAxis(90, Vector3.forward) * m_cogsB.rotation;
        m_nextCogsCRotation = Quaternion.AngleAxis(10, Vector3.forward) * m_cogsC.rotation;
        m_nextCogsDRotation = Quaternion.AngleAxis(90, Vector3.forward) * m_cogsD.rotation;
        m_nextCogsERotation = Quaternion.AngleAxis(60, Vector3.forward) * m_cogsE.rotation;
        // Triangles can be stabbed only while waiting; SetModeTurn disables them again.
        foreach (Stabbable item in m_stabbables)
        {
            item.enabled = true;
        }

        OnModeWait.Invoke();

        doAction = DoActionWait;
    }

    void DoActionWait()
    {
        m_elapsedTime += Time.deltaTime;

        // Cogs reach their targets at m_DelayBeforeYellow, halfway at one second when that delay
        // is two, and the clamped lerp holds them there.
        m_cogsA.rotation = Quaternion.Lerp(m_startCogsARotation, m_nextCogsARotation, m_elapsedTime / m_currentPattern.m_DelayBeforeYellow);
        m_cogsB.rotation = Quaternion.Lerp(m_startCogsBRotation, m_nextCogsBRotation, m_elapsedTime / m_currentPattern.m_DelayBeforeYellow);
        m_cogsC.rotation = Quaternion.Lerp(m_startCogsCRotation, m_nextCogsCRotation, m_elapsedTime / m_currentPattern.m_DelayBeforeYellow);
        m_cogsD.rotation = Quaternion.Lerp(m_startCogsDRotation, m_nextCogsDRotation, m_elapsedTime / m_currentPattern.m_DelayBeforeYellow);
        m_cogsE.rotation = Quaternion.Lerp(m_startCogsERotation, m_nextCogsERotation, m_elapsedTime / m_currentPattern.m_DelayBeforeYellow);

        // Only one branch runs per frame: turn once m_DelayWait elapses, else orange (nested
        // inside yellow, so past both delays), else yellow.
        if (m_elapsedTime >= m_currentPattern.m_DelayWait)
        {
            m_elapsedTime = 0;
            SetModeTurn();
        }
        else if (m_elapsedTime >= m_currentPattern.m_DelayBeforeYellow)
        {
            if (m_elapsedTime >= m_currentPattern.m_DelayBeforeOrange)
            {
                m_cogsA.rotation = m_nextCogsARotation;
                m_cogsB.rotation = m_nextCogsBRotation;
                m_cogsC.rotation = m_nextCogsCRotation;
                m_cogsD.rotation = m_nextCogsDRotation;
                m_cogsE.rotation = m_nextCogsERotation;
                Color newColor = new Color(1, 0.64f, 0, 1);
                // Comparing with the current color makes each color event fire once per wait phase
                // instead of every frame.
                if (m_lightIndicator.color != newColor)
                {
                    OnOrangeColor.Invoke();
                    m_lightIndicator.color = newColor;
                }
            }
            else
            {
                if (m_lightIndicator.color != Color.yellow)
                {
                    OnYellowColor.Invoke();
                    m_lightIndicator.color = Color.yellow;
                }
            }
        }
    }
    #endregion
    private void OnDisable()
    {
        // Snaps the block and cogs to their pending targets so a disabled block never rests
        // mid-step, then parks in void.
        OnDisabled.Invoke();
        m_elapsedTime = 0;
        transform.rotation = m_nextRotation;
        m_visualContainer.rotation = m_nextRotation;
        m_cogsA.rotation = m_nextCogsARotation;
        m_cogsB.rotation = m_nextCogsBRotation;
        m_cogsC.rotation = m_nextCogsCRotation;
        m_cogsD.rotation = m_nextCogsDRotation;
        m_cogsE.rotation = m_nextCogsERotation;
        m_lightIndicator.color = Color.white;
        SetModeVoid();
    }

    private void OnEnable()
    {
        // Unity runs this before Start on first activation, when m_stabbables is still empty.
        SetModeWait();
    }
    private void Update()
    {
        doAction();
    }
}
