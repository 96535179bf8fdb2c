/*
 * Pushes the player upward while they stay in this trigger. Each stay callback raises an
 * accumulated vertical boost by m_propelStrength, clamps it between 0 and m_maxStrength, and adds
 * it to the player's move vector. Leaving resets the boost.
 */
using UnityEngine;
using com.brirorex.spear;

public class AirThruster : BehaviourBricks
{
    [SerializeField] private float m_propelStrength;
    [SerializeField] private float m_maxStrength;
    private Collider2D m_collider2D;
    [SerializeField] private PlayerCharacter m_player;
    [SerializeField] private string m_playerTag = "Player";

    private Vector2 m_strengthAdded;

    void Awake()
    {
        m_collider2D = GetComponent<Collider2D>();
    }

    protected override void Start()
    {
        base.Start();
        // Replaces any player set in the Inspector with the GameManager's player.
        m_player = GameManager.Instance.Player;
    }
    private void OnTriggerEnter2D(Collider2D collision)
    {

        if (collision.CompareTag(m_playerTag))
        {   
            
            m_player.EnterAirThuster();
        }
    }

    private void OnTriggerStay2D(Collider2D collision)
    {
     
        if (collision.CompareTag(m_playerTag))
        {   
            m_strengthAdded.y += m_propelStrength;
            // Example: with strength 2 and max 5, successive stay callbacks add boosts of 2, 4, 5,
            // 5.
            m_strengthAdded.y = Mathf.Clamp(m_strengthAdded.y, 0, m_maxStrength);
            m_player.m_MoveVector += m_strengthAdded;
            
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
   
        if (collision.CompareTag(m_playerTag))
        {
            m_strengthAdded = Vector2.zero;
            m_player.m_MoveVector.y = 10;
            m_player.LeaveAirThuster();
        }
    }
}
