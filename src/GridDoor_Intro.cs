/*
 * Plays a two-stage door sequence: a 3D shake of this transform with a sound, then a slide from
 * its start local position to m_endPos along m_curveCloseDoor. Update runs the action held in
 * m_doAction. SetActionShakeDoor starts the sequence, and the shake stage hands over to the close
 * stage after the shake's duration. The close stage ends by firing OnEndGrid and disabling the
 * component.
 */
using UnityEngine;
using UnityEngine.Events;
using nAudio;

public class GridDoor_Intro : MonoBehaviour
{
    #region Actions

    [SerializeField]
    private AnimationCurve m_curveCloseDoor;

    [SerializeField]
    private Shake3DData m_shake3DData;

    [SerializeField]
    private Vector3 m_endPos;

    [SerializeField]
    private SoundObjectEmitter soundObjectEmitter;

    #endregion Actions

    #region Serialized Var

    [SerializeField]
    private UnityEvent OnEndGrid;

    #endregion Serialized Var

    #region Private Var

    /// <summary>
    /// Local position recorded in Start; the close stage restarts from it.
    /// </summary>
    private Vector3 m_startPos;
    private System.Action m_doAction;
    private float m_elapsedTime;

    #endregion Private Var

    #region Start Update

    private void Start()
    {
        SetActionVoid();
        m_startPos = transform.localPosition;
    }

    private void Update()
    {
        m_doAction.Invoke();
    }

    #endregion Start Update

    #region Set And Do Void

    public void SetActionVoid()
    {
        m_doAction = DoActionVoid;
    }

    public void DoActionVoid()
    {

    }

    #endregion Set And Do Void

    #region Set And Do ShakeDoor

    public void SetActionShakeDoor()
    {
        m_doAction = DoActionLaunchShakeDoor;
        // The shared shake is pointed at this transform and given this door's data before being
        // started.
        EffectManager.Instance.ShakeManager.m_shake3D.InitShake(transform);
        EffectManager.Instance.ShakeManager.m_shake3D.SetData(m_shake3DData);
        EffectManager.Instance.ShakeManager.Shake3D();
        m_elapsedTime = 0f;
        if (soundObjectEmitter)
            soundObjectEmitter.Play(soundObjectEmitter.transform);
    }

    public void DoActionLaunchShakeDoor()
    {
        // Checked before the timer advances, so the switch happens on the first frame after the
        // duration has passed.
        if (m_elapsedTime >= m_shake3DData.Duration)
        {
            SetActionCloseDoor();
        }

        m_elapsedTime += Time.deltaTime;
    }

    #endregion Set And Do ShakeDoor

    #region Set And Do CloseDoor

    public void SetActionCloseDoor()
    {
        m_doAction = DoActionLaunchCloseDoor;
        m_elapsedTime = 0f;
        // Snaps back to the start, so the slide begins from the same place however the shake left
        // the transform.
        transform.localPosition = m_startPos;
    }

    public void DoActionLaunchCloseDoor()
    {
        // The slide runs over one second of curve time. Past it, the spring shake plays, OnEndGrid
        // fires and the component disables itself.
        if (m_elapsedTime > 1f)
        {
            EffectManager.Instance.ShakeManager.SpringShake();
            SetActionVoid();
            OnEndGrid?.Invoke();
            this.enabled = false;
        }

        // Still runs on the finishing frame, so the final position is the curve's value at that
        // elapsed time.
        transform.localPosition = Vector3.Lerp(m_startPos, m_endPos, m_curveCloseDoor.Evaluate(m_elapsedTime));
        m_elapsedTime += Time.deltaTime;
    }

    #endregion Set And Do CloseDoor

}
