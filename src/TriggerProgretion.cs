/*
 * Maps the player's position inside this trigger onto a value between the subclass's Min and Max,
 * stored in Parameter. Horizontal and vertical modes use the fraction across the collider's
 * bounds; other modes use distance from the collider's centre. While the player stays inside,
 * OnTriggerStay2D recomputes the value each physics step, and on exit OnTriggerExit2D snaps it to
 * the end the player left by. Both handlers do nothing while AudioManager's triggerLock is set,
 * which Lock and UnLoad toggle.
 */
using UnityEngine;

public abstract class TriggerProgretion : MonoBehaviour
{
    [SerializeField]
    private string PlayerTag = "Player";
    [SerializeField]
    private float radus = 2f;
    [SerializeField]
    private float DeadValue = 0.2f;

    public static bool m_lock = false;
    [SerializeField]
    private E_RoomSize m_sideMouvement = E_RoomSize.MinToMax;
    [SerializeField]
    private E_RoomOrientation m_orientation = E_RoomOrientation.Horizontal;

    private Collider2D m_collider2D = null;

    public abstract float Min { get; set; }
    public abstract float Max { get; set; }
    [SerializeField]
    private float parameter = 0;

    public void Lock()
    {
        nAudio.AudioManager.Instance.triggerLock = true;
    }

    public void UnLoad()
    {
        nAudio.AudioManager.Instance.triggerLock = false;
    }

    public virtual float Parameter
    {
        get
        {
            return parameter;
        }
        set
        {
            parameter = value;
        }
    }

    private void Awake()
    {
        // Without a Collider2D on this object, both trigger handlers do nothing.
        m_collider2D = GetComponent<Collider2D>();
    }

    void OnTriggerExit2D(Collider2D collision)
    {
        if (m_collider2D && !nAudio.AudioManager.Instance.triggerLock && collision.CompareTag(PlayerTag))
        {
            // Defaults to the start end; leaving past the collider's max edge on the chosen axis
            // gives the far end, and the radial case always gives the far end.
            float newPos = GetMin();
            if (m_orientation == E_RoomOrientation.Horizontal)
            {
                if (collision.transform.position.x >= m_collider2D.bounds.max.x)
                    newPos = GetMax();
            }
            else if (m_orientation == E_RoomOrientation.Vertical)
            {
                if (collision.transform.position.y >= m_collider2D.bounds.max.y)
                    newPos = GetMax();
            }
            else
            {
                newPos = GetMax();
            }
            Parameter = newPos;
        }
    }

    void OnTriggerStay2D(Collider2D collision)
    {
        if (m_collider2D && enabled && !nAudio.AudioManager.Instance.triggerLock && collision.CompareTag(PlayerTag))
        {
            float pos = 0;
            // Example: bounds x from 0 to 10 and player x 2.5 give 0.25; with Min 0 and Max 100
            // that becomes 25, or 75 with the sides swapped.
            if (m_orientation == E_RoomOrientation.Horizontal)
                pos = (collision.transform.position.x - m_collider2D.bounds.min.x) / (m_collider2D.bounds.max.x - m_collider2D.bounds.min.x);
            else if (m_orientation == E_RoomOrientation.Vertical)
                pos = (collision.transform.position.y - m_collider2D.bounds.min.y) / (m_collider2D.bounds.max.y - m_collider2D.bounds.min.y);
            else
            {
                float dist = Vector3.Distance(collision.transform.position, m_collider2D.transform.position);
                // Beyond the radius, the distance past it is scaled by half the collider width:
                // radius 2, width 10 and distance 4.5 give 0.5.
                if (dist >= radus)
                {
                    dist -= radus;
                    pos = Vector3.Distance(collision.transform.position, m_collider2D.transform.position) - radus;
                    pos = Remap(pos, 0, m_collider2D.bounds.size.x / 2f, 0, 1);
                }
                else if (GameManager.Instance.Player.IsInConcerto)
                {
                    // Inside the radius, the value is 0 while the player is in a concerto and
                    // DeadValue otherwise.
                    pos = 0;
                }
                else
                {
                    pos = DeadValue;
                }
            }
            Parameter = Remap(pos, 0, 1, GetMin(), GetMax());
        }
    }

    public float GetMin()
    {
        if (m_sideMouvement == E_RoomSize.MinToMax)
            return Min;
        else
            return Max;
    }
    public float GetMax()
    {
        if (m_sideMouvement == E_RoomSize.MinToMax)
            return Max;
        else
            return Min;
    }

    public static float Remap(float value, float fromMin, float fromMax, float toMin, float toMax)
    {

        // Linear and unclamped, so values outside the source range extrapolate: Remap(15, 0, 10,
        // 0, 100) gives 150.
        return toMin + (toMax - toMin) * ((value - fromMin) / (fromMax - fromMin));
    }
}
