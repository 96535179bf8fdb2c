/*
 * Moves a cloth curtain between phase positions while driving a set of cogs whose spin follows the
 * motion. Update runs whichever action m_doAction holds: an idle wait, or the raise, which eases
 * the transform from its position at Play time toward the chosen end point along m_curveElevation.
 * Callers pick a target and speed with one of the SetEndPoint methods, then call
 * SetActionCurtainRaiser. The Teleport methods jump the curtain instead, muting cloth forces
 * around the jump and then restoring the values cached in Start.
 */
using System.Collections.Generic;
using UnityEngine;

public class Curtain : MonoBehaviour
{
    #region Actions

    [SerializeField]
    private Vector3 m_endPosPhase0;

    [SerializeField]
    private Transform m_endPosPhase1;

    [SerializeField]
    private Transform m_endPosReleasePhase1;

    [SerializeField]
    private Transform m_endPosPhase2;

    [SerializeField]
    private Cloth m_cloth;

    /// <summary>
    /// Cloth settings cached in Start, so ResetInitalVelocity can restore them after ResetVelocity
    /// zeroes them.
    /// </summary>
    private Vector3 m_intialExternalAcceleration = Vector3.zero;
    private Vector3 m_intialRandomAcceleration = Vector3.zero;
    private float m_intialWorldAccelerationScale;
    private float m_intialWorldVelocityScale;
    private float m_intialFriction;

    private float m_speed;
    [SerializeField]
    private float m_speedPhase1;
    [SerializeField]
    private float m_speedReleasePhase1;
    [SerializeField]
    private float m_speedPhase2;

    [SerializeField]
    private AnimationCurve m_curveElevation;

    #endregion Actions

    #region Private Var

    private Vector3 m_currentEndPos;
    private Vector3 m_startPos;

    private System.Action m_doAction;
    private float m_elapsedTime;
    int sens;
    [SerializeField]
    List<RotatingCogs> cogs;
    /// <summary>
    /// Each cog's direction at Start, indexed like cogs. SetActionCurtainRaiser flips these stored
    /// values rather than the current ones, so repeated plays do not toggle cumulatively.
    /// </summary>
    List<Direction> cogsStartSens = new List<Direction>();

    #endregion Private Var

    #region Start Update

    private void Start()
    {
        SetActionWait();
        // Phase 0 is wherever the curtain sits at Start, replacing any value set in the Inspector.
        m_endPosPhase0 = transform.position;

        m_intialExternalAcceleration = m_cloth.externalAcceleration;
        m_intialRandomAcceleration = m_cloth.randomAcceleration;
        m_intialWorldAccelerationScale = m_cloth.worldAccelerationScale;
        m_intialWorldVelocityScale = m_cloth.worldVelocityScale;
        m_intialFriction = m_cloth.friction;

        // Must run before any SetActionCurtainRaiser call, which reads cogsStartSens by the same
        // index.
        for (int i = 0; i < cogs.Count; i++)
        {
            cogsStartSens.Add(cogs[i].m_sens);
        }

        TeleportePhase0();
        SetEndPointPhase1();
    }

    /// <summary>
    /// Zeroes the cloth's forces, world-motion scales and friction, so a direct position change is
    /// not picked up as motion by the simulation.
    /// </summary>
    private void ResetVelocity()
    {
        m_cloth.externalAcceleration = Vector3.zero;
        m_cloth.randomAcceleration = Vector3.zero;
        m_cloth.worldAccelerationScale = 0;
        m_cloth.worldVelocityScale = 0;
        m_cloth.friction = 0;
    }

    [ContextMenu("ResetInitalVelocity")]
    public void ResetInitalVelocity()
    {
        m_cloth.externalAcceleration = m_intialExternalAcceleration;
        m_cloth.randomAcceleration = m_intialRandomAcceleration;
        m_cloth.worldAccelerationScale = m_intialWorldAccelerationScale;
        m_cloth.worldVelocityScale = m_intialWorldVelocityScale;
        m_cloth.friction = m_intialFriction;
    }

    [ContextMenu("Teleport Phase 0")]
    public void TeleportePhase0()
    {
        ResetVelocity();
        transform.position = m_endPosPhase0;
        ResetInitalVelocity();
    }

    [ContextMenu("Teleport Phase 1 Release")]
    public void TeleportePhase1Release()
    {
        ResetVelocity();
        transform.position = m_endPosReleasePhase1.position;
        ResetInitalVelocity();
    }

    [ContextMenu("Phase1")]
    public void SetEndPointPhase1()
    {
        m_currentEndPos = m_endPosPhase1.position;
        m_speed = m_speedPhase1;
    }

    [ContextMenu("Release Phase1")]
    public void SetEndPointReleasePhase1()
    {
        m_currentEndPos = m_endPosReleasePhase1.position;
        m_speed = m_speedReleasePhase1;
    }

    [ContextMenu("Phase2")]
    public void SetEndPointPhase2()
    {
        m_currentEndPos = m_endPosPhase2.position;
        m_speed = m_speedPhase2;
    }

    [ContextMenu("Stop")]
    public void SetActionWait()
    {
        m_doAction = DoActionWait;

        for (int i = 0; i < cogs.Count; i++)
        {
            cogs[i].enabled = false;
        }
    }

    public void DoActionWait()
    {
    }

    [ContextMenu("Play")]
    public void SetActionCurtainRaiser()
    {
        ResetInitalVelocity();
        m_elapsedTime = 0f;
        m_startPos = transform.position;
        m_doAction = DoActionCurtainRaiser;

        // sens is 1 when the target is above the start and -1 otherwise, including when the
        // heights are equal.
        if (m_startPos.y < m_currentEndPos.y)
            sens = 1;
        else
            sens = -1;

        for (int i = 0; i < cogs.Count; i++)
        {
            // Multiplying the stored direction's integer value by sens keeps the cog's original
            // spin when raising and reverses it when lowering.
            cogs[i].m_sens = (Direction)((int)cogsStartSens[i] * sens);
            cogs[i].enabled = true;
        }
    }

    public void DoActionCurtainRaiser()
    {
        // Progress is scaled by m_speed, so the move lasts 1 / m_speed seconds; e.g. m_speed 0.5
        // finishes after 2 seconds.
        m_elapsedTime += Time.deltaTime * m_speed;
        transform.position = Vector3.Lerp(m_startPos, m_currentEndPos, m_curveElevation.Evaluate(m_elapsedTime));

        for (int i = 0; i < cogs.Count; i++)
        {
            // Cog speed follows the same curve value as the position, so the cogs speed up and
            // slow down with the curtain.
            cogs[i].UpdateSpeed(m_curveElevation.Evaluate(m_elapsedTime));
        }

        // Once progress reaches 1, the action returns to waiting, which also disables the cogs.
        if (m_elapsedTime >= 1)
            SetActionWait();
    }

    private void Update()
    {
        // m_doAction is set in Start by SetActionWait before the first Update.
        m_doAction.Invoke();
    }
    #endregion Start Update
}
