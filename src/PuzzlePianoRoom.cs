/*
 * Runs a piano sequence puzzle. Init lowers every key and raises only the first key of
 * m_patternPiano. Each player touch on the raised key removes that key from the list and raises
 * the next one. When the list empties, OnComplete fires and the keys are raised in turn, with each
 * key's OnUp advancing to the next.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class PuzzlePianoRoom : MonoBehaviour
{
    [SerializeField] private List<PianoBlock> m_listPianoBlocks;
    [SerializeField] private List<PianoBlock> m_patternPiano;
    private PianoBlock m_currentBlock;
    [SerializeField] private UnityEvent OnComplete;
    private int currIndex;

    void Start()
    {
        foreach(PianoBlock _pianoBlock in m_listPianoBlocks)
        {
            _pianoBlock.SetModeActivePianoKey();
        }
    }

    public void Init()
    {

        if (m_patternPiano.Count > 0)
        {
            foreach (PianoBlock _pianoBlock in m_listPianoBlocks)
            {
                _pianoBlock.OnDeactivation();
            }
            m_patternPiano[0].OnTriggerEnter.AddListener(OnNextPianoTouch);
            m_patternPiano[0].OnActivation();
        }
    }

    public void OnNextPianoTouch()
    {
        m_currentBlock = m_patternPiano[0];
        m_patternPiano[0].OnTriggerEnter.RemoveAllListeners();
        // This is a reference comparison. Every key except the final pattern entry lowers itself
        // again when the player leaves it, e.g. pattern A, B, C lowers A and B but leaves C.
        if(m_patternPiano[0] != m_patternPiano[m_patternPiano.Count-1])
        {
            m_patternPiano[0].OnTriggerExit.AddListener(m_patternPiano[0].OnDeactivation);
        }
        m_patternPiano.RemoveAt(0);
        
        if(m_patternPiano.Count>0)
        {
            m_patternPiano[0].OnTriggerEnter.AddListener(OnNextPianoTouch);
            m_patternPiano[0].OnActivation();
        }
        else
        {
            EndPuzzleGame();
        }
    }

    private void EndPuzzleGame()
    {
        OnComplete?.Invoke();
        currIndex = 0;
        foreach (PianoBlock _pianoBlock in m_listPianoBlocks)
        {
            _pianoBlock.OnUp.AddListener(UpNextPianoBlock);
            _pianoBlock.OnTriggerExit.RemoveAllListeners();
        }
        UpNextPianoBlock();
    }

    private void UpNextPianoBlock()
    {
        // The last pattern key touched is not activated again.
        if(m_listPianoBlocks[currIndex] != m_currentBlock)
        {
            m_listPianoBlocks[currIndex].OnActivation();
        }
        currIndex++;
        // Once every index is visited, all listeners added by EndPuzzleGame are removed, so later
        // key moves no longer advance the sequence.
        if(currIndex >= m_listPianoBlocks.Count)
        {
            foreach (PianoBlock _pianoBlock in m_listPianoBlocks)
            {
                 _pianoBlock.OnUp.RemoveAllListeners();
                 _pianoBlock.OnTriggerExit.RemoveAllListeners();
            }
        }
    }
}
