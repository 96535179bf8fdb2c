/*
 * A pooled ball with a 2D body and a 3D body. Init binds it to a room and shows the 2D body, and
 * SwitchBall moves to the 3D body at the same position. FixedUpdate disposes the ball once the
 * active body leaves the room's bounds, and entering or leaving the bound room also disposes it.
 * Dispose restores the 2D body and removes the room handlers.
 */
using System;
using UnityEngine;

public class MarbleBall : PoolObject
{
    /// <summary>
    /// The current room of the ball
    /// </summary>
    private Room currentRoomOfTheBall;

    [SerializeField] private GameObject ball2D;

    [SerializeField] private GameObject ball3D;

    private GameObject m_activeBall;

    private Vector3 roomPosition;
    public MarbleBall2D MarbleBall2D { get; set; }

    [SerializeField] public float m_speedRotation = 5;
    [HideInInspector] public Vector3 m_randomVectorRotation;

    private void Awake()
    {
        MarbleBall2D = ball2D.GetComponent<MarbleBall2D>();
    }

    private void OnEnable()
    {
        // Each component is taken from a separate random rotation's x, y or z, so each value lies
        // between -1 and 1.
        m_randomVectorRotation = new Vector3(UnityEngine.Random.rotation.x,
                                             UnityEngine.Random.rotation.y,
                                             UnityEngine.Random.rotation.z);
    }

    /// <summary>
    /// Initialization of the room
    /// </summary>
    /// <param name="room"></param>
    public void Init(Room room)
    {
        m_activeBall = ball2D;

        currentRoomOfTheBall = room;

        // prepare event
        currentRoomOfTheBall.OnEnterRoom += ResetElement;

        currentRoomOfTheBall.OnLeaveRoom += ResetElement;
        roomPosition = currentRoomOfTheBall.transform.position;


        ball2D.SetActive(true);
        ball3D.SetActive(false);
    }

    protected virtual void FixedUpdate()
    {
        // Bounds are measured from the room's transform: min bounds are subtracted and max bounds
        // added. A room at y 10 with a MinBound.y of 5 disposes the ball at y 5 or lower.
        if ((m_activeBall.transform.position.y <= roomPosition.y - currentRoomOfTheBall.MinBound.y)||
            (m_activeBall.transform.position.y >= roomPosition.y + currentRoomOfTheBall.MaxBound.y)||
            (m_activeBall.transform.position.x <= roomPosition.x - currentRoomOfTheBall.MinBound.x) ||
            (m_activeBall.transform.position.x >= roomPosition.x + currentRoomOfTheBall.MaxBound.x))
        {
            Dispose();
        }
    }

    public void SwitchBall()
    {
        m_activeBall = ball3D;

        ball3D.SetActive(true);
        ball2D.SetActive(false);
        ball3D.transform.position = ball2D.transform.position;
        
    }

    public override void Dispose()
    {
        base.Dispose();

        ball2D.SetActive(true);
        ball3D.SetActive(false);

        // Unsubscribing here pairs with the subscriptions in Init, so a pooled ball reused in
        // another room does not keep the old room's handlers.
        currentRoomOfTheBall.OnEnterRoom -= ResetElement;
        currentRoomOfTheBall.OnLeaveRoom -= ResetElement;


    }

    private void ResetElement()
    {
        Dispose();
    }
}
