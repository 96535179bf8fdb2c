/*
 * Controls an elevator with a drawn rope, door animators and side colliders. OnEnterElevator
 * raises m_canMove and OnExitElevator clears it. MoveElevator then enables the upward or downward
 * PositionFader, closes the doors, and puts the player and the game into elevator and cinematic
 * mode. OnEndPattern undoes those modes, opens the doors for the arrival floor and flips
 * m_isDownStair. The two teleport methods place the platform directly at either end with matching
 * door states.
 */
using com.brirorex.spear;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(LineRenderer))]
public class Elevator : MonoBehaviour
{

    [SerializeField]
    private string m_playerTag = "Player";
    [SerializeField]
    private Transform m_startPointRope;
    [SerializeField]
    private Transform m_endPointRope;
    [SerializeField]
    private LineRenderer m_lineRenderer;
    [SerializeField]
    private Transform m_platform;
    [SerializeField]
    private List<GameObject> m_collisionSides;
    [SerializeField]
    private List<Animator> m_doorsAnimator;

    [SerializeField]
    private bool m_isDownStair = true;
    [SerializeField]
    private bool m_canMove;
    /// <summary>
    /// The parameter hash is computed once, so each SetBool call skips the string lookup.
    /// </summary>
    protected readonly int m_hashOpenDoor = Animator.StringToHash("OpenDoor");

    private Vector3[] positions = new Vector3[2];

    [SerializeField]
    private PositionFader positionFaderDownToTop;
    [SerializeField]
    private PositionFader positionFaderTopToDown;
    [SerializeField]
    private Vector3 positionDown;
    [SerializeField]
    private Vector3 positionUp;

    private void Start()
    {
        positions[0] = m_startPointRope.position;
        SetLineRenderer();
        OpenDoor();
        // The downward fader is made to start from the top position.
        positionFaderTopToDown.m_startPosition = positionUp;
    }


    private void OnDestroy()
    {
        
    }


    public void MoveElevator()
    {
        if (!m_canMove) { return; }
        // Clearing the flag first means a second call does nothing until OnEnterElevator or a
        // teleport raises it again.
        m_canMove = false;

        // m_isDownStair still names the floor being left here; OnEndPattern flips it on arrival.
        if (m_isDownStair)
        {
            positionFaderDownToTop.enabled = true;
        }
        else
        {
            positionFaderTopToDown.enabled = true;
        }

        CloseDoor();
        GameManager.Instance.Player.SetActionElevator();
        GameManager.Instance.SetInCinematic();
    }

    public void OnEndPattern()
    {
        GameManager.Instance.Player.EndElevator();
        // Arriving at the top (the flag is still true) disables the side collider at index 1 and
        // opens door animator 1. Both lists therefore need at least two entries. Arriving at the
        // bottom opens every door.
        if (m_isDownStair)
        {
            for (int i = 0; i < m_collisionSides.Count; i++)
            {
                m_collisionSides[1].SetActive(false);

            }
            m_doorsAnimator[1].SetBool(m_hashOpenDoor, true);

        }
        else
        {
            OpenDoor();
        }


        // The flag is flipped only after the arrival doors are chosen, so the next move goes the
        // other way.
        m_isDownStair = !m_isDownStair;
        GameManager.Instance.UnSetInCinematic();
    }

    private void CloseDoor()
    {
        for (int i = 0; i < m_collisionSides.Count; i++)
        {
            m_collisionSides[i].SetActive(true);
        }

        for (int i = 0; i < m_doorsAnimator.Count; i++)
        {
            m_doorsAnimator[i].SetBool(m_hashOpenDoor, false);
        }

    }

    private void OpenDoor()
    {
        for (int i = 0; i < m_collisionSides.Count; i++)
        {
            m_collisionSides[i].SetActive(false);
        }

        for (int i = 0; i < m_doorsAnimator.Count; i++)
        {
            m_doorsAnimator[i].SetBool(m_hashOpenDoor, true);
        }

    }


    public void OnEnterElevator()
    {
        m_canMove = true;
    }

    public void OnExitElevator()
    {
        m_canMove = false;
    }

    private void SetLineRenderer()
    {
        positions[1] = m_endPointRope.position;
        m_lineRenderer.SetPositions(positions);
    }

    void Update()
    {
        // The rope is redrawn every frame so it follows the moving end point.
        SetLineRenderer();
    }

    /// <summary>
    /// Puts the platform at the top, ready to go down. It mirrors an upward arrival: everything is
    /// closed, then side collider 1 is disabled and door 1 is opened.
    /// </summary>
    public void TeleportElevatorAtEnd()
    {
        for (int i = 0; i < m_doorsAnimator.Count; i++)
        {
            m_doorsAnimator[i].SetBool("OpenDoor", false);
        }

        m_isDownStair = false;
        m_canMove = true;
        m_platform.localPosition = positionUp;
        CloseDoor();
        for (int i = 0; i < m_collisionSides.Count; i++)
        {
            m_collisionSides[1].SetActive(false);

        }
        m_doorsAnimator[1].SetBool(m_hashOpenDoor, true);
    }

    public void TeleportElevatorAtBegin()
    {
        for (int i = 0; i < m_doorsAnimator.Count; i++)
        {
            m_doorsAnimator[i].SetBool("OpenDoor", false);
        }

        // Puts the platform at the bottom with every door open. m_canMove is raised, so a move is
        // allowed without entering first.
        m_isDownStair = true;
        m_canMove = true;
        m_platform.localPosition = positionDown;
        OpenDoor();
    }
}
