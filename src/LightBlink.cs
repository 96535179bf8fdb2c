/*
 * Pulses a sprite's alpha along m_curve while enabled, and plays a sound from the multi-emitter
 * each time the curve's cycle restarts. The cycle length is the time of the curve's last key.
 */
using UnityEngine;
using nAudio;

public class LightBlink : MonoBehaviour
{
    #region Actions

    [SerializeField]
    private AnimationCurve m_curve;

    [SerializeField]
    private SpriteRenderer m_light;

    [SerializeField]
    private float m_speedLightBlink;

    #endregion Actions

    #region Private Var

    private Color m_newColorLight;

    private float elapsedTime;

    /// <summary>
    /// Set on enable and whenever a cycle wraps; the sound plays on the next Update, which then
    /// clears the flag.
    /// </summary>
    bool playSound;

    #endregion Private Var
    [SerializeField]
    MultiSoundObjectEmitter multiSoundObjectEmitter;
    #region Start Update

    private void OnEnable()
    {
        playSound = true;
        elapsedTime = 0f;

        m_newColorLight = m_light.color;
    }

    /// <summary>
    /// Stops the emitter's sound at index 1, the same index Update plays.
    /// </summary>
    private void OnDisable()
    {
        if (multiSoundObjectEmitter != null)
            multiSoundObjectEmitter.Stop(1);
    }

    private void Update()
    {
        if (playSound && multiSoundObjectEmitter != null)
            multiSoundObjectEmitter.Play(1);

        playSound = false;

        // m_speedLightBlink scales the alpha, not the speed. The curve is evaluated at the
        // unwrapped time, so past the last key its value depends on the curve's wrap mode.
        m_newColorLight.a = m_curve.Evaluate(elapsedTime) * m_speedLightBlink;
        m_light.color = m_newColorLight;

        float remainder = Mathf.Repeat(elapsedTime, m_curve.keys[m_curve.keys.Length - 1].time);

        elapsedTime += Time.deltaTime;
        float currentElapsedTimeAfterRepeat = Mathf.Repeat(elapsedTime, m_curve.keys[m_curve.keys.Length - 1].time);

        // Wrapped time dropping marks a new cycle. Example: with the last key at 2 s, 1.98 before
        // the step and 2.01 after gives 0.01 < 1.98.
        if (currentElapsedTimeAfterRepeat < remainder)
        {
            playSound = true;
        }
        
    }
    #endregion Start Update

}
