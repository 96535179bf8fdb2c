/*
 * A platform that moves through its nodes. The nodes are local positions in the platform's parent;
 * ComputeWorldNodesPosition turns them into world positions and StartMoving starts a pass from the
 * first node to the last at m_speed, in physics steps. OnEndPattern fires when the last node is
 * reached. What rests on the platform rides along through its PlatformCatcher.
 */
using UnityEngine;
using UnityEngine.Events;
using com.brirorex.spear;

public class MovingPlatform : MonoBehaviour
{
    [SerializeField] private Vector3[] m_localNodes;
    [SerializeField] private float m_speed = 2f;
    [SerializeField] private Rigidbody2D m_rigidbody2D;
    [SerializeField] private PlatformCatcher m_platformCatcher;

    public UnityEvent OnEndPattern;

    private Vector3[] m_worldNodes = new Vector3[0];
    private int m_indexNode;
    private System.Action doAction;

    private void Awake()
    {
        if (!m_platformCatcher)
            m_platformCatcher = GetComponentInChildren<PlatformCatcher>();
        SetModeVoid();
    }

    private void FixedUpdate()
    {
        doAction();
    }

    public void ComputeWorldNodesPosition()
    {
        m_worldNodes = new Vector3[m_localNodes.Length];
        for (int i = 0; i < m_localNodes.Length; i++)
        {
            m_worldNodes[i] = transform.parent ? transform.parent.TransformPoint(m_localNodes[i]) : m_localNodes[i];
        }
    }

    public void StartMoving()
    {
        m_indexNode = 0;
        doAction = m_worldNodes.Length > 0 ? DoActionMove : (System.Action)DoActionVoid;
    }

    private void SetModeVoid()
    {
        doAction = DoActionVoid;
    }

    private void DoActionVoid()
    {
    }

    private void DoActionMove()
    {
        Vector2 position = m_rigidbody2D ? m_rigidbody2D.position : (Vector2)transform.position;
        Vector2 target = m_worldNodes[m_indexNode];
        Vector2 delta = Vector2.MoveTowards(position, target, m_speed * Time.fixedDeltaTime) - position;

        if (m_rigidbody2D)
            m_rigidbody2D.MovePosition(position + delta);
        else
            transform.position += (Vector3)delta;

        if (m_platformCatcher && m_platformCatcher.isActiveAndEnabled)
            m_platformCatcher.MoveCaughtObjects(delta);

        if (target == position + delta)
        {
            m_indexNode++;
            if (m_indexNode >= m_worldNodes.Length)
            {
                SetModeVoid();
                OnEndPattern.Invoke();
            }
        }
    }
}
