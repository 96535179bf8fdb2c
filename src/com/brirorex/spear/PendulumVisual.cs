/*
 * Swings the object like a simple pendulum: each frame it integrates the angular speed and angle,
 * then rotates the object about m_Axis relative to its starting rotation. When a
 * SoundObjectEmitter is present, it is played and given a parameter. In the default mode that
 * parameter is the scaled acceleration; when m_calculateProgretion is set, it is the angle
 * remapped between -baseAngle and baseAngle.
 */
using UnityEngine;

namespace com.brirorex.spear
{
    public class PendulumVisual : MonoBehaviour
    {
        public float m_Length;
        public float m_Angle;
        public float m_FrequencyMultiplier = 10;
        public Vector3 m_Axis = Vector3.forward;

        public float Angle
        {
            // Also resets baseAngle so that the remapped sound range follows the new amplitude.
            set { m_Angle = value; baseAngle = value; }
        }

        private float m_speed;

        private Quaternion m_startRot;

        public float acceleration;

        [SerializeField] nAudio.SoundObjectEmitter soundObjectEmitter;
        public bool m_calculateProgretion;
        public float baseAngle;
        protected virtual void Start()
        {
            if (!soundObjectEmitter) soundObjectEmitter = GetComponentInChildren<nAudio.SoundObjectEmitter>();
            m_startRot = transform.rotation;
            baseAngle = m_Angle;
        }
        public void OnDisable()
        {
            if (soundObjectEmitter) soundObjectEmitter.Stop();
        }
        // Update is called once per frame
        protected virtual void Update()
        {
            if (m_calculateProgretion)
                if (soundObjectEmitter) {
                    soundObjectEmitter.PlayOnce(soundObjectEmitter.transform);
                }
            // Pendulum equation a = -(g/L)·sin(angle), with the angle converted from degrees for
            // Sin. The multiplier scales both integration steps, so the swing runs that many times
            // faster.
            float accel = 9.81f / -m_Length * Mathf.Sin(Mathf.Deg2Rad * m_Angle);
            acceleration = Mathf.Abs(accel) * 20;

            m_speed += accel * Time.deltaTime * m_FrequencyMultiplier;
            m_Angle += m_speed * Time.deltaTime * m_FrequencyMultiplier;
            transform.rotation = m_startRot * Quaternion.AngleAxis(m_Angle, m_Axis);
            if (soundObjectEmitter) {
                if (!m_calculateProgretion) {
                    if (m_speed == 0f) {
                        soundObjectEmitter.Stop();
                    }
                    else {
                        soundObjectEmitter.PlayOnce(soundObjectEmitter.transform);
                    }
                    soundObjectEmitter.SoundObject.ChangeParameter(0, acceleration);
                }
                else {
                    // With a baseAngle of 30, an angle of -30 maps to 0, an angle of 0 to 0.5, and
                    // an angle of 30 to 1.
                    float value = Remap(m_Angle, -baseAngle, baseAngle, 0f, 1f);
                    soundObjectEmitter.SoundObject.ChangeParameter(0, value);
                }
            }
        }

        public static float Remap(float value, float fromMin, float fromMax, float toMin, float toMax) => toMin + (toMax - toMin) * ((value - fromMin) / (fromMax - fromMin));
    }

}
