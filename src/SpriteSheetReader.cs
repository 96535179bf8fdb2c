/*
 * Plays a frame-by-frame sprite animation: when enabled it shows the first sprite, then switches the
 * SpriteRenderer to the next sprite every IntervalTimeSwitchSprite seconds and holds the last one.
 * A level reset (LevelResetter.OnResetSpriteSheetReader) shows the first sprite again and stops.
 */
using System.Collections.Generic;
using UnityEngine;

public class SpriteSheetReader : MonoBehaviour
{
    [SerializeField] private List<Sprite> m_sprites;
    [SerializeField] private float m_intervalTimeSwitchSprite = 0.1f;
    [SerializeField] private SpriteRenderer m_spriteRenderer;

    private float m_elapsedTime;
    private int m_index;
    private bool m_isPlaying;

    public List<Sprite> Sprites { get { return m_sprites; } }
    public float IntervalTimeSwitchSprite { get { return m_intervalTimeSwitchSprite; } }
    /// <summary>
    /// Falls back to the SpriteRenderer on the same object when none is assigned, and keeps it for
    /// later calls.
    /// </summary>
    public SpriteRenderer SpriteRenderer
    {
        get
        {
            if (!m_spriteRenderer)
            {
                m_spriteRenderer = GetComponent<SpriteRenderer>();
            }

            return m_spriteRenderer;
        }
    }

    /// <summary>
    /// Each enable restarts from the first sprite, even if a reset had stopped the reader.
    /// </summary>
    private void OnEnable()
    {
        LevelResetter.OnResetSpriteSheetReader += ResetReader;
        ShowFirstSprite();
        m_isPlaying = true;
    }

    private void OnDisable()
    {
        LevelResetter.OnResetSpriteSheetReader -= ResetReader;
    }

    private void Update()
    {
        // A zero or negative interval keeps the current sprite; the loop below would otherwise
        // never finish, since subtracting the interval would not lower the elapsed time.
        if (!m_isPlaying || m_intervalTimeSwitchSprite <= 0f)
            return;

        m_elapsedTime += Time.deltaTime;
        // Catches up in long frames: with an interval of 0.1 and a 0.25-second frame, two sprites
        // are passed and 0.05 carries over. Reaching the last sprite stops playback, so that
        // sprite is held.
        while (m_isPlaying && m_elapsedTime >= m_intervalTimeSwitchSprite)
        {
            m_elapsedTime -= m_intervalTimeSwitchSprite;
            if (m_index + 1 < m_sprites.Count)
            {
                m_index++;
                SpriteRenderer.sprite = m_sprites[m_index];
            }
            m_isPlaying = m_index + 1 < m_sprites.Count;
        }
    }

    private void ResetReader()
    {
        ShowFirstSprite();
        m_isPlaying = false;
    }

    private void ShowFirstSprite()
    {
        m_index = 0;
        m_elapsedTime = 0f;
        // An empty list leaves the renderer's sprite unchanged.
        if (m_sprites.Count != 0 && SpriteRenderer)
        {
            SpriteRenderer.sprite = m_sprites[0];
        }
    }
}
