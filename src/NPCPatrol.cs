/*
 * Walks an NPC back and forth along x between two points, turning 180 degrees at each end. A
 * delegate chosen per Update selects the state: patrol, idle, or wait for an animation-end signal
 * before resuming patrol.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class NPCPatrol : MonoBehaviour
{
    [SerializeField] Transform m_startPatrol;
    [SerializeField] Transform m_endPatrol;
    Vector3 m_targetPoint;


    [SerializeField] float speed = 1f;

    Vector3 m_direction;
    private float m_elapsedTime;
    List<Vector3> patrolPoints = new List<Vector3>();
    List<Vector3> savePatrolPoints = new List<Vector3>();

    private Action doAction;

    bool startFlip;
    Quaternion startOrientation;
    Vector3 startPosition;
    bool done;

    void Start()
    {
        // The end point is queued first, so the first leg heads to m_endPatrol.
        patrolPoints.Add(m_endPatrol.position);
        patrolPoints.Add(m_startPatrol.position);
        m_targetPoint = patrolPoints[0];



        SetModePatrol();
    }
    bool m_endAnim;

    public void EndAnim()
    {
        m_endAnim = true;
    }
    public void SetModeVoid()
    {
        doAction = DoActionVoid;
    }
    private void DoActionVoid() { }

    public void SetModeWaitForEndAnim()
    {
        doAction = DoActionEndAnim;
    }
    private void DoActionEndAnim()
    {
        if (m_endAnim)
        {
            m_endAnim = false;
            // The look-at component is optional and is reset only if present.
            if (GetComponent<NPCLookAtPlayer>() != null)
            {
                GetComponent<NPCLookAtPlayer>().Reset();
            }
            GetComponent<NPCAnimated>().SetBool("Walk");
            SetModePatrol();
        }
    }

    public void SetModePatrol()
    {
        doAction = DoActionPatrol;
    }
    private void DoActionPatrol()
    {
        // Moves at full speed in the sign direction of the x gap, ignoring the y and z of the
        // points.
        transform.position += new Vector3(Mathf.Sign(m_targetPoint.x - transform.position.x), 0) * speed * Time.deltaTime;

        if (Mathf.Abs(m_targetPoint.x - transform.position.x) <= 0.1f)
        {
            transform.Rotate(Vector3.up, 180);

            // Rotates the queue: [end, start] targets end, and on arrival the target becomes start
            // and the queue becomes [start, end].
            Vector3 tmp = m_targetPoint;
            patrolPoints.RemoveAt(0);
            m_targetPoint = patrolPoints[0];
            patrolPoints.Add(tmp);



            SetModePatrol();
        }
    }
    void Update()
    {
        doAction();
    }
}
