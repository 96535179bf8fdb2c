/*
 * Each frame while LoadAsyncManager holds an async operation, this writes the operation's progress
 * as a percentage and the loading time rounded to two decimals.
 */
using System;
using UnityEngine;

using UnityEngine.UI;

public class ProgressBarLoadScreen : MonoBehaviour
{
	[SerializeField]
	private Text m_textPercentageProgress;
    [SerializeField]
    private Text m_textTimeSpend;

    // Update is called once per frame
    private void Update()
    {
        if (LoadAsyncManager.m_AsyncOperation != null)
        {
            // Progress runs from 0 to 1. Example: 0.45 becomes "Loading progress: 45%".
            m_textPercentageProgress.text = "Loading progress: " + (LoadAsyncManager.m_AsyncOperation.progress * 100) + "%";
            m_textTimeSpend.text = "Time Spend: " + Math.Round(LoadAsyncManager.m_ElapsedTime, 2) + "seconds";
        }
    }
}
