/*
 * Keeps a stack of active controller vibrations and drives motor 0 of Rewired player 0 at the
 * strongest one. SetData pushes an entry and enables the component, while Update ages every entry
 * and passes expired ones to EndVibration. EndVibration recomputes the strongest entry, or
 * disables the component once the stack is empty, which stops Update.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Vibration element is a stack
/// </summary>
[System.Serializable]
public class VibrationElement
{
    public float m_elapsedTime;
    public VibrationData data;
}
/// <summary>
/// VibrationManager is use vibration for controller
/// </summary>
public class VibrationManager : MonoBehaviour
{
    [SerializeField] private List<VibrationElement> m_stackList = new List<VibrationElement>();

    #region Fields

    [SerializeField] private VibrationData m_currentData;
    private float m_elapsedTime;

    #endregion

    #region Methods
    private void Start()
    {

    }

    private void Update()
    {
        // Iterating backward keeps the indexes valid when EndVibration removes the current entry.
        for (int i = m_stackList.Count - 1; i >= 0; i--) {
            m_stackList[i].m_elapsedTime += Time.deltaTime;
            if (m_stackList[i].m_elapsedTime >= m_stackList[i].data.Duration)
            {
                EndVibration(m_stackList[i]);   
            }
        }
    }
    public void SetData(VibrationData data)
    {
        // A stored Joy preference of 1 drops the request.
        if (PlayerPrefs.GetInt("Joy") == 1)
            return;

        enabled = true;
        VibrationElement element = new VibrationElement();
        element.data = data;
        m_stackList.Add(element);
        ComputeHigherVibration();
    }

    public void EndVibration(VibrationElement elementToRemove)
    {
        GameManager.Instance.m_playerRewired.SetVibration(0, 0);
        m_stackList.Remove(elementToRemove);
        if (m_stackList.Count > 0)
        {
            ComputeHigherVibration();
        }
        else
        {
            enabled = false;
        }
    }

    public void ComputeHigherVibration()
    {
        VibrationElement higherVib = null;
        for (int i = 0; i < m_stackList.Count; i++)
        {
            // The strict less-than keeps the first of equal intensities. With 0.3 and 0.8 stacked,
            // 0.8 plays, and when it ends 0.3 plays again.
            if (higherVib == null || higherVib.data.Intensity < m_stackList[i].data.Intensity)
            {
                higherVib = m_stackList[i];
            }
        }

        if (higherVib != null)
        {
            GameManager.Instance.m_playerRewired.SetVibration(0, higherVib.data.Intensity, higherVib.data.Duration);
        }
    }

    #endregion
}
