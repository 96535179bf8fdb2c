using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Fake bloc player detector. 
/// </summary>
public class FakeBlockPlayerDetector : MonoBehaviour
{
    /// <summary>
    /// the fake bloc has been reveal 
    /// </summary>
    public bool m_hasBeenReveal = false;

    /// <summary>
    /// Action the move the music 
    /// </summary>
    [SerializeField]
    private UnityEvent m_OnDetectPlayer;

    public nAudio.SoundObjectEmitter soundObjectEmitter;

    void Start()
    {
        transform.parent = null;
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("Player") && !m_hasBeenReveal)
        {
            m_OnDetectPlayer.Invoke();

           
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.CompareTag("Player") && !m_hasBeenReveal)
        {
            soundObjectEmitter.Stop();
        }
    }
}
