/*
 * Turns the NPC's sprite toward any collider that stays inside its trigger and can restore the
 * earlier flip through Reset. OnValidate caches the SpriteRenderer and makes the BoxCollider2D a
 * trigger so these callbacks fire.
 */
using UnityEngine;
 [RequireComponent(typeof(BoxCollider2D))]
public class NPCLookAtPlayer : MonoBehaviour
{
    [SerializeField] private bool m_originalNPCLookLeft = true;
    [SerializeField, HideInInspector] private SpriteRenderer m_spriteRenderer;

    private bool startFlip;
    private float flipValue;
    private bool wasValueSaved = false;

    private void Start()
    {
        startFlip = m_spriteRenderer.flipX;
    }

    private void OnTriggerStay2D(Collider2D collision)
    {
        // The flip is saved again on the first stay after each exit by a Player-tagged collider,
        // so Reset brings back the facing from before that contact.
        if (wasValueSaved == false)
        {
            wasValueSaved = true;
            startFlip = m_spriteRenderer.flipX;
        }

        if (collision.gameObject.transform.position.x < transform.position.x)
        {
            if (m_originalNPCLookLeft)
                flipValue = -1f;
            else
                flipValue = 1f;
        }
        else
        {
            if (m_originalNPCLookLeft)
                flipValue = 1f;
            else
                flipValue = -1f;
        }

        // This is an exact comparison with -1. With identity rotation the product equals
        // flipValue, so a left-facing NPC with the collider on its left gets -1 and flipX false.
        // Any rotation where the product is not exactly -1 gives flipX true.
        if ((transform.rotation.w - Mathf.Abs(transform.rotation.y)) * flipValue == -1f)
        {
            m_spriteRenderer.flipX = false;
        }
        else
        {
            m_spriteRenderer.flipX = true;
        }
    }
    private void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.tag == "Player")
        {
            wasValueSaved = false;
        }
    }

    public void Reset()
    {
        m_spriteRenderer.flipX = startFlip;
    }

    private void OnValidate()
    {
        m_spriteRenderer = GetComponent<SpriteRenderer>();

        GetComponent<BoxCollider2D>().isTrigger = true;
    }
}
