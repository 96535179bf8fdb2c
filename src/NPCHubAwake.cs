using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Drives an NPC through a small state machine held in the doAction delegate, which Update calls
/// every frame. The NPC idles until SetModeGoToEndPoint is called, walks horizontally toward
/// m_endPoint, then faces the other way with the IdleBack animation and stays idle.
/// </summary>
public class NPCHubAwake : MonoBehaviour
{
    private Action doAction;
    [SerializeField] private Transform m_endPoint;
    [SerializeField] private float m_speed;
    [SerializeField] private List<MonoBehaviour> m_scriptToDesac = new List<MonoBehaviour>();
    [SerializeField] private string m_animMovement;
    private Vector3 m_startPosition;
    private float m_elapsedTime;
    [SerializeField] private bool m_mustLookLeft = false;
    // Start is called before the first frame update
    void Start()
    {
        // If SetModeGoToEndPoint runs before this Start, this line replaces the walk mode with
        // idle.
        SetModeVoid();
    }
    

    #region ModeVoid
    private void SetModeVoid()
    {
        doAction = DoActionVoid;
    }

    private void DoActionVoid()
    {

    }
    #endregion


    public void SetModeGoToEndPoint()
    {
        transform.rotation = Quaternion.identity;
        if (m_mustLookLeft)
        {
            GetComponent<SpriteRenderer>().flipX = false;
        }
        else
        {
            GetComponent<SpriteRenderer>().flipX = true;
        }

        // These scripts are disabled when the walk begins, and nothing in this class re-enables
        // them.
        foreach (MonoBehaviour script in m_scriptToDesac)
        {
            script.enabled = false;
        }
        GetComponent<NPCAnimated>().SetBool(m_animMovement);
        m_startPosition = transform.position;

        doAction = DoActionGoToEndPoint;
    }
    private void DoActionGoToEndPoint()
    {
        // Only x changes, yet the normalized vector includes y, so a vertical gap slows the walk.
        // An offset of (3, 4) gives an x of 0.6 and a speed of 0.6 × m_speed.
        transform.position += new Vector3((m_endPoint.position - transform.position).normalized.x,0)  * m_speed * Time.deltaTime;

        // Distance counts y as well, so the end point must lie within 1 unit vertically for the
        // walk to end.
        if (Vector2.Distance(transform.position, m_endPoint.position) < 1f)
        {
            m_elapsedTime = 0f;
            SetModeWaitForFinal();
        }
    }

    private void SetModeWaitForFinal()
    {
        if (m_mustLookLeft)
        {
            GetComponent<SpriteRenderer>().flipX = true;
        }
        else
        {
            GetComponent<SpriteRenderer>().flipX = false;
        }
        GetComponent<NPCAnimated>().SetBool("IdleBack");
        doAction = DoActionWaitForFinal;
    }

    private void DoActionWaitForFinal()
    {
      
    }


    // Update is called once per frame
    void Update()
    {
        doAction();
    }
}
