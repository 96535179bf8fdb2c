/*
 * Spawns and fires marbles through a timed state machine: Update runs the current DoAction
 * delegate, and each phase counts m_elapsedTime up to its own duration before handing over.
 * Entering the room in Automatic mode starts a reset wait, followed by the shot wait, preview
 * slide, preview hold and launch. In Manual mode nothing starts until SetModeWait,
 * SetModeWaitPiano or the context menu is used. Leaving the room idles the launcher. BusrtShoot
 * loops back to the wait after each launch, while Once stops after one marble.
 */
using UnityEngine;
using UnityEngine.Events;
using Rewired;

public class MarbleLauncher : BehaviourBricks
{
    [SerializeField] float m_speedBall = 1.0f;
    [SerializeField] float m_rateBetweenShot = 1.0f;
    [SerializeField] float m_launchPreviewSlideDuration = 1.0f;
    [SerializeField] float m_launchPreviewWaitDuration = 1.0f;

    public float noteDuration = 0.3f;

    private enum MarbleLauncherMode
    {
        BusrtShoot,
        Once
    }

    private enum MarbleLauncherActivationMode
    {
        Automatic,
        Manual
    }

    [SerializeField] private MarbleLauncherMode m_mode = MarbleLauncherMode.BusrtShoot;
    [SerializeField] private MarbleLauncherActivationMode m_activationMode = MarbleLauncherActivationMode.Automatic;
    [SerializeField] private float m_durationWaitTimeReset;
    private float m_elapsedTime;
    private System.Action m_doAction;
    [SerializeField] private Transform m_spawnPoint;
    [SerializeField] private Transform m_endPointLaunchPreview;
    [SerializeField] private UnityEvent OnPreview = null;
    [SerializeField] private UnityEvent OnLaunch = null;
    private GameObject m_ball;

    protected override void Start()
    {
        base.Start();
        SetModeVoid();
    }

    private void Update()
    {
        m_doAction();
    }

    protected override void OnEnterRoom()
    {
        base.OnEnterRoom();

        if (m_activationMode == MarbleLauncherActivationMode.Automatic)
            SetModeWaitReset();

        m_elapsedTime = 0.0f;
    }

    protected override void OnLeaveRoom()
    {
        SetModeVoid();
    }

    private void SetModeVoid()
    {
        m_doAction = DoActionVoid;
    }

    private void DoActionVoid()
    {

    }

    [ContextMenu("Manual Activation")]
    private void SetModeWaitReset()
    {
        m_doAction = new System.Action(DoActionWaitReset);
    }
    private void DoActionWaitReset()
    {
        if (m_elapsedTime >= m_durationWaitTimeReset)
        {
            // Subtracting rather than zeroing carries the overshoot into the next phase, e.g. a
            // 1.0 s wait reached at 1.02 s starts the next phase at 0.02 s.
            m_elapsedTime -= m_durationWaitTimeReset;
            SetModeWait();
            return;
        }
        // The check runs before the increment, so a phase ends on the frame after its duration is
        // reached.
        m_elapsedTime += Time.deltaTime;
    }

    public void SetModeWait()
    {
        m_doAction = new System.Action(DoActionWait);
    }

    public void SetModeWaitPiano(float _noteduration)
    {
        // The note duration is stored on the launcher and copied into every marble spawned
        // afterwards.
        noteDuration = _noteduration;
        m_doAction = new System.Action(DoActionWait);
    }

    private void DoActionWait()
    {
        if (m_elapsedTime >= m_rateBetweenShot)
        {
            m_elapsedTime -= m_rateBetweenShot;
            SetModeLaunchPreviewSlide();
            return;
        }
        m_elapsedTime += Time.deltaTime;
    }

    private void SetModeLaunchPreviewSlide()
    {
        m_doAction = DoActionLaunchPreviewSlide;
        // m_ball keeps this pooled marble for the slide and Launch that follow; it is replaced on
        // the next spawn.
        m_ball = PoolManager.Instance.ReuseObject(E_PoolObjectName.MarbleBall, m_spawnPoint.transform.position, Quaternion.identity);
        var _script = m_ball.GetComponent<MarbleBall>();
        _script.MarbleBall2D.noteDuration = noteDuration;
        _script.Init(roomContainer);
        OnPreview.Invoke();
    }

    private void DoActionLaunchPreviewSlide()
    {
        // Lerp clamps its factor to 0..1, so the ball rests exactly on the end point once elapsed
        // reaches the slide duration.
        m_ball.transform.position = Vector3.Lerp(m_spawnPoint.position,
            m_endPointLaunchPreview.position,
            m_elapsedTime / m_launchPreviewSlideDuration);
        if (m_elapsedTime >= m_launchPreviewSlideDuration)
        {
            m_elapsedTime -= m_launchPreviewSlideDuration;
            SetModeLaunchPreviewWait();
            return;
        }
        m_elapsedTime += Time.deltaTime;
    }

    private void SetModeLaunchPreviewWait()
    {
        m_doAction = DoActionLaunchPreviewWait;
    }

    private void DoActionLaunchPreviewWait()
    {
        if (m_elapsedTime >= m_launchPreviewWaitDuration)
        {
            m_elapsedTime -= m_launchPreviewWaitDuration;
            Launch();
            return;
        }
        m_elapsedTime += Time.deltaTime;
    }

    private void Launch()
    {
        OnLaunch.Invoke();
        // The marble is fired along the launcher's local down axis, -transform.up.
        m_ball.GetComponentInChildren<MarbleBall2D>().Init(-transform.up,m_speedBall);

        if (m_mode == MarbleLauncherMode.BusrtShoot)
        {
            SetModeWait();
            return;
        }
        SetModeVoid();
    }
}
