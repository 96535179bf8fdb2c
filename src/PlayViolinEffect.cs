/*
 * Fades a canvas group in when the main camera raises OnBeginPlayViolin and out when it raises
 * OnEndPlayViolin. Each handler records the current alpha and swaps the action run by Update. A
 * fade interrupted by the other event therefore continues from wherever the alpha stood.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayViolinEffect : MonoBehaviour
{
    #region Actions

    [SerializeField]
    private CanvasGroup m_canvasGroup;

    [SerializeField]
    private float m_duration;

    #endregion Actions

    #region Private Var

    private float elapsedTime;

    private System.Action m_doAction;

    private float ratio;
    private float startValue;

    #endregion Private Var

    #region Start Update

    private void Start()
    {
        // Subscriptions happen in Start, so the main camera must exist by then.
        GameManager.Instance.MainCamera.OnBeginPlayViolin += SetActionBeginPlayViolin;
        GameManager.Instance.MainCamera.OnEndPlayViolin += SetActionEndPlayViolin;
        SetActionVoid();
    }

    private void SetActionVoid()
    {
        m_doAction = DoActionVoid;
    }

    private void DoActionVoid()
    { }

    private void SetActionBeginPlayViolin(float minVal, float maxVal)
    {
        elapsedTime = 0f;
        startValue = m_canvasGroup.alpha;
        m_doAction = DoActionBeginPlayViolin;
    }

    private void DoActionBeginPlayViolin()
    {
        // Mathf.Lerp clamps its third argument, so alpha stops at 1 once elapsed time passes
        // m_duration. Example: m_duration 0.5, start 0 and elapsed 0.25 give 0.5.
        m_canvasGroup.alpha = Mathf.Lerp(startValue, 1f, elapsedTime / m_duration); ;

        // Checked after the alpha update, so the last frame writes the full target before going
        // idle.
        if (elapsedTime >= m_duration)
        {
            SetActionVoid();
        }

        elapsedTime += Time.deltaTime;
    }

    private void SetActionEndPlayViolin(float minVal, float maxVal)
    {
        elapsedTime = 0f;
        startValue = m_canvasGroup.alpha;
        m_doAction = DoActionEndViolin;
    }

    private void DoActionEndViolin()
    {
        // Same fade toward 0, starting from whatever alpha the fade-in reached.
        m_canvasGroup.alpha = Mathf.Lerp(startValue, 0f, elapsedTime / m_duration); ;

        if (elapsedTime >= m_duration)
        {
            SetActionVoid();
        }

        elapsedTime += Time.deltaTime;
    }
    private void Update()
    {
        m_doAction.Invoke();
    }

    #endregion Start Update
}
