/*
 * Pulses the alpha of several sprites along one shared fade curve, with each sprite reading the
 * curve at its own rate. The sprites' other colour channels are left unchanged.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class GodRaySettings
{
    public SpriteRenderer m_spriteRenderer;
    public float m_speedPattern;
}

public class GodRay : MonoBehaviour
{
    [SerializeField]
    private List<GodRaySettings> m_godRaySettings;
    [SerializeField]
    private AnimationCurve m_fadeCurve;
    private float m_elapsedTime;
    private Color newColor;

    void Update()
    {
        for (int i = 0; i < m_godRaySettings.Count; i++)
        {
            GodRaySettings god = m_godRaySettings[i];
            newColor = god.m_spriteRenderer.color;
            // The clock is shared and never reset, so m_speedPattern works as a time scale. With a
            // value of 4, the curve's 0 to 1 range takes 4 seconds, and later times follow the
            // curve's wrap mode.
            newColor.a = m_fadeCurve.Evaluate(m_elapsedTime / god.m_speedPattern);
            god.m_spriteRenderer.color = newColor;
        }
        m_elapsedTime += Time.deltaTime;
    }
}
