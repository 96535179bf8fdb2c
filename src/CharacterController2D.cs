/*
 * Moves a character's kinematic Rigidbody2D without going through solid colliders. Move takes the
 * displacement of one physics step, adds the external force (a velocity, set by bumpers and
 * ziplines) for the same step, then slides along each axis in turn up to the first solid collider.
 * After each move it probes a short distance below, above and in front (the side the move
 * goes to; none when it makes no horizontal move) for IsGrounded, IsCeilinged and IsFront.
 * Landing on a Block hands the controller to the block's OnOverlap so it can set the footstep
 * and jump materials.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Rigidbody2D))]
public class CharacterController2D : MonoBehaviour
{
    [SerializeField] private LayerMask m_groundedLayerMask = ~0;
    [SerializeField] private float m_groundedRaycastDistance = 0.05f;

    public Vector2 m_ExternalForce;

    private Rigidbody2D m_rigidbody2D;
    private Collider2D m_collider2D;
    private float m_frontDirection = 1f;
    private Collider2D m_groundCollider;

    private const float SKIN = 0.001f;

    public bool IsGrounded { get; private set; }
    public bool IsCeilinged { get; private set; }
    public bool IsFront { get; private set; }

    private void Awake()
    {
        m_rigidbody2D = GetComponent<Rigidbody2D>();
        foreach (Collider2D collider in GetComponents<Collider2D>())
        {
            if (!collider.isTrigger)
            {
                m_collider2D = collider;
                break;
            }
        }
    }

    public void Move(Vector2 displacement)
    {
        Vector2 movement = displacement + m_ExternalForce * Time.fixedDeltaTime;
        m_frontDirection = movement.x;

        Depenetrate();
        m_rigidbody2D.position += new Vector2(Sweep(movement.x, 0), 0f);
        m_rigidbody2D.position += new Vector2(0f, Sweep(movement.y, 1));
        UpdateContacts();
    }

    public void Teleport(Vector2 position)
    {
        m_rigidbody2D.position = position;
        m_rigidbody2D.velocity = Vector2.zero;
        UpdateContacts();
    }

    private List<Collider2D> SolidsAround(Bounds bounds, float margin)
    {
        List<Collider2D> solids = new List<Collider2D>();
        Vector2 size = new Vector2(bounds.size.x + 2f * margin, bounds.size.y + 2f * margin);
        foreach (Collider2D collider in Physics2D.OverlapBoxAll(bounds.center, size, 0f, m_groundedLayerMask))
        {
            if (collider.isTrigger || collider.attachedRigidbody == m_rigidbody2D || collider.transform.IsChildOf(transform))
                continue;
            solids.Add(collider);
        }
        return solids;
    }

    /// <summary>
    /// The part of 'amount' that the character can move along the axis (0 = x, 1 = y) before
    /// touching a solid collider that lies across its path.
    /// </summary>
    private float Sweep(float amount, int axis)
    {
        if (amount == 0f || !m_collider2D)
            return amount;

        Bounds self = m_collider2D.bounds;
        foreach (Collider2D solid in SolidsAround(self, Mathf.Abs(amount)))
        {
            Bounds bounds = solid.bounds;
            if (!Across(self, bounds, axis))
                continue;

            if (amount > 0f && bounds.min[axis] >= self.max[axis] - SKIN)
                amount = Mathf.Max(0f, Mathf.Min(amount, bounds.min[axis] - self.max[axis]));
            else if (amount < 0f && bounds.max[axis] <= self.min[axis] + SKIN)
                amount = Mathf.Min(0f, Mathf.Max(amount, bounds.max[axis] - self.min[axis]));
        }
        return amount;
    }

    /// <summary>
    /// Whether 'bounds' lies across the character's path along the axis: the two overlap, by more
    /// than the skin, on the other axis.
    /// </summary>
    private static bool Across(Bounds self, Bounds bounds, int axis)
    {
        int other = 1 - axis;
        return bounds.max[other] > self.min[other] + SKIN && bounds.min[other] < self.max[other] - SKIN;
    }

    /// <summary>
    /// Moves the character out of any solid collider it overlaps, along the shorter way out.
    /// </summary>
    private void Depenetrate()
    {
        if (!m_collider2D)
            return;

        foreach (Collider2D solid in SolidsAround(m_collider2D.bounds, 0f))
        {
            Bounds self = m_collider2D.bounds;
            Bounds bounds = solid.bounds;
            float pushX = self.center.x < bounds.center.x ? bounds.min.x - self.max.x : bounds.max.x - self.min.x;
            float pushY = self.center.y < bounds.center.y ? bounds.min.y - self.max.y : bounds.max.y - self.min.y;
            if (Mathf.Abs(pushX) <= SKIN || Mathf.Abs(pushY) <= SKIN)
                continue;

            m_rigidbody2D.position += Mathf.Abs(pushX) < Mathf.Abs(pushY) ? new Vector2(pushX, 0f) : new Vector2(0f, pushY);
        }
    }

    private void UpdateContacts()
    {
        Collider2D ground = Probe(1, -1f);
        IsGrounded = ground != null;
        IsCeilinged = Probe(1, 1f) != null;
        IsFront = m_frontDirection != 0f && Probe(0, m_frontDirection) != null;

        if (ground != m_groundCollider && ground != null)
        {
            Block block = ground.GetComponent<Block>();
            if (block)
                block.OnOverlap(this);
        }
        m_groundCollider = ground;
    }

    /// <summary>
    /// The first solid collider within the grounded distance of the character's side facing
    /// 'direction' along the axis.
    /// </summary>
    private Collider2D Probe(int axis, float direction)
    {
        if (!m_collider2D)
            return null;

        Bounds self = m_collider2D.bounds;
        foreach (Collider2D solid in SolidsAround(self, m_groundedRaycastDistance))
        {
            Bounds bounds = solid.bounds;
            if (!Across(self, bounds, axis))
                continue;

            float gap = direction > 0f ? bounds.min[axis] - self.max[axis] : self.min[axis] - bounds.max[axis];
            if (gap >= -SKIN && gap <= m_groundedRaycastDistance)
                return solid;
        }
        return null;
    }
}
