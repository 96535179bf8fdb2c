/*
 * Drives an NPC through a small state machine held in a delegate called each Update: idle, waiting
 * for an animation-end signal, or running horizontally toward a target until close. A static
 * level-reset event restores the position, rotation and sprite flip captured in Awake and returns
 * the NPC to idle. A trigger sets the target and the out-of-range flag before asking it to run.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class NPCFollowPlayer : MonoBehaviour
{
    [SerializeField] float speed = 3f;

    Transform m_target;
    Vector3 m_direction;
    private float m_elapsedTime;

    string playerTag = "Player";
    List<Vector3> patrolPoints = new List<Vector3>();

    private Action doAction;

    bool m_endAnim;
    public bool m_targetOutOfRange;

    bool startFlip;
    Vector3 startPosition;
    Quaternion startOrientation;

    void Awake()
    {
        startFlip = GetComponent<SpriteRenderer>().flipX;
        startOrientation = transform.rotation;
        startPosition = transform.position;
    }
    bool done;
    void OnEnable()
    {
        // The flag keeps re-enabling from subscribing the reset handler twice; OnDestroy removes
        // it.
        if (!done)
        {
            LevelResetter.OnResetNPC += LevelResetter_OnResetNPC;
        }
        done = true;
    }

    void OnDestroy()
    {
        LevelResetter.OnResetNPC -= LevelResetter_OnResetNPC;
    }

    private void LevelResetter_OnResetNPC()
    {
        GetComponent<SpriteRenderer>().flipX = startFlip;
        transform.rotation = startOrientation;
        transform.position = startPosition;
        SetModeVoid();
    }

    void Start()
    {
        SetModeVoid();
    }

    public void EndAnim()
    {
        m_endAnim = true;
    }
    public void SetTarget(Transform target)
    {
        m_target = target;
    }
    #region mode void
    public void SetModeVoid()
    {
        GetComponent<NPCAnimated>().SetBool("Idle");
        doAction = DoActionVoid;
    }
    public void SetModeWaitForEndAnim()
    {
        doAction = DoActionEndAnim;
    }
    private void DoActionEndAnim()
    {
        if (m_endAnim)
        {
            m_endAnim = false;
            GetComponent<NPCAnimated>().SetBool("Run");
            SetModeRunToPlayer();
        }
    }
    private void DoActionVoid() { }
    #endregion
    #region mode run to player
    public void SetModeRunToPlayer()
    {
        // A target out of range sends the NPC to idle instead of running.
        if (!m_targetOutOfRange)
        {
            GetComponent<NPCAnimated>().SetBool("Run");
            doAction = DoActionRunToPlayer;
        }
        else
            SetModeVoid();
    }
    private void DoActionRunToPlayer()
    {
        // Moves only along x, at speed times the x part of the normalized direction, so a target
        // well above or below slows the approach.
        transform.position += new Vector3((m_target.position - transform.position).normalized.x, 0) * speed * Time.deltaTime;

        // Stops once within 0.5 units horizontally.
        if (Mathf.Abs(m_target.position.x - transform.position.x) < 0.5f)
        {
            SetModeVoid();
        }
    }
    #endregion
    // Update is called once per frame
    void Update()
    {
        doAction();
    }
}
