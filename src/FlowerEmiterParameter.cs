/*
 * Feeds two parameters to a flower's emitter each time it starts playing, because Awake subscribes
 * ComputeParameter to the emitter's OnPlay event. The sprite renderer and sprite sheet reader come
 * from serialized fields, or are found on this object or a parent on first use. The emitter is
 * looked up only on this object. Opening_time follows the sprite animation length and
 * Flower_distance follows the sorting layer.
 */
using UnityEngine;

public class FlowerEmiterParameter : MonoBehaviour
{
    [SerializeField] private SpriteRenderer m_spriteRenderer;
    public SpriteRenderer SpriteRenderer
    {
        get
        {
            if (!m_spriteRenderer)
            {
                m_spriteRenderer = GetComponentInParent<SpriteRenderer>();
            }

            return m_spriteRenderer;
        }
    }

    [SerializeField] private SpriteSheetReader m_spriteSheetReader;
    public SpriteSheetReader SpriteSheetReader
    {
        get
        {
            if (!m_spriteSheetReader)
            {
                m_spriteSheetReader = GetComponentInParent<SpriteSheetReader>();
            }

            return m_spriteSheetReader;
        }
    }

    [SerializeField] private nAudio.SoundObjectEmitter m_soundObjectEmitter;
    public nAudio.SoundObjectEmitter SoundObjectEmitter
    {
        get
        {
            if (!m_soundObjectEmitter)
            {
                m_soundObjectEmitter = GetComponent<nAudio.SoundObjectEmitter>();
            }

            return m_soundObjectEmitter;
        }
    }

    public void ComputeParameter()
    {
        if (SoundObjectEmitter)
        {
            if (SpriteSheetReader)
            {
                // This is the time spent switching frames: six sprites at 0.1 seconds give 0.1 * 5
                // = 0.5, for five switches between six sprites.
                SoundObjectEmitter.SoundObject.ChangeParameter("Opening_time", SpriteSheetReader.IntervalTimeSwitchSprite * (SpriteSheetReader.Sprites.Count - 1));
            }
            if (SpriteRenderer)
            {
                // Layers are matched by substring in this order, so a name containing none of the
                // three words leaves -1.
                int distanceBofore = -1;
                if (SpriteRenderer.sortingLayerName.Contains("Background"))
                {
                    distanceBofore = 1;
                }
                else if (SpriteRenderer.sortingLayerName.Contains("Midground"))
                {
                    distanceBofore = 2;
                }
                else if (SpriteRenderer.sortingLayerName.Contains("Foreground"))
                {
                    distanceBofore = 3;
                }

                SoundObjectEmitter.SoundObject.ChangeParameter("Flower_distance", distanceBofore);
            }
        }
    }

    public void Awake()
    {
        if (SoundObjectEmitter)
        {
            SoundObjectEmitter.OnPlay.AddListener(ComputeParameter);
        }
    }
}
