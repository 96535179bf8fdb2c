/*
 * Holds three Inspector-set RectTransforms, m_StarPoint, m_EndPoint and m_BorderImage, and has no
 * behaviour of its own.
 */
using UnityEngine;

[System.Serializable]
public class CinematicBorder : MonoBehaviour
{
    [SerializeField]
    public RectTransform m_StarPoint = null;
    [SerializeField]
    public RectTransform m_EndPoint = null;
    [SerializeField]
    public RectTransform m_BorderImage = null;
}
