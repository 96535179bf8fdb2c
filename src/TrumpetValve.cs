/*
 * Raises a series of trumpet valves one after another. Awake fills each setting's start and end
 * local positions and queues the first valve. Update queues the next valve once the current one's
 * delay has passed and moves every queued valve toward its end. SetAtEndTrumpetValves and
 * ResetValves put all valves at their end or start and disable the component. ResetValves also
 * re-queues the first valve for the next run.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class TrumpetValveSettings
{
    public GameObject m_trumpetValve;
    public float m_speedElevation;
    public float delayBetweenTrumpets;

    /// <summary>
    /// Target local Y; the end position keeps the start's X and Z.
    /// </summary>
    public float posYEnd;

    [HideInInspector]
    public Vector3 startPos;

    [HideInInspector]
    public Vector3 endPos;

    /// <summary>
    /// Ascent progress from 0 to 1, advanced by m_speedElevation per second.
    /// </summary>
    [HideInInspector]
    public float elapsedTimeAscent;
}
public class TrumpetValve : MonoBehaviour
{
    /// <summary>
    /// Valves currently ascending. Entries are added in order and stay until ResetValves clears the
    /// list.
    /// </summary>
    [HideInInspector]
    List<TrumpetValveSettings> m_elementToAscent = new List<TrumpetValveSettings>();

    [HideInInspector]
    List<Vector3> m_positionStart = new List<Vector3>();

    [SerializeField]
    List<TrumpetValveSettings> m_trumpetsValvesSettings;

    #region Private Var

    /// <summary>
    /// Time since the last valve was queued, reset by NextElement and on enable.
    /// </summary>
    float elapsedTime;
    /// <summary>
    /// Index of the next valve to queue.
    /// </summary>
    int index;

    TrumpetValveSettings element;
    #endregion Private Var

    private void OnEnable()
    {
        elapsedTime = 0f;
    }
    private void Awake()
    {
        Vector3 val;
        for (int i = 0; i < m_trumpetsValvesSettings.Count; i++)
        {
            val = m_trumpetsValvesSettings[i].m_trumpetValve.transform.localPosition;
            m_trumpetsValvesSettings[i].startPos = val;
            val.y = m_trumpetsValvesSettings[i].posYEnd;
            m_trumpetsValvesSettings[i].endPos = val;
        }

        NextElement();
        m_elementToAscent.Add(element);
    }

    public void SetAtEndTrumpetValves()
    {
        for (int i = 0; i < m_trumpetsValvesSettings.Count; i++)
        {
            m_trumpetsValvesSettings[i].m_trumpetValve.transform.localPosition = m_trumpetsValvesSettings[i].endPos;
        }

        // Disabling stops Update, so the snapped positions are not overwritten.
        this.enabled = false;
        elapsedTime = 0f;
    }

    public void ResetValves()
    {
        for (int i = 0; i < m_trumpetsValvesSettings.Count; i++)
        {
            m_trumpetsValvesSettings[i].m_trumpetValve.transform.localPosition = m_trumpetsValvesSettings[i].startPos;
            m_trumpetsValvesSettings[i].elapsedTimeAscent = 0f;
        }

        elapsedTime = 0f;
        index = 0;
        m_elementToAscent.Clear();

        NextElement();
        m_elementToAscent.Add(element);
        this.enabled = false;
    }

    private void NextElement()
    {
        elapsedTime = 0f;

        // Once all valves are queued, element keeps pointing at the last one.
        if (index == m_trumpetsValvesSettings.Count)
        {
            return;
        }

        element = m_trumpetsValvesSettings[index];
        index++;
    }


    private void Update()
    {
        elapsedTime += Time.deltaTime;

        // The delay belongs to the valve queued last, so delayBetweenTrumpets of valve i is the
        // gap before valve i+1 starts.
        if (elapsedTime >= element.delayBetweenTrumpets && index < m_trumpetsValvesSettings.Count)
        {
            NextElement();
            m_elementToAscent.Add(element);
        }

        TrumpetAscent();
    }

    private void TrumpetAscent()
    {
        for (int i = 0; i < m_elementToAscent.Count; i++)
        {
            // Progress grows by m_speedElevation per second, so 0.5 reaches the end in 2 seconds.
            // Vector3.Lerp clamps progress above 1, keeping the valve at its end.
            m_elementToAscent[i].elapsedTimeAscent += Time.deltaTime*m_elementToAscent[i].m_speedElevation;
            m_elementToAscent[i].m_trumpetValve.transform.localPosition = Vector3.Lerp(m_elementToAscent[i].startPos, m_elementToAscent[i].endPos, m_elementToAscent[i].elapsedTimeAscent);
        }
    }
}
