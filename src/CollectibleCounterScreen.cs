/*
 * Menu screen that shows a noble title picked from the global collectible count and counts a
 * number up from 0 to that count along a curve.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Rewired;
using com.brirorex.spear;
using UnityEngine.EventSystems;

public class CollectibleCounterScreen : Menu
{
    [SerializeField] private List<string> m_englishNobleTitle;
    [SerializeField] private List<string> m_frenchNobleTitle;
    [SerializeField] private List<int> m_rankLimit;
    [SerializeField] private Text m_nobleTitleText;
    [SerializeField] private Text m_collectibleCounterText;
    [SerializeField] private float m_speedIncrementation;
    [SerializeField] private int m_maxCollectible;
    [SerializeField] private AnimationCurve m_curve;

    private float m_elapsedTime = 0;

    private float ratio;
    protected override void OnEnable()
    {
        m_elapsedTime = 0;
        ratio = 0;
        var indexRank = 0;
        // The rank limits must be ascending, and indexRank becomes the number of limits reached.
        // Example: with limits 10, 20, 30 and a count of 25, it stops at 30 and the index is 2.
        // Each title list therefore needs one more entry than the limits.
        for (int i = 0; i < m_rankLimit.Count; i++)
        {
            if (CollectibleCombo.Instance.m_globalCounter < m_rankLimit[i])
            {
                break;
            }
            else
            {
                indexRank = i + 1;
            }
        }
        // Language 0 picks the English titles, and any other value picks the French ones.
        m_nobleTitleText.text = PlayerPrefs.GetInt("Language") == 0 ? m_englishNobleTitle[indexRank] : m_frenchNobleTitle[indexRank];
    }

    public void SetScaleText(float value)
    {
        m_collectibleCounterText.rectTransform.localScale = new Vector3(value, value, value);
    }

    private void Update()
    {
        // m_speedIncrementation speeds up the walk along the curve's time axis.
        m_elapsedTime += Time.deltaTime * m_speedIncrementation;
        ratio = m_curve.Evaluate(m_elapsedTime);
        // Lerp clamps, so the shown count stays at the global total once the curve reaches 1 or
        // more.
        m_collectibleCounterText.text = Mathf.Round(Mathf.Lerp(0, CollectibleCombo.Instance.m_globalCounter, ratio)) + " / " + m_maxCollectible;
    }
}
