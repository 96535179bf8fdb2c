/*
 * Drives a child emitter from a 2D rigidbody's spin: it plays while angular velocity is nonzero
 * and stops when it is exactly zero. While the sound plays, parameter 0 gets the frame-to-frame
 * change in angular velocity and parameter 1 gets its sign: 0 for falling, 1 for unchanged, 2 for
 * rising.
 */
using UnityEngine;
using nAudio;

public class ChimeDynamicSound : MonoBehaviour
{
    Rigidbody2D m_rigidbody2D;
    float m_lastVelocity;
    float m_acceleration;

    private SoundObjectEmitter soundObjectEmitter;

    float angularVelocity;

    // Start is called before the first frame update
    void Start()
    {
        m_rigidbody2D = GetComponent<Rigidbody2D>();

        soundObjectEmitter = GetComponentInChildren<SoundObjectEmitter>();
    }

    // Update is called once per frame
    void Update()
    {
        float diff = m_rigidbody2D.angularVelocity - m_lastVelocity;
        // The change is measured per frame and scaled by 20: 30 then 25 gives diff -5,
        // acceleration 100 and parameter 1 set to 0.
        m_acceleration = Mathf.Abs(diff) * 20;
        m_lastVelocity = m_rigidbody2D.angularVelocity;

        if (soundObjectEmitter)
        {

            if (m_rigidbody2D.angularVelocity == 0)
            {
                soundObjectEmitter.Stop();
            }
            else { soundObjectEmitter.PlayOnce(soundObjectEmitter.transform); }

            if (soundObjectEmitter.SoundObject.IsPlaying)
            {
                soundObjectEmitter.SoundObject.ChangeParameter(0, m_acceleration);


                if (diff < 0)
                {
                    soundObjectEmitter.SoundObject.ChangeParameter(1, 0);
                }
                else if (diff == 0)
                {
                    soundObjectEmitter.SoundObject.ChangeParameter(1, 1);
                }
                else { soundObjectEmitter.SoundObject.ChangeParameter(1, 2); }
            }
        }
    }

}
