/*
 * The camera's water-ripple image effect. SetData copies a RippleEffectData; Emit starts a drop at a
 * viewport position. Each drop's progress, scaled by waveSpeed, runs from 0 to 1 over the data's
 * duration, and the drop ends there. The values are held for the renderer; nothing is drawn here.
 */
using System.Collections.Generic;
using UnityEngine;

public class RippleEffect : MonoBehaviour
{
    public class Droplet
    {
        public Vector2 m_position;
        public float m_progress;
    }

    public AnimationCurve waveform;
    public float refractionStrength;
    public float reflectionStrength;
    public Color reflectionColor;
    public float waveSpeed;
    public float dropInterval;
    public float duration;

    private readonly List<Droplet> m_droplets = new List<Droplet>();

    public void SetData(RippleEffectData data)
    {
        waveform = data.WaveForm;
        refractionStrength = data.RefractionStrength;
        reflectionStrength = data.ReflectionStrength;
        reflectionColor = data.ReflectionColor;
        waveSpeed = data.WaveSpeed;
        dropInterval = data.DropInterval;
        duration = data.Duration;
    }

    public void Emit(Vector2 position)
    {
        m_droplets.Add(new Droplet { m_position = position });
    }

    private void Update()
    {
        for (int i = m_droplets.Count - 1; i >= 0; i--)
        {
            // The wave speed scales how fast a drop runs through its duration.
            m_droplets[i].m_progress += duration > 0f ? Time.deltaTime * waveSpeed / duration : 1f;
            if (m_droplets[i].m_progress >= 1f)
            {
                m_droplets.RemoveAt(i);
            }
        }
    }
}
