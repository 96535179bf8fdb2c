/*
 * Swings a platform like a pendulum and carries whatever rests on it. Each physics step adds
 * angular acceleration to the speed, then the speed to the angle. The platform is moved to the
 * matching point on a circle around this object's position. The same displacement goes to the
 * PlatformCatcher, so objects on the platform follow it. Start takes the radius and starting angle
 * from the platform's local offset, and FixedUpdate turns the current swing into a 0..1
 * progression that drives the emitter's first parameter. Awake ties PlaySound to the marker's
 * event.
 */
using nAudio;
using System;
using UnityEngine;

namespace com.brirorex.spear
{
    public class Pendulum : BehaviourBricks
    {
        [Header("Component")]
        [SerializeField] Rigidbody2D m_platform;

        [Header("Sound")]
        [SerializeField] SoundObjectEmitter pendulumHangingEmiiter;

        private PlatformCatcher _platformCatcher;

        public PlatformCatcher PlatformCatcher { set => _platformCatcher = value; }

        /// <summary>
        /// Pivot in world space, fixed in Start; the platform sits at origin + length * (sin angle,
        /// cos angle), with angle in degrees.
        /// </summary>
        private Vector2 origin;
        private float length;
        /// <summary>
        /// Angular speed, starting at zero, so the swing begins from rest at the starting offset.
        /// </summary>
        private float speed;
        private float angle;

        /// <summary>
        /// Swing position rescaled from minAngle..maxAngle to 0..1 and rounded to two decimals.
        /// </summary>
        public float progression;

        public float minAngle;
        public float maxAngle;

        public SoundObject Music;
        Marker.SoundObjectMarker soundObjectMarker;
        UnityEngine.Events.UnityAction action;
        public void Awake()
        {
            // When no marker exists for Music, nothing is subscribed and PlaySound never runs from
            // this event.
            soundObjectMarker = nAudio.AudioManager.Instance.Marker.GetSoundObjectMarker(Music);
            if (soundObjectMarker != null)
            {
                action = new UnityEngine.Events.UnityAction(PlaySound);
                soundObjectMarker.BrikLDToPlay.AddListener(action);                
            }
        }

		private void PlaySound()
        {
            // The sound plays only while the component is enabled and an emitter exists.
            if(enabled && pendulumHangingEmiiter)
                pendulumHangingEmiiter.PlayOnce(transform);

        }

		private void OnDisable()
		{
            if (pendulumHangingEmiiter)
                pendulumHangingEmiiter.Stop();
		}

        protected override void OnDestroy()
        {
            base.OnDestroy();
            if (soundObjectMarker != null)
                soundObjectMarker.BrikLDToPlay.RemoveListener(action);
        }

        public void OnDrawGizmos()
        {
        }

        protected override void Start()
        {
            base.Start();

            Vector2 offset = ((Vector2)m_platform.transform.localPosition);
            origin = transform.position;
            length = Vector2.Distance(new Vector2(0, 0), offset);
            // Negated so that a platform directly below gives -180, which puts it at (0, -length)
            // under the sine/cosine placement.
            angle = -Vector2.SignedAngle(new Vector2(0, 1), offset);
            if (!pendulumHangingEmiiter)
                pendulumHangingEmiiter = GetComponentInChildren<SoundObjectEmitter>();

            // The swing bounds are symmetric about straight down; an offset of (1, -1) gives ±45.
            float _ang = Mathf.Abs(Vector2.SignedAngle(new Vector2(0, -1), offset));
            minAngle = _ang * -1;
            maxAngle = _ang;
        }

        public Vector3 RotatePointAroundPivot(Vector3 point, Vector3 pivot, Vector3 angles)
        {
            Vector3 dir = point - pivot;
            // For example, point (1,0,0) about the zero pivot with angles (0,0,90) becomes
            // (0,1,0).
            dir = Quaternion.Euler(angles) * dir;
            point = dir + pivot;
            return point;
        }

        private void FixedUpdate()
        {
            float acceleration = 9.81f / length * Mathf.Sin(Mathf.Deg2Rad * angle);
            // The multiplier scales both integration steps, so it acts as a speed-up of the swing.
            speed += acceleration * Time.deltaTime * m_FrequencyMultiplier;
            angle += speed * Time.deltaTime * m_FrequencyMultiplier;

            Vector2 pos = new Vector2(
                         origin.x + length * Mathf.Sin(Mathf.Deg2Rad * angle),
                         origin.y + length * Mathf.Cos(Mathf.Deg2Rad * angle)
                       );

            // The argument is the offset from the current position to the target, not a rate.
            RelayMove(pos - m_platform.position);

            Vector2 distance = ((Vector2)m_platform.transform.localPosition);
            float value = Vector2.SignedAngle(new Vector2(0, -1), distance);

            progression = (float)Math.Round(Remap(value, minAngle, maxAngle, 0, 1), 2);

            if (pendulumHangingEmiiter)
                pendulumHangingEmiiter.SoundObject.ChangeParameter(0, progression);
        }

        public void RelayMove(Vector2 _velocity)
        {
            m_platform.MovePosition(m_platform.position + _velocity);

            // Caught objects move only when a catcher has been assigned through the setter and is
            // active and enabled.
            if (_platformCatcher != null && _platformCatcher.isActiveAndEnabled)
            {
                _platformCatcher.MoveCaughtObjects(_velocity);
            }
        }
        /// <summary>
        /// Returns the input value with the given intervals being replaced with the two new ones.
        /// </summary>
        /// <param name="value">The current value.</param>
        /// <param name="fromMin">The minimum value of the first range.</param>
        /// <param name="fromMax">The maximum value of the first range.</param>
        /// <param name="toMin">The minimum value of the second range.</param>
        /// <param name="toMax">The maximum value of the second range.</param>
        /// <returns>The remapped value.</returns>
        public static float Remap(float value, float fromMin, float fromMax, float toMin, float toMax)
        {
            // Remap(0, -45, 45, 0, 1) = 0 + 1 * (45 / 90) = 0.5.
            return toMin + (toMax - toMin) * ((value - fromMin) / (fromMax - fromMin));
        }


        public float m_FrequencyMultiplier = 10;
    }
}
