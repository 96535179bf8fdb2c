/*
 * Spins a transform around the Z axis from its Awake rotation, with speed and direction adjustable
 * at runtime. Awake caches the starting values that ResetFader restores before disabling the
 * component.
 */
using UnityEngine;

public class RotationElement : Faders
{
    protected float m_baseSpeed;

    protected Quaternion m_startAngle;
    protected Direction m_startSens;

    [SerializeField]
    public Direction m_sens = Direction.ANTIHORAIRE;

    [SerializeField]
    public SpriteRenderer m_spriteRenderer;

    /// <summary>
    /// Update turns this into 360 * m_speed degrees per second, which is one full turn per second
    /// at 1.
    /// </summary>
    [Tooltip("Speed of the rotating in Turn per Minute")]
    [SerializeField]
    protected float m_speed = 1f;

    [System.NonSerialized]
    public float angle;

    protected virtual void Awake()
    {
        m_baseSpeed = m_speed;
        m_startAngle = transform.rotation;
        m_startSens = m_sens;
    }

    public void UpdateSens(int sens)
    {
        m_sens = (Direction)sens;
    }

    protected virtual void Update()
    {
        // The Direction's integer value is the sign multiplier. Example: m_speed 0.5 and a value
        // of 1 add 180 degrees per second.
        angle += Time.deltaTime * 360 * (int)m_sens * m_speed;
        transform.rotation = m_startAngle * Quaternion.AngleAxis(angle, Vector3.forward);
    }

    public override void ResetFader()
    {
        angle = 0f;
        transform.rotation = m_startAngle;
        m_speed = m_baseSpeed;
        m_sens = m_startSens;
        enabled = false;
    }

    public virtual void UpdateSpeed(float speedMultiplier)
    {
        // Scales the cached base speed, so successive calls replace rather than compound; e.g.
        // base 2 with 0.5 gives 1.
        m_speed = m_baseSpeed * speedMultiplier;
    }

    protected virtual void OnValidate()
    {
        if (m_spriteRenderer == null)
        {
            m_spriteRenderer = GetComponent<SpriteRenderer>();
        }
    }
}
