/*
 * Runs the same blink on a UI Image with a single sound emitter. Alpha follows m_curve scaled by
 * m_speedLightBlink, and the sound replays once per cycle, whose length is the curve's last key
 * time.
 */
using UnityEngine;
using UnityEngine.UI;
using nAudio;

public class LightBlinkUI : MonoBehaviour
{
    #region Actions

    [SerializeField]
    private AnimationCurve m_curve;

    [SerializeField]
    private Image m_lightImage;

    [SerializeField]
    private float m_speedLightBlink = 1f;

    #endregion Actions

    #region Private Var

    private Color m_newColorLight;

    private float elapsedTime;

    bool playSound;

    #endregion Private Var
    [SerializeField]
    SoundObjectEmitter lightSoundEmitter;

    #region Start Update

    private void OnEnable()
    {
        playSound = true;
        elapsedTime = 0f;

        // The image's current color is kept, so only alpha changes.
        m_newColorLight = m_lightImage.color;
    }

    private void OnDisable()
    {
        // Stopping on disable keeps the sound from outliving the blink.
        if(lightSoundEmitter != null)
            lightSoundEmitter.Stop();
    }

    private void Update()
    {
        // Plays on the first frame after enabling and on the frame after each detected wrap; the
        // emitter is given no transform.
        if (playSound && lightSoundEmitter != null)
            lightSoundEmitter.Play(null);

        playSound = false;

        m_newColorLight.a = m_curve.Evaluate(elapsedTime) * m_speedLightBlink;
        m_lightImage.color = m_newColorLight;

        // Cycle position before this frame's step. Comparing it with the position after the step
        // detects the wrap, e.g. 0.95 then 0.02 with a 1 s cycle.
        float remainder = Mathf.Repeat(elapsedTime, m_curve.keys[m_curve.keys.Length - 1].time);

        elapsedTime += Time.deltaTime;
        float currentElapsedTimeAfterRepeat = Mathf.Repeat(elapsedTime, m_curve.keys[m_curve.keys.Length - 1].time);

        if (currentElapsedTimeAfterRepeat < remainder)
        {
            playSound = true;
        }
        
    }
    #endregion Start Update

}
