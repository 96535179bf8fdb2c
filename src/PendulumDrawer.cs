/*
 * Renders a pendulum each frame. The sprite's up axis is turned to point from the ball toward this
 * pivot, then a two-point line is drawn from the pivot to the sprite.
 */
using UnityEngine;

public class PendulumDrawer : MonoBehaviour
{
  [SerializeField] [Range(0, 20)] private float m_distanceBall = 0;

  [SerializeField] LineRenderer m_ropePendulum = null;
  [SerializeField] GameObject m_pendulumBall = null;
  [SerializeField] GameObject m_spriteRenderer = null;


  Vector3[] positionsRope = new Vector3[2];
  void Start()
  {
    positionsRope[0] = this.transform.position;
  }


  void Update()
  {
    m_spriteRenderer.transform.up = this.transform.position - m_pendulumBall.transform.position;
    DrawPendulumRope();
  }

  public void DrawPendulumRope()
  {
    positionsRope[0] = this.transform.position;
    positionsRope[1] = m_spriteRenderer.transform.position;
    m_ropePendulum.SetPositions(positionsRope);
  }
}
