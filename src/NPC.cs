/*
 * Scripts a short NPC sequence as a delegate state machine run from Update. It idles until
 * SetModeCinematic, freezes the player while showing an exclamation mark, then walks right one
 * unit at a time. After each step CheckFront chooses another run or a jump onto the thing ahead,
 * so the walk never ends by itself.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public class NPC : MonoBehaviour
{
    [SerializeField] private float m_delayCinematic = 2.0f;
    [SerializeField] private float m_delayRun = 0.5f;
    [SerializeField] private SpriteRenderer m_spriteRenderer = null;
    [SerializeField] private Transform m_exclamationMark = null;

    public Action doAction;
    private Vector3 m_startPosition = Vector3.zero;
    private Vector3 m_nextPosition = Vector3.zero;
    private float m_elapsedTime;

    void Start()
    {
        SetModeVoid();
    }

    private void SetModeVoid()
    {
        doAction = DoActionVoid;
    }
    private void DoActionVoid()
    {

    }

    public void SetModeCinematic()
    {
        m_elapsedTime = 0;
        m_spriteRenderer.flipX = true;
        m_exclamationMark.gameObject.SetActive(true);
        // The player gets control back only once the cinematic delay has elapsed.
        GameManager.Instance.Player.SetActionVoid();
        doAction = DoActionCinematic;
    }

    private void DoActionCinematic()
    {
        m_elapsedTime += Time.deltaTime;
        if(m_elapsedTime >= m_delayCinematic)
        {
            m_elapsedTime = 0.0f;
            m_exclamationMark.gameObject.SetActive(false);
            m_spriteRenderer.flipX = false;
            GameManager.Instance.Player.SetActionNormal();
            SetModeRun();
        }
    }

    private void SetModeRun()
    {
        m_elapsedTime = 0.0f;
        m_startPosition = transform.position;
        // Each run covers one unit along the NPC's local right, e.g. from x = 2 to x = 3 over
        // m_delayRun seconds.
        m_nextPosition = m_startPosition+transform.right;

        doAction = DoActionRun;
    }
    private void DoActionRun()
    {
        m_elapsedTime+=Time.deltaTime;
        transform.position = Vector3.Lerp(m_startPosition,m_nextPosition,m_elapsedTime/m_delayRun);
        if (m_elapsedTime >= m_delayRun)
        {
            m_elapsedTime = 0.0f;
            // Sets the exact target so the next step starts from it.
            transform.position = m_nextPosition;
            CheckFront();
        }
    }

    private void CheckFront()
    {
        // Probes 0.5 units along world right, whatever the NPC's rotation, starting from its
        // current position.
        RaycastHit2D raycastHit2D = Physics2D.Raycast(transform.position, Vector2.right,0.5f);
        if(raycastHit2D.collider != null)
        {
            Debug.Log(raycastHit2D.transform.name);
            // On a hit the jump target is one unit along the hit object's up from that object's
            // position, placing the NPC on top of it.
            m_nextPosition = raycastHit2D.transform.position + raycastHit2D.transform.up;
            SetModeJump();
        }
        else
        {
            SetModeRun();
        }
    }

    private void SetModeJump()
    {
        m_elapsedTime = 0.0f;
        m_startPosition = transform.position;
        doAction = DoActionJump;
    }
    private void DoActionJump()
    {
        m_elapsedTime += Time.deltaTime;
        transform.position = Vector3.Lerp(m_startPosition, m_nextPosition, m_elapsedTime / m_delayRun);
        if (m_elapsedTime >= m_delayRun)
        {
            m_elapsedTime = 0.0f;
            transform.position = m_nextPosition;
            CheckFront();
        }
    }

    void Update()
    {
        doAction();    
    }
}
