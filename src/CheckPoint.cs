/*
 * Marks one respawn trigger as the active checkpoint. When the player enters it, a static event
 * sends out the respawn position, and every checkpoint that subscribed in Start switches to its
 * unselected sprite; then the entered checkpoint switches to its selected sprite.
 */
using UnityEngine;
using System;
using nAudio;

/// <summary>
/// Check point class, MonoBehaviour
/// </summary>
public class CheckPoint : MonoBehaviour
{
    [SerializeField]
    private Sprite m_spriteSelected;
    [SerializeField]
    private Sprite m_spriteUnSelected;
    [SerializeField] private Transform m_respawnPoint;

    [SerializeField]
    private SoundObject m_passCheckpoint;
    private bool m_isLastCheckPoint;

    private SpriteRenderer m_spriteRenderer;

    public static event Action<Vector3> OnActiveCheckPoint;

    void Start()
    {
        m_spriteRenderer = GetComponent<SpriteRenderer>();
        // The renderer is hidden at start, and nothing in this class turns it back on.
        m_spriteRenderer.enabled = false;
        OnActiveCheckPoint += UnSelectCheckPoint;
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Player"))
        {
            // The broadcast must come before SelectCheckPoint, because this checkpoint's own
            // handler also runs and would otherwise overwrite the selected sprite.
            OnActiveCheckPoint?.Invoke(m_respawnPoint.position);
            SelectCheckPoint();
        }
    }

    private void UnSelectCheckPoint(Vector3 position)
    {
        m_isLastCheckPoint = false;

        m_spriteRenderer.sprite = m_spriteUnSelected;


    }
    private void SelectCheckPoint()
    {
        m_isLastCheckPoint = true;

        m_spriteRenderer.sprite = m_spriteSelected;

    }

    private void OnDestroy()
    {
        OnActiveCheckPoint -= UnSelectCheckPoint;
    }
}
