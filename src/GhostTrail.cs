/*
 * Fades a sprite's alpha from full to none over m_duration after each enable. Every enabled
 * trail's renderer is kept in a static list shared by all instances.
 */
using System.Collections.Generic;
using UnityEngine;

public class GhostTrail : MonoBehaviour
{
    private SpriteRenderer m_spriteRenderer;
    private float m_elapsedTime;
    private Color m_colorToFade;
    private static List<SpriteRenderer> m_trails = new List<SpriteRenderer>();

    [SerializeField] public float m_duration = 0.3f;
    
    private void Awake()
    {
        m_spriteRenderer = GetComponent<SpriteRenderer>();
        m_colorToFade = m_spriteRenderer.color;
    }
    
    private void OnEnable ()
    {
        m_trails.Add(m_spriteRenderer);
        // Each enable restarts the fade from opaque white.
        m_spriteRenderer.color = m_colorToFade = Color.white;
        m_elapsedTime = 0;
    }

    private void OnDisable()
    {
        m_trails.Remove(m_spriteRenderer);
    }

    private void Update()
    {
        m_elapsedTime += Time.deltaTime;
        // Example: m_duration 0.3 and elapsed 0.15 give an alpha of 0.5.
        m_colorToFade.a = 1f - (m_elapsedTime / m_duration);
        m_spriteRenderer.color = m_colorToFade;
    }
}
