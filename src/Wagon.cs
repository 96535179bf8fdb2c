/*
 * Moves itself toward m_endpoint each physics step at m_speedWagon. While the player overlaps it,
 * it carries the player toward the same point at m_speedOnPlayer. On reaching the point it raises
 * OnDestroyEvent on every step until it is removed.
 */
using UnityEngine;
using UnityEngine.Events;

public class Wagon : MonoBehaviour
{
    /// <summary>
    /// Set by the spawner right after Instantiate, and needed before movement starts.
    /// </summary>
    [HideInInspector] public Transform m_endpoint;
    [SerializeField] public float m_speedOnPlayer = 10;
    [SerializeField] public float m_speedWagon = 5;
    private string m_tagPlayer = "Player";

    public delegate void OnDestroyEventHandler(Transform transform);
    public OnDestroyEventHandler OnDestroyEvent;

    private System.Action doAction;

    private void OnTriggerStay2D(Collider2D collision) {
        // Unity sends trigger callbacks to disabled components, so the enabled check stops a
        // paused wagon from moving the player.
        if(collision.transform.tag == m_tagPlayer && this.enabled)
        {
            collision.transform.position = Vector2.MoveTowards(collision.transform.position, m_endpoint.position, m_speedOnPlayer * Time.deltaTime);
        }
    }

    private void Start() {
        SetModeMove();
    }

    public void SetModeMove()
    {
        doAction = DoActionMove;
    }

    private void DoActionMove()
    {
        // The Vector2 result sets z to 0.
        transform.position = Vector2.MoveTowards(transform.position, m_endpoint.position, m_speedWagon * Time.deltaTime);
        if(transform.position == m_endpoint.position && OnDestroyEvent != null)
        {
            OnDestroyEvent(transform);
        }
    }

    public void SetModeVoid()
    {
        doAction = DoActionVoid;  
    }

    private void DoActionVoid(){}

    private void FixedUpdate() {
        doAction();
    }
}
