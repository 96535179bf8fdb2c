/*
 * Animates one piano key and plays its note. The key body moves between its start position and a
 * point half a unit lower over m_timePress seconds, and Update runs whichever move the doAction
 * delegate holds. The player stepping on the trigger presses the key, and leaving raises it unless
 * the puzzle has deactivated it; stabs and ActiveOnce produce a press followed by an automatic
 * raise. OnActivation and OnDeactivation switch the key between a glowing, stab-responsive raised
 * state and a plain lowered one. Each finished move fires OnUp.
 */
using UnityEngine;
using UnityEngine.Events;
using nAudio;

public class PianoBlock : Block
{
    private float m_timePress = .05f;
    private float m_anglePress = -10.0f;
    private float m_angleRelease = 10.0f;
    private float m_offsetCollider = -0.5f;

    private string m_playerTag = "Player";
    private string m_marbleBallTag = "MarbleBall";
    public float noteDuration = 0.3f;

    [SerializeField] private BoxCollider2D m_boxCollider2D;
    [SerializeField] private BoxCollider2D m_triggerCollider2D;
    [SerializeField] private Transform m_body;
    [SerializeField] private Stabbable m_stabbable = null;
    [SerializeField] private Stabbable m_colliderStabbable = null;
    [SerializeField] public UnityEvent OnTriggerEnter;
    [SerializeField] public UnityEvent OnTriggerExit;
    [SerializeField] private SoundObjectEmitter playerNotesoundEmitter = null;
    [SerializeField] private SoundObjectEmitter marbleNotesoundEmitter = null;

    [SerializeField] private Material m_shaderGlow;
    [HideInInspector] [SerializeField] private Material m_defaultShader; 
    [SerializeField] private SpriteRenderer m_visual;

    public UnityEvent OnUp;

    private Quaternion m_startRotation;
    private Quaternion m_currentRotation;
    private Quaternion m_nextRotation;
    private Quaternion m_endRotation;
    private Vector3 m_startPosition;
    private Vector3 m_currentPosition;
    private Vector3 m_nextPosition;
    private float m_nextParameterSound = 0.0f;
    private Vector3 m_endPosition;
    private Coroutine m_test;
    [SerializeField] private Interactable m_interactable = null;
    [SerializeField] public SoundObjectEmitter currentSoundObjectEmitter = null;
    [SerializeField] private int note;
    public Transform hammerImpact;
    void Start()
    {
        m_startPosition = m_body.position;
        // m_offsetCollider is -0.5, so the pressed position sits half a unit below the start on
        // world y.
        m_endPosition = m_body.position + new Vector3(0.0f, m_offsetCollider, 0.0f);

        // Both emitters receive this key's note index once at start; unassigned emitters are
        // skipped.
        if (playerNotesoundEmitter != null)
            playerNotesoundEmitter.SoundObject.ChangeParameter( "Piano_Note", note);
        if (marbleNotesoundEmitter != null)
            marbleNotesoundEmitter.SoundObject.ChangeParameter( "Piano_Note", note);
        SetModeVoid();
        OnStartBlock?.Invoke();
    }

    public void SetModeVoid()
    {
        doAction = DoActionVoid;
    }
    private void DoActionVoid()
    {

    }

    void Update()
    {
        doAction();
    }

    public void SetModeActivePianoKey()
    {
        // Elapsed time is not cleared here; it is zeroed when a move finishes, so a move started
        // while another is running continues from the leftover time.
        m_currentPosition = m_body.position;
        m_nextParameterSound = 0.0f;
        m_nextPosition = m_endPosition;
        doAction = DoActionActivePianoKey;
    }

    private void DoActionActivePianoKey()
    {
        m_elapsedTime += Time.deltaTime;
        // With m_timePress 0.05, after 0.025 s the body is halfway, 0.25 below the start; Lerp
        // clamps once elapsed passes 0.05.
        m_body.position = Vector3.Lerp(m_currentPosition, m_nextPosition, m_elapsedTime / m_timePress);
        if(m_elapsedTime >= m_timePress)
        {
            m_elapsedTime = 0.0f;
            // OnUp fires at the end of every move that uses this method, whether it pressed or
            // raised the key.
            OnUp?.Invoke();
            SetModeVoid();
        }
    }

    private void SetModeDeactivePianoKey()
    {
        m_currentPosition = m_body.position;
        m_nextParameterSound = 1.0f;
        m_nextPosition = m_startPosition;
        // Raising reuses the pressing routine with the start position as its target.
        doAction = DoActionActivePianoKey;
    }

    public void ActiveOnce(bool player = false)
    {
        C_ActiveOnce(player);
    }

    public void PressPianoTile()
    {
        SetModeOneShot();
    }

    private void SetModeOneShot()
    {
        // A one-shot clears elapsed time first, so it always runs its full press before
        // SetModeCallBack raises the key again.
        m_elapsedTime = 0.0f;

        m_currentPosition = m_body.position;
        m_nextParameterSound = 0.0f;
        m_nextPosition = m_endPosition;
        doAction = DoActionOneShot;
    }

    private void DoActionOneShot()
    {
        m_elapsedTime += Time.deltaTime;
        m_body.position = Vector3.Lerp(m_currentPosition, m_nextPosition, m_elapsedTime / m_timePress);
        if (m_elapsedTime >= m_timePress)
        {
            m_elapsedTime = 0.0f;
            OnUp?.Invoke();
            SetModeCallBack();
        }
    }

    private void SetModeCallBack()
    {
        m_elapsedTime = 0.0f;
        m_currentPosition = m_body.position;
        m_nextParameterSound = 0.0f;
        m_nextPosition = m_startPosition;
        doAction = DoActionActivePianoKey;
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.tag == m_playerTag)
        {
            OnTriggerEnter.Invoke();
            SetModeActivePianoKey();
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.tag == m_playerTag)
        {
            OnTriggerExit.Invoke();
            // OnDeactivation sets this flag, which keeps the key lowered when the player steps
            // off.
            if(!m_OnTriggerExitPuzzle)
            {
                SetModeDeactivePianoKey();
            }
        }
    }

    public void OnActivation()
    {
        m_OnTriggerExitPuzzle = false;

        // Each call adds another listener, so two activations without a deactivation between them
        // press twice per stab; OnDeactivation clears them all.
        m_stabbable.OnStabbedEvent.AddListener(() => { ActiveOnce(true); });
        m_colliderStabbable.OnStabbedEvent.AddListener(() => { ActiveOnce(true); });
        m_visual.material = m_shaderGlow;
        m_triggerCollider2D.enabled = true;
        SetModeDeactivePianoKey();
    }
    /// <summary>
    /// Does the same as OnActivation but leaves the key's position as it is.
    /// </summary>
    public void OnSpecialActviation()
    {
        m_OnTriggerExitPuzzle = false;

        m_stabbable.OnStabbedEvent.AddListener(() => { ActiveOnce(true); });
        m_colliderStabbable.OnStabbedEvent.AddListener(() => { ActiveOnce(true); });
        m_visual.material = m_shaderGlow;
        m_triggerCollider2D.enabled = true;
    }

    private bool m_OnTriggerExitPuzzle = false;

    public void OnDeactivation()
    {
        m_OnTriggerExitPuzzle = true;
        m_stabbable.OnStabbedEvent.RemoveAllListeners();
        m_colliderStabbable.OnStabbedEvent.RemoveAllListeners();
        m_visual.material = m_defaultShader;
        m_triggerCollider2D.enabled = false;
        // Deactivated keys are pressed down and stay there.
        SetModeActivePianoKey();
    }

    private void C_ActiveOnce(bool player = false)
    {
        // Calls from stab listeners pass true and skip the interactable's enter and exit
        // callbacks; other callers get those callbacks around the press.
        if( player == false )
            m_interactable.OnTriggerEnterCallback?.Invoke();

        PressPianoTile();

        if(player == false)
            m_interactable.OnTriggerExitCallback?.Invoke();
    }

    public void InvoKePlayMarbleSound(Collider2D collider2D)
    {
        var ball = collider2D.GetComponent<MarbleBall2D>();
        if(ball)
        {
            // The marble's own note duration is used when the collider carries MarbleBall2D;
            // otherwise it is 0.3 s.
            PianoKeySoundInstance.Instance.PoolMarblePianoSound(this.transform, note, ball.noteDuration);
        }
        else
        {
            PianoKeySoundInstance.Instance.PoolMarblePianoSound(this.transform, note, 0.3f);
        }
    }

    public void InvoKePlayPlayerSound()
    {
        PianoKeySoundInstance.Instance.PoolPlayerPianoSound(this.transform, note);
    }

    public void PlayMarbleSound()
    {
        marbleNotesoundEmitter.Play(marbleNotesoundEmitter.transform);
        marbleNotesoundEmitter.SoundObject.ChangeParameter(0, 1.0f);
        // Invoke looks the method up by name, so renaming StopMarbleSound breaks the scheduled
        // reset of parameter 0 to 0 after 0.3 s.
        Invoke("StopMarbleSound", 0.3f);
    }
    public void PlayPlayerSound()
    {
        playerNotesoundEmitter.Play(playerNotesoundEmitter.transform);
        playerNotesoundEmitter.SoundObject.ChangeParameter(0, 1.0f);
        Invoke("StopPlayerSound", 0.3f);
    }

    public void StopMarbleSound()
    {
        marbleNotesoundEmitter.SoundObject.ChangeParameter(0, 0.0f);
    }

    public void StopPlayerSound()
    {
        playerNotesoundEmitter.SoundObject.ChangeParameter(0, 0.0f);
    }

    private System.Action doAction;
    private float m_elapsedTime;
}
