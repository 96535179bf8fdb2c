/*
 * Keeps one combo counter with a countdown. Each pickup raises Combo and refills Time, and Update
 * drains Time every frame. When Time runs out, a nonzero combo is reset to 0, the listed sounds
 * are stopped and the list is cleared. Combo changes are passed to an optional global sound
 * parameter. Update also cycles through a sprite list at a fixed interval and broadcasts each
 * frame to subscribed collectibles.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CollectibleCombo : MonoBehaviour
{
    public float intervalTime = 3;
    public float time;

    [SerializeField]
    private List<nAudio.SoundObject> collectibles = new List<nAudio.SoundObject>();

    [SerializeField]
    private List<Sprite> collectiblesSprite = new List<Sprite>();

    [SerializeField]
    private float intervalTimeSwitchSprite = 0.2f;

    public float combo;

    public float m_globalCounter;

    public static event Action<Sprite> OnSwichSpriteCollectible;

    private static CollectibleCombo instance;

    public SoundGlobalParameter soundGlobalParameter;
    /// <summary>
    /// Returns the cached instance if there is one, otherwise searches the scene, otherwise creates
    /// a new GameObject holding one. Awake also overwrites the cache, so the most recently awakened
    /// instance wins.
    /// </summary>
    public static CollectibleCombo Instance
    {
        get
        {
            if (instance != null) return instance;

            instance = FindObjectOfType(typeof(CollectibleCombo)) as CollectibleCombo;

            if (instance != null) return instance;

            Create();
            return instance;
        }
        set
        {
            instance = value;
        }
    }

    static void Create()
    {
        instance = (new GameObject("CollectibleCombo")).AddComponent<CollectibleCombo>();
    }

    public float Combo
    {
        get
        {
            return combo;
        }
        set
        {
            combo = value;

            if (soundGlobalParameter)
            {
                soundGlobalParameter.SetParameter(combo);
            }
        }
    }
    public float Time
    {
        get
        {
            return time;
        }
        set
        {
            time = value;

            // Clamps the countdown at zero, so later decrements from Update keep snapping it back
            // to 0. The reset work runs only on the first such frame, because Combo is 0
            // afterwards.
            if (Time <= 0)
            {
                if (Combo != 0)
                {
                    Combo = 0;
                    foreach (nAudio.SoundObject sound in collectibles)
                    {
                        sound.Stop();
                    }
                    collectibles.Clear();
                }
                    time = 0;
            }
        }
    }

    void Awake()
    {
        instance = this;
    }

    float elapsedTime = 0;
    int indexSprite;

    void Update()
    {
        Time -= UnityEngine.Time.deltaTime;

        elapsedTime += UnityEngine.Time.deltaTime;
        if(elapsedTime > intervalTimeSwitchSprite && collectiblesSprite.Count > 0)
        {
            // Subtracting instead of zeroing keeps the leftover time. With an interval of 0.2 and
            // 0.23 elapsed, 0.03 carries over toward the next switch.
            elapsedTime -= intervalTimeSwitchSprite;

            indexSprite = (indexSprite + 1) % collectiblesSprite.Count;
            OnSwichSpriteCollectible?.Invoke(collectiblesSprite[indexSprite]);
        }
    }
}
