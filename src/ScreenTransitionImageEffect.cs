/*
 * The camera's mask-wipe image effect: the screen is covered where the mask texture's value is
 * below m_MaskValue, so 0 shows the whole picture and 1 covers it. FadeEffect enables it, sets the
 * mask and ramps the value. The values are held for the renderer; nothing is drawn here.
 */
using UnityEngine;

public class ScreenTransitionImageEffect : MonoBehaviour
{
    public Texture2D m_MaskTexture;
    [Range(0, 1)]
    public float m_MaskValue;
}
