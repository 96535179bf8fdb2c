/*
 * Sits on a moving platform and carries what rests on it. MoveCaughtObjects, called by the
 * platform with its displacement for the step, catches every rigidbody whose collider touches the
 * top of the platform's collider, and moves them by the same displacement once the physics step
 * has moved the platform, so they stay where they stood. A catcher below a Pendulum hands itself
 * to it on Awake.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace com.brirorex.spear
{
    public class PlatformCatcher : MonoBehaviour
    {
        [SerializeField] private Collider2D m_platformCollider;
        [SerializeField] private float m_catchDistance = 0.05f;

        private readonly List<Rigidbody2D> m_caughtObjects = new List<Rigidbody2D>();
        private Vector2 m_pendingMove;
        private Coroutine m_moveRoutine;

        private void Awake()
        {
            if (!m_platformCollider)
                m_platformCollider = GetComponent<Collider2D>();

            Pendulum pendulum = GetComponentInParent<Pendulum>();
            if (pendulum)
                pendulum.PlatformCatcher = this;
        }

        private void OnDisable()
        {
            m_moveRoutine = null;
            m_pendingMove = Vector2.zero;
        }

        public void MoveCaughtObjects(Vector2 delta)
        {
            if (!m_platformCollider)
                return;

            CatchObjects();
            m_pendingMove += delta;
            if (m_moveRoutine == null)
                m_moveRoutine = StartCoroutine(MoveAfterPhysicsStep());
        }

        private void CatchObjects()
        {
            m_caughtObjects.Clear();
            Bounds platform = m_platformCollider.bounds;
            Vector2 center = new Vector2(platform.center.x, platform.max.y + m_catchDistance * 0.5f);
            Vector2 size = new Vector2(platform.size.x, m_catchDistance);
            foreach (Collider2D collider in Physics2D.OverlapBoxAll(center, size, 0f))
            {
                Rigidbody2D body = collider.attachedRigidbody;
                if (collider.isTrigger || body == null || body == m_platformCollider.attachedRigidbody || m_caughtObjects.Contains(body))
                    continue;
                if (collider.bounds.min.y >= platform.max.y - m_catchDistance)
                    m_caughtObjects.Add(body);
            }
        }

        private IEnumerator MoveAfterPhysicsStep()
        {
            yield return new WaitForFixedUpdate();
            foreach (Rigidbody2D body in m_caughtObjects)
            {
                if (body)
                    body.position += m_pendingMove;
            }
            m_pendingMove = Vector2.zero;
            m_moveRoutine = null;
        }
    }
}
