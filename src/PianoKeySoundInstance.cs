/*
 * Plays the piano keys' notes on pools of sound emitters, so that several keys can sound at once.
 * Each request takes the next emitter of its pool in turn, moves it to the key, sets its
 * "Piano_Note" parameter and plays it with the key pressed (parameter 0 at 1), then releases the
 * key (parameter 0 at 0) after the note's duration, as PianoBlock does with its own emitters.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using nAudio;

public class PianoKeySoundInstance : MonoBehaviour
{
    private const float PLAYER_NOTE_DURATION = 0.3f;

    [SerializeField] private List<SoundObjectEmitter> m_marbleNoteEmitters;
    [SerializeField] private List<SoundObjectEmitter> m_playerNoteEmitters;

    private int m_indexMarbleEmitter;
    private int m_indexPlayerEmitter;

    #region Singleton
    private static PianoKeySoundInstance m_instance;
    public static PianoKeySoundInstance Instance
    {
        get
        {
            return m_instance;
        }
    }

    private void Awake()
    {
        if (m_instance)
        {
            Destroy(gameObject);
            return;
        }

        m_instance = this;
    }

    private void OnDestroy()
    {
        if (this == m_instance)
        {
            m_instance = null;
        }
    }
    #endregion

    public void PoolMarblePianoSound(Transform source, int note, float duration)
    {
        PlayNote(NextEmitter(m_marbleNoteEmitters, ref m_indexMarbleEmitter), source, note, duration);
    }

    public void PoolPlayerPianoSound(Transform source, int note)
    {
        PlayNote(NextEmitter(m_playerNoteEmitters, ref m_indexPlayerEmitter), source, note, PLAYER_NOTE_DURATION);
    }

    private SoundObjectEmitter NextEmitter(List<SoundObjectEmitter> emitters, ref int index)
    {
        if (emitters.Count == 0)
        {
            return null;
        }

        index = (index + 1) % emitters.Count;
        return emitters[index];
    }

    private void PlayNote(SoundObjectEmitter emitter, Transform source, int note, float duration)
    {
        if (!emitter || !emitter.SoundObject)
        {
            return;
        }

        emitter.transform.position = source.position;
        emitter.SoundObject.ChangeParameter("Piano_Note", note);
        emitter.Play(emitter.transform);
        emitter.SoundObject.ChangeParameter(0, 1.0f);
        StartCoroutine(ReleaseNote(emitter, duration));
    }

    private IEnumerator ReleaseNote(SoundObjectEmitter emitter, float duration)
    {
        yield return new WaitForSeconds(duration);
        emitter.SoundObject.ChangeParameter(0, 0.0f);
    }
}
