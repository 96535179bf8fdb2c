/*
 * A fake block that fades away on the first player contact. It stops the detector's sound, fires
 * OnRevealObject and flags the detector so it stops reacting. It then fades the sprite alpha
 * linearly to zero over m_duration.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

public class FakeBloc : MonoBehaviour
{
    private bool m_hasBeenReveal = false;

    [SerializeField]
    private float m_duration;
    private SpriteRenderer m_spriteRenderer;

    [SerializeField]
    private UnityEvent OnRevealObject = new UnityEvent();
    [SerializeField]
    private FakeBlockPlayerDetector m_detector;

    void Awake()
    {
        
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("Player") && !m_hasBeenReveal)
        {
            m_detector.soundObjectEmitter.Stop();
            OnRevealObject.Invoke();
            m_detector.m_hasBeenReveal = true;
            StartCoroutine(C_RevealObject());

        }
    }

    private IEnumerator C_RevealObject()
    {
        // The coroutine body runs synchronously up to its first yield, so this flag is already set
        // before any later trigger contact can arrive.
        m_hasBeenReveal = true;

        m_spriteRenderer = GetComponent<SpriteRenderer>();

        float elapsedTime = 0;

        Color fadeColor = m_spriteRenderer.color;
        while (elapsedTime < m_duration)
        {
            elapsedTime += Time.deltaTime;
            fadeColor.a = 1 - (elapsedTime / m_duration);
            m_spriteRenderer.color = fadeColor;

            yield return null;
        }

        // The loop stops once elapsed time passes m_duration, which can leave alpha slightly below
        // zero; this pins it to 0. With an m_duration of 0, this is the only change made.
        fadeColor.a = 0;
        m_spriteRenderer.color = fadeColor;
    }
}
