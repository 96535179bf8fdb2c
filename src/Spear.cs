/*
 * Drives a thrown spear through two swappable delegates, one run each Update and one run on
 * trigger entry. Throw makes it fly and handle hits; the first hit sticks it to that object, and
 * both the hit and GoBack restore the no-op handlers that Awake sets.
 */
using UnityEngine;
using System;

public class Spear : MonoBehaviour
{
    public static event Action OnHitRepelled;

    #region declaration
    public float speed;

    public Collider2D boxCollider;
    public Collider2D tipCollider;
    public Rigidbody2D m_RigidBody;
    public CharacterSettings m_Settings;
    /// <summary>
    /// Used as single slots replaced with =, so only one handler runs at a time; Awake fills both
    /// before Update or a trigger can invoke them.
    /// </summary>
    private event Action doAction;
    private event Action<Collider2D> doTrigger;

    public int BaseLayer;
    public int RepeledLayer;

    #endregion

    #region method
    void Awake()
    {
        doAction = DoActionVoid;
        doTrigger = OnTriggerEnter2DVoid;
    }
    void Update()
    {
        doAction();
    }

    private void DoActionMoveLinear()
    {
        // Moves the transform itself at speed units per second along its right axis, not through
        // the rigidbody.
        transform.position += transform.right * speed * Time.deltaTime;
    }

    private void DoActionVoid()
    {
    }

    public void Throw()
    {
        tipCollider.enabled = true;
        doAction = DoActionMoveLinear;
        doTrigger = OnTriggerEnter2DNormal;
    }

    public void GoBack()
    {
        m_RigidBody.bodyType = RigidbodyType2D.Kinematic;
        gameObject.layer = BaseLayer;
        boxCollider.enabled = false;
        tipCollider.enabled = false;
        transform.SetParent(null);
        doAction = DoActionVoid;
        doTrigger = OnTriggerEnter2DVoid; 
    }

    private void OnTriggerEnter2D(Collider2D collision)
    { doTrigger(collision); }

    private void OnTriggerEnter2DVoid(Collider2D collision)
    {
        return;
    }

    /// <summary>
    /// Pushes a hit object that has a Rigidbody2D and is not tagged Ground, then sticks to it;
    /// because doTrigger is reset, later overlaps are ignored until the next Throw.
    /// </summary>
    private void OnTriggerEnter2DNormal(Collider2D collision)
    {
        if(!collision.transform.CompareTag("Ground"))
        {
            Rigidbody2D rb = collision.transform.GetComponent<Rigidbody2D>();
            if (rb != null) rb.AddForce(transform.right * m_Settings.ForceApplyedOnHit, ForceMode2D.Impulse);
        }
        Debug.Log(collision.name);
        boxCollider.enabled = true;
        tipCollider.enabled = false;
        transform.SetParent(collision.transform);
        doAction = DoActionVoid;
        doTrigger = OnTriggerEnter2DVoid;
    }
    #endregion
}
