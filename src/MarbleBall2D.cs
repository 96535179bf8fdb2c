/*
 * Moves the flat, colliding half of a pooled marble. After being enabled it sits idle with its
 * collider off, and Init gives it a direction and speed, turns its collider on and starts the
 * per-step move and spin. FixedUpdate calls whichever action the m_doAction delegate currently
 * holds. On a trigger hit it notifies its parent MarbleBall unless the other object is a socket,
 * then picks a sound parameter and effects from what it struck: a piano tile, the player, or an
 * object carrying StickOnStab.
 */
using UnityEngine;
public class MarbleBall2D : Killzone
{
    [SerializeField] private string m_pianoTileTag = "PianoTile";
    [SerializeField] private string m_socketTag = "Socket";
    [SerializeField] protected string m_playerTag = "Player";

    private Vector2 m_direction;
    private float m_speed;
    public float noteDuration = 0.3f;
    /// <summary>
    /// OnEnable assigns this before FixedUpdate can run, so it is set whenever the component is
    /// enabled.
    /// </summary>
    private System.Action m_doAction;
    [SerializeField] private CircleCollider2D m_collider2D;
    [SerializeField] private GameObject m_marbleBall3D = null;
    [SerializeField] private MarbleBall m_marbleBallParent = null;
    [SerializeField] private nAudio.SoundObjectEmitter soundObjectEmitter = null;
    [SerializeField] private Rigidbody2D rb2D = null;

    private bool enableRotation = false;

    private void OnEnable()
    {
        SetModeWait();
        m_collider2D.enabled = false;
        enableRotation = false;
        m_speed = 0.0f;
        m_direction = Vector3.zero;
        SetModeWait();
        this.transform.localPosition = Vector3.zero;
    }

    public void Init(Vector3 directionGiven, float speedGiven)
    {
        m_direction = directionGiven;
        m_speed = speedGiven;

        // Gives the ball a random starting angle around the parent's rotation axis, scaled by the
        // fixed time step and the parent's rotation speed.
        transform.Rotate(m_marbleBallParent.m_randomVectorRotation, UnityEngine.Random.Range(0, 360) * Time.fixedDeltaTime * m_marbleBallParent.m_speedRotation);
        SetModeThrow();
    }

    private void FixedUpdate()
    {
        m_doAction();
        if(enableRotation)
        {
            transform.Rotate(m_marbleBallParent.m_randomVectorRotation,UnityEngine.Random.Range(0,360) * Time.fixedDeltaTime * m_marbleBallParent.m_speedRotation);
        }

    }

    protected void OnTriggerEnter2D(Collider2D other)
    {
        if(!other.CompareTag(m_socketTag))
            m_marbleBallParent.SwitchBall();

        // Unity objects convert to false when the component is absent, so this branch handles
        // anything without StickOnStab; hits on a StickOnStab object only play the sound with
        // parameter 2.
        if (!other.GetComponent<com.brirorex.spear.StickOnStab>())
        {
            if (other.CompareTag(m_pianoTileTag))
            {
                soundObjectEmitter.SoundObject.ChangeParameter(0, 5.0f);
                soundObjectEmitter.Play(this.transform);

                Vector3 d1 = this.transform.position;
                Vector3 d2 = this.transform.position;

                // Two spark effects are spawned half a unit either side of the ball, e.g. a ball
                // at x = 3 sparks at 2.5 and 3.5.
                d1.x -= 0.5f;
                d2.x += 0.5f;
                
                PoolManager.Instance.ReuseAndDisposeParticule(E_PoolObjectName.FX_Sparks_Marble, d1, Quaternion.Euler(213.956f, 90, 0));
                PoolManager.Instance.ReuseAndDisposeParticule(E_PoolObjectName.FX_Sparks_Marble, d2, Quaternion.Euler(207.548f, 269.175f, 0));


                return;
            }
            if (other.CompareTag(m_playerTag))
            {
                this.DeathPlayer();
                soundObjectEmitter.SoundObject.ChangeParameter(0, 3.0f);
                soundObjectEmitter.Play(this.transform);
                
                return;
            }
        }
        else
        {
            soundObjectEmitter.SoundObject.ChangeParameter(0, 2.0f);
            soundObjectEmitter.Play(this.transform);
        }
    }
    private void SetModeWait()
    {
        m_doAction = DoActionWait;
    }
    private void DoActionWait()
    {

    }
    private void SetModeThrow()
    {
        m_collider2D.enabled = true;
        enableRotation = true;
        m_doAction = DoActionThrow;
    }
    private void DoActionThrow()
    {
        // Runs from FixedUpdate, where Time.deltaTime equals the fixed step, so the ball moves
        // m_speed units per second along m_direction through the Rigidbody2D position.
        rb2D.position += m_direction * m_speed * Time.deltaTime;
    }
}
