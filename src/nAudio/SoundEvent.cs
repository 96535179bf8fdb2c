/*
 * A MonoBehaviour that turns Unity lifecycle, 2D physics and key-down callbacks into inspector
 * UnityEvents. Physics events fire only for objects tagged with collisionTag. The trigger-exit
 * event can be limited to exits past one side of this object's Collider2D. Most handlers check
 * enabled first.
 */
using UnityEngine;

namespace nAudio
{
    public class SoundEvent : MonoBehaviour
    {
        public string collisionTag = "Player";

        /// <summary>
        /// Side filter for OnTriggerExit2DEvent; NONE lets every tagged exit through.
        /// </summary>
        public Sens2 TriggerSens2 = Sens2.NONE;

        public UnityEngine.Events.UnityEvent OnAwake;

        public UnityEngine.Events.UnityEvent OnStart;

        public UnityEngine.Events.UnityEvent OnUpdate;

        public UnityEngine.Events.UnityEvent OnDestroyEvent;

        public UnityEngine.Events.UnityEvent OnEnableEvent;

        public UnityEngine.Events.UnityEvent OnDisableEvent;

        public UnityEngine.Events.UnityEvent OnTriggerEnter2DEvent;

        public UnityEngine.Events.UnityEvent OnTriggerStay2DEvent;

        public UnityEngine.Events.UnityEvent OnTriggerExit2DEvent;

        public UnityEngine.Events.UnityEvent OnCollisionEnter2DEvent;

        public UnityEngine.Events.UnityEvent OnCollisionStay2DEvent;

        public UnityEngine.Events.UnityEvent OnCollisionExit2DEvent;

        public UnityEngine.Events.UnityEvent OnKeyEvent;

        private Collider2D m_collider2D;

        public KeyCode key;

        private void Awake()
        {
            // Cached for the bounds that the trigger-exit side filter reads. The directional
            // filters need a Collider2D on this object.
            m_collider2D = GetComponent<Collider2D>();
            // Awake runs even when the component is disabled, which is why enabled is checked
            // before the event.
            if (enabled) OnAwake.Invoke();
        }

        private void Start()
        {
            if (enabled)
                OnStart.Invoke();
        }

        private void Update()
        {
            if (enabled)
                OnUpdate.Invoke();
            // The key is polled every frame through the legacy Input class.
            if (enabled)
                OnKey();
        }

        private void OnDestroy()
        {

            if (enabled) OnDestroyEvent.Invoke();
        }

        private void OnEnable()
        {
            if (enabled)
                OnEnableEvent.Invoke();
        }

        private void OnDisable()
        {
            OnDisableEvent.Invoke();
        }

        private void OnTriggerEnter2D(Collider2D collision)
        {
            if (collision.CompareTag(collisionTag))
                if (enabled)
                    OnTriggerEnter2DEvent.Invoke();
        }

        private void OnTriggerStay2D(Collider2D collision)
        {
            if (!enabled) return;

            if (collision.CompareTag(collisionTag))
                OnTriggerStay2DEvent.Invoke();
        }

        private void OnTriggerExit2D(Collider2D collision)
        {
            if (!enabled) return;

            if (collision.CompareTag(collisionTag))
            {
                bool triggerCondition = true;

                // An exit counts only if the other object's position lies past the matching edge
                // of this collider's bounds. Example with RIGHT: with bounds max x at 5, an object
                // at x 5.2 fires the event, while one at x 4.8 is suppressed. The test uses the
                // other transform's position, not its collider.
                if (TriggerSens2 == Sens2.RIGHT)
                {
                    if (collision.transform.position.x <= m_collider2D.bounds.max.x)
                    {
                        triggerCondition = false;
                    }
                }
                if (TriggerSens2 == Sens2.LEFT)
                {
                    if (collision.transform.position.x >= m_collider2D.bounds.min.x)
                    {
                        triggerCondition = false;
                    }
                }
                if (TriggerSens2 == Sens2.TOP)
                {
                    if (collision.transform.position.y <= m_collider2D.bounds.max.y)
                    {
                        triggerCondition = false;
                    }
                }
                if (TriggerSens2 == Sens2.BOT)
                {
                    if (collision.transform.position.y >= m_collider2D.bounds.min.y)
                    {
                        triggerCondition = false;
                    }
                }

                if (triggerCondition)
                {
                    OnTriggerExit2DEvent.Invoke();
                }
            }
        }

        private void OnCollisionEnter2D(Collision2D collision)
        {
            if (!enabled) return;

            if (collision.collider.CompareTag(collisionTag))
                OnCollisionEnter2DEvent.Invoke();
        }

        private void OnCollisionStay2D(Collision2D collision)
        {
            if (!enabled) return;

            if (collision.collider.CompareTag(collisionTag))
                OnCollisionStay2DEvent.Invoke();
        }

        private void OnCollisionExit2D(Collision2D collision)
        {
            if (!enabled) return;

            if (collision.collider.CompareTag(collisionTag))
                OnCollisionExit2DEvent.Invoke();
        }

        public void OnKey()
        {
            // GetKeyDown is true only on the frame the key goes down, so holding the key fires the
            // event once.
            if (Input.GetKeyDown(key))
                OnKeyEvent.Invoke();
        }
    }
}
